// Stand-in for the Thrift runtime's TMessageType, with the game's own Notification kind (server pushes).
namespace Thrift.Protocol
{
	public enum TMessageType
	{
		Call = 1,
		Reply = 2,
		Exception = 3,
		Oneway = 4,
		Notification = 5
	}
}
