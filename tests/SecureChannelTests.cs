/*
 * These tests drive an RPC client stack from both ends: a client call writes a request, a fake
 * implementation answers it, and encrypted reply or push bytes go to RpcResult.process. That
 * method routes replies to callbacks held by CallbackManager and notices to handlers registered
 * with NotificationManager. The socket tests start an RpcServer in the same process and connect to
 * it through TSecureAsyncSocket. Connect sets static TSecureSocket fields before each connection,
 * so every test shares that state. Pump then drains the BufferQueue until a condition holds.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Security.Cryptography;
using System.Text.Json;
using System.Threading;
using Server;
using Thrift.Async;
using Thrift.Protocol;
using Thrift.Transport;
using Xunit;

// The reply and notification dispatch, and the secure connection and its handshake.
public class SecureChannelTests
{
    [Fact]
    public void ProcessRoutesRepliesAndNotifications()
    {
        byte[] key = RandomNumberGenerator.GetBytes(16), iv = RandomNumberGenerator.GetBytes(16);
        new TSecureTransport(new TSocket("localhost", 1), new BufferQueue(), key, iv);
        var callbacks = new CallbackManager();
        var notifications = new NotificationManager();

        var request = new TMemoryBuffer();
        var asyncClient = new ZentafenRpc.AsyncClient(new TBinaryProtocol(request), callbacks);
        island_data island = null;
        // The callback only stores the decoded result, so the assertion after process shows that
        // the reply reached this pending call.
        asyncClient.get_island_data(42, (mi, obj) => island = RpcResult.getResult<island_data>(mi, obj));
        var reply = new TMemoryBuffer();
        // The captured request bytes are replayed into a Processor backed by the fake
        // implementation, which writes the matching reply into reply.
        new ZentafenRpc.Processor(FakeIface.Create()).Process(new TBinaryProtocol(new TMemoryBuffer(request.GetBuffer())), new TBinaryProtocol(reply));
        // The reply is encrypted with AES-CBC under the same key and IV as the transport, the way
        // a received buffer would arrive.
        RpcResult.process(Encrypt(key, iv, reply.GetBuffer()), callbacks, notifications);
        Assert.Equal("island 42", island.Name);

        normal_notice notice = null;
        notifications.Register<normal_notice>(o => notice = (normal_notice)o);
        var push = new TMemoryBuffer();
        var p = new TBinaryProtocol(push);
        // The push is built by hand: a Notification message with sequence id 0, then a wrapper
        // struct whose field 0, named data, holds the notice struct.
        p.WriteMessageBegin(new TMessage("normal_notice", TMessageType.Notification, 0));
        p.WriteStructBegin(new TStruct("n"));
        p.WriteFieldBegin(new TField("data", TType.Struct, 0));
        new normal_notice { Msg = "hello", Need_restart = true }.Write(p);
        p.WriteFieldEnd();
        p.WriteFieldStop();
        p.WriteStructEnd();
        RpcResult.process(Encrypt(key, iv, push.GetBuffer()), callbacks, notifications);
        Assert.Equal("hello", notice.Msg);
        Assert.True(notice.Need_restart);
    }

    [Fact]
    public void SecureSocketHandshakesAndCallsTheServer()
    {
        var server = StartServer(out JsonElement host);
        try
        {
            var (transport, queue, error) = Connect(host, server.Port, host.GetProperty("publicKeyPin").GetString());
            Assert.Null(error);
            var callbacks = new CallbackManager();
            var notifications = new NotificationManager();
            var client = new ZentafenRpc.AsyncClient(new TBinaryProtocol(transport), callbacks);
            // Reading starts only after the client and its callbacks exist.
            transport.StartReadProtocol();

            long tick = 0;
            client.get_server_time_tick((mi, obj) => tick = RpcResult.getResult<long>(mi, obj));
            new_enemy_activity_notify pushed = null;
            notifications.Register<new_enemy_activity_notify>(o => pushed = (new_enemy_activity_notify)o);
            // A tick of 0 means no reply yet, so the loop runs until the callback sets it.
            Pump(queue, callbacks, notifications, () => tick != 0);
            Assert.Equal(636000000000000000L, tick);

            server.Push(new new_enemy_activity_notify { New_activity_count = 3 });
            Pump(queue, callbacks, notifications, () => pushed != null);
            Assert.Equal(3, pushed.New_activity_count);
            transport.Close();
        }
        finally
        {
            server.Stop();
        }
    }

    [Fact]
    public void ServerKeyWithAnotherPinIsRefused()
    {
        var server = StartServer(out JsonElement host);
        try
        {
            // The pin differs from the server's key, so the handshake must report an error.
            var (_, _, error) = Connect(host, server.Port, "AAAAAAAAAAAAAAAAAAAAAAAAAAA=");
            Assert.Equal("pubkey is wrong", error.Message);
        }
        finally
        {
            server.Stop();
        }
    }

    private static RpcServer StartServer(out JsonElement host)
    {
        string root = AppContext.BaseDirectory;
        // Walks up from the build output directory until it reaches the folder that contains
        // stubs.
        while (!Directory.Exists(Path.Combine(root, "stubs")))
            root = Path.GetDirectoryName(root);
        host = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "examples/Host/settings.json"))).RootElement;
        // Port 0 is passed here, and the tests read the port to connect to from server.Port.
        var server = new RpcServer(FakeIface.Create(), 0, ServerSettings.Load(Path.Combine(root, "stubs/Server/settings.json")));
        server.Start();
        return server;
    }

    internal static (TSecureTransport, BufferQueue, Exception) Connect(JsonElement host, int port, string pin)
    {
        // These static fields must be set before the socket is built.
        TSecureSocket.StaticAesKey = host.GetProperty("aesKey").GetString();
        TSecureSocket.StaticAesIV = host.GetProperty("aesIV").GetString();
        TSecureSocket.PublicKeyPin = pin;
        // Each connection gets a fresh random AES key and IV, passed to both the socket and the
        // transport.
        var aes = Aes.Create();
        var done = new ManualResetEventSlim();
        Exception error = null;
        // The callback records the handshake error, which stays null on success, and releases the
        // wait below.
        var socket = new TSecureAsyncSocket(host.GetProperty("host").GetString(), port, aes.Key, aes.IV, e => { error = e; done.Set(); });
        var queue = new BufferQueue();
        var transport = new TSecureTransport(socket, queue, aes.Key, aes.IV);
        transport.Open();
        Assert.True(done.Wait(TimeSpan.FromSeconds(10)));
        return (transport, queue, error);
    }

    internal static void Pump(BufferQueue queue, CallbackManager callbacks, NotificationManager notifications, Func<bool> until)
    {
        var clock = Stopwatch.StartNew();
        // A timeout does not throw here; the caller's assertions catch it.
        while (!until() && clock.Elapsed < TimeSpan.FromSeconds(10))
        {
            object item = queue.pop();
            if (item is Exception e)
                throw e;
            // Any item that is neither a buffer nor an exception, such as an empty pop, leads to a
            // 5 ms sleep.
            if (item is byte[] buffer)
                RpcResult.process(buffer, callbacks, notifications);
            else
                Thread.Sleep(5);
        }
    }

    private static byte[] Encrypt(byte[] key, byte[] iv, byte[] plain)
    {
        using var aes = Aes.Create();
        aes.Key = key;
        // PKCS7 always adds padding, so 30 bytes become 32 and 32 bytes become 48.
        return aes.EncryptCbc(plain, iv, PaddingMode.PKCS7);
    }
}
