// Stand-in for the Thrift runtime's TProtocolFactory: makes a protocol over a transport.
using Thrift.Transport;

namespace Thrift.Protocol
{
	public interface TProtocolFactory
	{
		TProtocol GetProtocol(TTransport trans);
	}
}
