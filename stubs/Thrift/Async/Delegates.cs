// Stand-in for the game's patched Thrift runtime: the callback delegates of its asynchronous client.
namespace Thrift.Async
{
	/// <summary>Reply callback: mi is the client's recv_ method, result the client that reads the reply.</summary>
	public delegate void AsyncMethodCallback(System.Reflection.MethodInfo mi, object result);

	/// <summary>Server push callback: the struct the notification carried.</summary>
	public delegate void NotifycationMethodCallback(object result);
}

namespace Thrift.Transport
{
	/// <summary>Called when a buffer asked for by TAsyncTransport has been filled.</summary>
	public delegate void ReadDataCallback();
}
