/*
 * Opens an encrypted connection using an AES key and IV that are freshly generated on every
 * Connect. Setup finishes asynchronously: the socket reports completion through callback, and only
 * then is the client built and reading started. Process drains the shared queue in the same way as
 * the plain variant, but also logs exceptions. A synchronous open failure goes to the error
 * callback, while the asynchronous outcome goes to Network.addCallback.
 */
using System;
using System.Security.Cryptography;

public class SecureNetwork : INetwork
{
	protected Thrift.Async.CallbackManager callbackMgr_;
	protected Thrift.Async.NotificationManager notifyMgr;

	protected Thrift.Async.BufferQueue queue;
	protected ZentafenRpc.AsyncClient client;
	protected Thrift.Transport.TSocket socket;
	protected Action<Exception> ecb;
	protected System.Timers.Timer heartbeatTimer;
	protected Action connectCallback;
	protected Thrift.Transport.TSecureTransport transport;

	public SecureNetwork()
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
		// The call and return hooks are handed to the callback manager here, where NormalNetwork
		// passes null for them.
		callbackMgr_ = new Thrift.Async.CallbackManager(funcCall, funcReturn, null);

        queue = new Thrift.Async.BufferQueue();
        // GenerateKey and GenerateIV fill random values (AesManaged defaults to a 256-bit key and
        // 128-bit IV); socket and transport receive the same pair.
        var aes = new AesManaged();
        aes.GenerateKey();
        aes.GenerateIV();
        socket = new Thrift.Transport.TSecureAsyncSocket(host, port, aes.Key, aes.IV, callback);
		transport = new Thrift.Transport.TSecureTransport(socket, queue, aes.Key, aes.IV);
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
            // Nothing after this point builds the client; on success that happens only in
            // callback.
            ecb (e);
        }
	}

	private void callback(Exception e)
	{
		// A connection released before its connect finished reports nothing.
		if (Network.network != this)
			return;
		// client is assigned only on success, so until then GetClient returns whatever the field
		// held before.
		if (e == null)
		{
			var proto = new Thrift.Protocol.TBinaryProtocol (transport);
	        client = new ZentafenRpc.AsyncClient(proto, callbackMgr_);
	        transport.StartReadProtocol();

	        Network.addCallback(true);
		}
		else
		{
			Network.addCallback(e);
		}
	}

	public void Process()
	{
		if (queue == null || queue.Count == 0)
			return;
	
        object temp = queue.pop();

        if (temp is Exception)
        {
        	LogDebug.Log(temp);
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
		if (heartbeatTimer != null)
		{
			heartbeatTimer.Stop();
		}

		if (DataManager.Instance().Player != null)
		{
			UM.SignOff();
			if (client != null)
			{
				client.logout((mi, obj) => 
				{
				});
			}
		}

		if (socket != null)
		{
			socket.Close();
			// Nulling socket makes IsOpen report false and makes a second Destroy skip Close.
			socket = null;
		}
	}
}
