using System;

/// <summary>
/// A connection to the game server as Network drives it: connect, pump replies on the caller's
/// thread, and hand out the RPC client and the notification registry.
/// </summary>
public interface INetwork
{
	void Connect(string host, int port, Action<Exception> ecb, Action<string> funcCall, Action<string, long> funcReturn);

	ZentafenRpc.AsyncClient GetClient();

	Thrift.Async.NotificationManager GetNotifyMgr();

	bool IsOpen { get; }

	void Process();

	void Destroy();
}
