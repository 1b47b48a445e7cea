// Stand-in for the Thrift runtime's TMessage: the header of one call, reply or notification.
namespace Thrift.Protocol
{
	public struct TMessage
	{
		public TMessage(string name, TMessageType type, int seqid)
			: this()
		{
			Name = name;
			Type = type;
			SeqID = seqid;
		}

		public string Name { get; set; }
		public TMessageType Type { get; set; }
		public int SeqID { get; set; }
	}
}
