// Stand-in for the Thrift runtime's TAbstractBase/TBase: what every generated struct offers.
namespace Thrift.Protocol
{
	public interface TAbstractBase
	{
		void Write(TProtocol oprot);
	}

	public interface TBase : TAbstractBase
	{
		void Read(TProtocol iprot);
	}
}
