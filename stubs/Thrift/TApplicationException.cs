// Stand-in for the Thrift runtime's TApplicationException: a failure reported by the service itself,
// sent as an Exception-type message holding a struct {1: message, 2: type}.
using Thrift.Protocol;

namespace Thrift
{
	public class TApplicationException : TException
	{
		/// <summary>
		/// Only three of the library's codes are named here, but Read still casts any other
		/// received number into this enum unchanged.
		/// </summary>
		public enum ExceptionType
		{
			Unknown = 0,
			UnknownMethod = 1,
			MissingResult = 5
		}

		protected ExceptionType type;

		public TApplicationException()
		{
		}

		public TApplicationException(ExceptionType type, string message)
			: base(message)
		{
			this.type = type;
		}

		public ExceptionType Type
		{
			get { return type; }
		}

		public static TApplicationException Read(TProtocol iprot)
		{
			string message = null;
			ExceptionType type = ExceptionType.Unknown;
			iprot.ReadStructBegin();
			while (true)
			{
				TField field = iprot.ReadFieldBegin();
				if (field.Type == TType.Stop)
					break;
				if (field.ID == 1 && field.Type == TType.String)
					message = iprot.ReadString();
				else if (field.ID == 2 && field.Type == TType.I32)
					type = (ExceptionType)iprot.ReadI32();
				else
					TProtocolUtil.Skip(iprot, field.Type);
				iprot.ReadFieldEnd();
			}
			iprot.ReadStructEnd();
			return new TApplicationException(type, message);
		}

		public void Write(TProtocol oprot)
		{
			oprot.WriteStructBegin(new TStruct("TApplicationException"));
			if (!string.IsNullOrEmpty(Message))
			{
				oprot.WriteFieldBegin(new TField("message", TType.String, 1));
				oprot.WriteString(Message);
				oprot.WriteFieldEnd();
			}
			oprot.WriteFieldBegin(new TField("type", TType.I32, 2));
			oprot.WriteI32((int)type);
			oprot.WriteFieldEnd();
			oprot.WriteFieldStop();
			oprot.WriteStructEnd();
		}
	}
}
