// Stand-in for the Thrift runtime's TTransportException: a transport that is closed, already open or at end of data.
namespace Thrift.Transport
{
	public class TTransportException : TException
	{
		public enum ExceptionType
		{
			Unknown,
			NotOpen,
			AlreadyOpen,
			TimedOut,
			EndOfFile
		}

		protected ExceptionType type;

		public TTransportException(string message)
			: base(message)
		{
		}

		public TTransportException(ExceptionType type, string message)
			: base(message)
		{
			this.type = type;
		}

		public ExceptionType Type
		{
			get { return type; }
		}
	}
}
