/*
 * Connects a Thrift binary-protocol client over a plain socket and hands incoming data through a
 * buffer queue that is shared with the transport. Connect must succeed before GetClient returns a
 * client or Process has anything to drain. Process takes items from that queue on the caller's
 * thread: exceptions go to the error callback and byte buffers go to RpcResult.process. Once
 * connected, a one-minute timer sends heartbeats.
 */
using System;

public class NormalNetwork : INetwork
{
	protected Thrift.Async.CallbackManager callbackMgr_;
	protected Thrift.Async.NotificationManager notifyMgr;

	protected Thrift.Async.BufferQueue queue;
	protected ZentafenRpc.AsyncClient client;
	protected Thrift.Transport.TSocket socket;
	protected Action<Exception> ecb;
	protected System.Timers.Timer heartbeatTimer;

	public NormalNetwork()
	{
		notifyMgr = new Thrift.Async.NotificationManager();
	}

	public ZentafenRpc.AsyncClient GetClient()
	{
		return client;
	}

	public Thrift.Async.NotificationManager GetNotifyMgr()
	{
		return notifyMgr;
	}

	public bool IsOpen
	{
		get 
		{
			return socket != null && socket.IsOpen;
		}
	}

	public virtual void Connect(string host, int port, Action<Exception> ecb, Action<string> funcCall, Action<string, long> funcReturn)
	{
		this.ecb = ecb;
		// Replaced on every Connect; Process reads callbackMgr_ when it runs, so replies are
		// looked up in the newest manager.
		callbackMgr_ = new Thrift.Async.CallbackManager(null, null, null);

        queue = new Thrift.Async.BufferQueue();
        socket = new Thrift.Transport.TSocket(host, port);
		var transport = new Thrift.Transport.TATransport(socket, queue);
        try
        {
            if (!transport.IsOpen)
            {
                transport.Open();
            }
        }
        catch (Exception e)
        {
			LogDebug.Log("Connect failed: " + e.Message);
            ecb (e);
			// Returns before the client and timer are created, so a failed connect leaves client
			// as it was and starts no heartbeat.
			return;
        }
		var proto = new Thrift.Protocol.TBinaryProtocol (transport as Thrift.Transport.TTransport);
        client = new ZentafenRpc.AsyncClient(proto, callbackMgr_);
        transport.StartReadProtocol();

        // 1 * 60 * 1000 = 60000 ms, one heartbeat a minute; System.Timers.Timer raises Elapsed on
        // a thread-pool thread, not the thread calling Process.
        heartbeatTimer = new System.Timers.Timer(1 * 60 * 1000);
        heartbeatTimer.Elapsed += new System.Timers.ElapsedEventHandler(heartbeatTimer_Elapsed);
        heartbeatTimer.Start();

        Network.addCallback(true);
	}

	void heartbeatTimer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
	{
		// heartbeat
        client.heartbeat((mi, obj) =>
        {
        });
	}

	public void Process()
	{
		// At most one queued item is handled per call, so Process must be called repeatedly to
		// drain the queue.
		if (queue == null || queue.Count == 0)
			return;
	
        object temp = queue.pop();

        if (temp is Exception)
        {
            ecb (temp as Exception);
        }
        else
        {
        	byte[] buffer = (byte[])temp;
	        if (buffer == null)
	            return;
			RpcResult.process(buffer, callbackMgr_, notifyMgr);
		}
	}

	public void Destroy()
	{
		// Logout is sent only while a player is loaded, but the socket is closed either way.
		if (DataManager.Instance().Player != null)
		{
			UM.SignOff();
			if (client != null)
			client.logout((mi, obj) => 
			{
			});
		}

		if (socket != null)
			socket.Close();
	}

	public Thrift.Async.CallbackInfo GetTimeoutCallback()
	{
		return null;
	}
}
