// Stand-in game server: its settings (listening port, the static handshake AES key/IV as hex, its RSA private key as base64 PKCS#8).
using System;
using System.IO;
using System.Text.Json;

namespace Server;

public sealed class ServerSettings
{
    public int Port { get; set; }
    public string AesKey { get; set; }
    public string AesIV { get; set; }
    public string RsaPrivateKey { get; set; }

    public static ServerSettings Load(string path) =>
        JsonSerializer.Deserialize<ServerSettings>(File.ReadAllText(path), new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
}
