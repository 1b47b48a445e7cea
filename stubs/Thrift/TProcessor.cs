// Stand-in for the Thrift runtime's TProcessor: reads one call from iprot, answers on oprot.
using Thrift.Protocol;

namespace Thrift
{
	public interface TProcessor
	{
		bool Process(TProtocol iprot, TProtocol oprot);
	}
}
