// Stand-in game server: the server half of the game's secure channel over one accepted TcpClient.
// Frame = 4-byte big-endian length + body. Handshake: the server sends a TBinary binary holding
// AES(static key, PKCS7) of its base64 DER RSA public key; the client answers with two binaries,
// RSA-PKCS1(session key) and RSA-PKCS1(session IV). Then every body is AES-128-CBC of one message:
// the client pads with zeros, the server pads with PKCS7 (what the client's AES.Decrypt removes).
using System;
using System.IO;
using System.Net.Sockets;
using System.Security.Cryptography;
using System.Text;
using Thrift.Protocol;
using Thrift.Transport;

namespace Server;

public sealed class SecureServerTransport : IDisposable
{
    private readonly TcpClient client;
    private readonly NetworkStream stream;
    private readonly object writeLock = new();
    private Aes session;

    public SecureServerTransport(TcpClient client)
    {
        this.client = client;
        stream = client.GetStream();
    }

    public void Handshake(ServerSettings settings)
    {
        using var rsa = RSA.Create();
        rsa.ImportPkcs8PrivateKey(Convert.FromBase64String(settings.RsaPrivateKey), out _);
        byte[] publicKey = Encoding.UTF8.GetBytes(Convert.ToBase64String(rsa.ExportSubjectPublicKeyInfo()));
        using (var handshakeAes = NewAes(Convert.FromHexString(settings.AesKey), Convert.FromHexString(settings.AesIV)))
            WriteFrame(Binaries(handshakeAes.EncryptCbc(publicKey, handshakeAes.IV, PaddingMode.PKCS7)));

        var reply = new TBinaryProtocol(new TMemoryBuffer(ReadFrame()));
        byte[] key = rsa.Decrypt(reply.ReadBinary(), RSAEncryptionPadding.Pkcs1);
        byte[] iv = rsa.Decrypt(reply.ReadBinary(), RSAEncryptionPadding.Pkcs1);
        session = NewAes(key, iv);
    }

    /// <summary>The next decrypted message body (trailing zero padding left on), or null when the client has gone.</summary>
    public byte[] ReadMessage()
    {
        byte[] body = ReadFrame();
        return body == null ? null : session.DecryptCbc(body, session.IV, PaddingMode.None);
    }

    public void WriteMessage(byte[] message)
    {
        lock (writeLock)
            WriteFrame(session.EncryptCbc(message, session.IV, PaddingMode.PKCS7));
    }

    private static Aes NewAes(byte[] key, byte[] iv)
    {
        var aes = Aes.Create();
        aes.Key = key;
        aes.IV = iv;
        return aes;
    }

    private static byte[] Binaries(params byte[][] values)
    {
        var buffer = new TMemoryBuffer();
        var protocol = new TBinaryProtocol(buffer);
        foreach (byte[] value in values)
            protocol.WriteBinary(value);
        return buffer.GetBuffer();
    }

    private byte[] ReadFrame()
    {
        byte[] header = ReadExactly(4);
        if (header == null)
            return null;
        int size = (header[0] << 24) | (header[1] << 16) | (header[2] << 8) | header[3];
        return ReadExactly(size);
    }

    private byte[] ReadExactly(int size)
    {
        byte[] buffer = new byte[size];
        try
        {
            stream.ReadExactly(buffer, 0, size);
        }
        catch (Exception e) when (e is EndOfStreamException or IOException or ObjectDisposedException)
        {
            return null;
        }
        return buffer;
    }

    private void WriteFrame(byte[] body)
    {
        byte[] frame = new byte[4 + body.Length];
        frame[0] = (byte)(body.Length >> 24);
        frame[1] = (byte)(body.Length >> 16);
        frame[2] = (byte)(body.Length >> 8);
        frame[3] = (byte)body.Length;
        body.CopyTo(frame, 4);
        stream.Write(frame, 0, frame.Length);
    }

    /// <summary>Ends the writes: what was written still arrives, then the client reads the end of the stream.</summary>
    public void EndWrites()
    {
        lock (writeLock)
            client.Client.Shutdown(SocketShutdown.Send);
    }

    public void Dispose()
    {
        session?.Dispose();
        client.Close();
    }
}
