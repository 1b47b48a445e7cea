// Stand-in game server: listens on the loopback address, runs the secure handshake for each client on its own
// thread and serves ZentafenRpc.Processor over it; Push sends a Notification message to every connected client, PushTo
// to the connection a player last logged in on (a login elsewhere tells the old connection so and closes it).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Thrift.Protocol;
using Thrift.Transport;

namespace Server;

public sealed class RpcServer
{
    private readonly ZentafenRpc.Processor processor;
    private readonly int port;
    private readonly ServerSettings settings;
    private readonly List<SecureServerTransport> clients = new();
    /// <summary>The player logged in on each connection.</summary>
    private readonly Dictionary<SecureServerTransport, long> players = new();
    private TcpListener listener;

    public RpcServer(ZentafenRpc.Iface handler, int port, ServerSettings settings)
    {
        processor = new ZentafenRpc.Processor(handler);
        this.port = port;
        this.settings = settings;
    }

    public int Port => ((IPEndPoint)listener.LocalEndpoint).Port;

    public void Start()
    {
        listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        new Thread(AcceptLoop) { IsBackground = true, Name = "RpcServer accept" }.Start();
    }

    public void Stop()
    {
        listener.Stop();
        lock (clients)
        {
            foreach (var client in clients)
                client.Dispose();
            clients.Clear();
            players.Clear();
        }
    }

    /// <summary>The connection whose call runs on this thread.</summary>
    [ThreadStatic] private static SecureServerTransport caller;

    /// <summary>As Push, but not to the client whose call is running (news of its own act).</summary>
    public void PushToOthers<T>(T notification) where T : TBase => Send(Message(notification), c => c != caller);

    /// <summary>Sends notification to every connected client.</summary>
    public void Push<T>(T notification) where T : TBase => Send(Message(notification), c => true);

    /// <summary>Sends notification to the connection the player is logged in on, if any.</summary>
    public void PushTo<T>(long player, T notification) where T : TBase =>
        Send(Message(notification), c => players.TryGetValue(c, out long id) && id == player);

    /// <summary>
    /// The calling connection now serves the player: another connection the player was logged in on is told that
    /// another device logged in (another_device_logined), then its end of the stream, and gets no more pushes.
    /// </summary>
    public void LoggedIn(long player, string device)
    {
        if (caller == null)
            return;
        List<SecureServerTransport> old;
        lock (clients)
        {
            old = players.Where(kv => kv.Value == player && kv.Key != caller).Select(kv => kv.Key).ToList();
            foreach (var c in old)
            {
                players.Remove(c);
                clients.Remove(c);
            }
            players[caller] = player;
        }
        byte[] kick = Message(new another_device_logined { Device = device });
        foreach (var c in old)
        {
            try
            {
                c.WriteMessage(kick);
                c.EndWrites();
            }
            catch (Exception e) when (e is System.IO.IOException or SocketException or ObjectDisposedException)
            {
                // gone meanwhile: nobody to tell
            }
        }
    }

    /// <summary>A notification message: name typeof(T).ToString(), the struct in field 0.</summary>
    private static byte[] Message<T>(T notification) where T : TBase
    {
        var buffer = new TMemoryBuffer();
        var protocol = new TBinaryProtocol(buffer);
        protocol.WriteMessageBegin(new TMessage(typeof(T).ToString(), TMessageType.Notification, 0));
        protocol.WriteStructBegin(new TStruct("notification"));
        protocol.WriteFieldBegin(new TField("data", TType.Struct, 0));
        notification.Write(protocol);
        protocol.WriteFieldEnd();
        protocol.WriteFieldStop();
        protocol.WriteStructEnd();
        protocol.WriteMessageEnd();
        return buffer.GetBuffer();
    }

    private void Send(byte[] message, Func<SecureServerTransport, bool> to)
    {
        lock (clients)
        {
            foreach (var client in clients)
                if (to(client))
                    client.WriteMessage(message);
        }
    }

    private void AcceptLoop()
    {
        while (true)
        {
            TcpClient tcp;
            try
            {
                tcp = listener.AcceptTcpClient();
            }
            catch (SocketException)
            {
                return;
            }
            catch (ObjectDisposedException)
            {
                return;
            }
            catch (InvalidOperationException)
            {
                return; // stopped before the loop began to wait
            }
            new Thread(() => Serve(tcp)) { IsBackground = true, Name = "RpcServer client" }.Start();
        }
    }

    private void Serve(TcpClient tcp)
    {
        var connection = new SecureServerTransport(tcp);
        try
        {
            connection.Handshake(settings);
            caller = connection;
            lock (clients)
                clients.Add(connection);
            byte[] request;
            while ((request = connection.ReadMessage()) != null)
            {
                var output = new TMemoryBuffer();
                processor.Process(new TBinaryProtocol(new TMemoryBuffer(request)), new TBinaryProtocol(output));
                byte[] reply = output.GetBuffer();
                if (reply.Length > 0)
                    connection.WriteMessage(reply);
            }
        }
        catch (Exception e)
        {
            if (e is not (System.IO.IOException or ObjectDisposedException or TTransportException))
                Console.Error.WriteLine("RpcServer: connection closed after " + e);
        }
        finally
        {
            lock (clients)
            {
                clients.Remove(connection);
                players.Remove(connection);
            }
            connection.Dispose();
        }
    }
}
