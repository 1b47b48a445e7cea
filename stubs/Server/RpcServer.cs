// Stand-in game server: listens on the loopback address, runs the secure handshake for each client on its own
// thread and serves ZentafenRpc.Processor over it; Push sends a Notification message to every connected client.
using System;
using System.Collections.Generic;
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
        }
    }

    /// <summary>The connection whose call runs on this thread.</summary>
    [ThreadStatic] private static SecureServerTransport caller;

    /// <summary>As Push, but not to the client whose call is running (news of its own act).</summary>
    public void PushToOthers<T>(T notification) where T : TBase => Push(notification, caller);

    /// <summary>Sends notification to every connected client: message name typeof(T).ToString(), the struct in field 0.</summary>
    public void Push<T>(T notification, SecureServerTransport except = null) where T : TBase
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
        byte[] message = buffer.GetBuffer();
        lock (clients)
        {
            foreach (var client in clients)
                if (client != except)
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
                clients.Remove(connection);
            connection.Dispose();
        }
    }
}
