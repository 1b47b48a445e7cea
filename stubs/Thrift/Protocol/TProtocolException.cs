// Stand-in for the Thrift runtime's TProtocolException: malformed data on the wire.
namespace Thrift.Protocol
{
	public class TProtocolException : TException
	{
		public TProtocolException(string message)
			: base(message)
		{
		}
	}
}
