// Stand-in for the Thrift runtime's TList: a list header (element type, count).
namespace Thrift.Protocol
{
	public struct TList
	{
		public TList(TType elementType, int count)
			: this()
		{
			ElementType = elementType;
			Count = count;
		}

		public TType ElementType { get; set; }
		public int Count { get; set; }
	}
}
