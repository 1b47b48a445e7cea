// The start of the game outside Unity: sets up the engine stand-in, builds the first scene, optionally starts the
// stand-in game server in this process, then runs frames at about 30 per second while a thread passes the typed
// device commands of standard input to the engine. With --server-only it runs the stand-in server alone, keeping its world
// while games (started with --no-server) come and go; its standard input takes "notice <text>" for every connected game.
//   dotnet run --project examples/Host [-- --no-server] [--data <dir>] [--port <n>] [--platform Android] [--server-only]
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Text.Json;
using System.Threading;
using Thrift.Transport;
using UnityEngine.StandIn;

namespace Host;

public static class Program
{
    public static int Main(string[] args)
    {
        string root = RepoRoot();
        int data = Array.IndexOf(args, "--data");
        Configure(root, data >= 0 && data + 1 < args.Length
            ? Path.GetFullPath(args[data + 1])
            : Path.Combine(Path.GetTempPath(), "GameClient", "persistent"));
        int platform = Array.IndexOf(args, "--platform");
        if (platform >= 0 && platform + 1 < args.Length)
            Engine.Platform = Enum.Parse<UnityEngine.RuntimePlatform>(args[platform + 1], true);
        int port = Array.IndexOf(args, "--port");
        if (port >= 0 && port + 1 < args.Length)
            Scenes.ServerPort = int.Parse(args[port + 1], CultureInfo.InvariantCulture);

        if (Array.IndexOf(args, "--server-only") >= 0)
            return ServeAlone(root);
        Server.RpcServer rpc = null;
        if (Array.IndexOf(args, "--no-server") < 0)
        {
            rpc = StartServer(root, new Server.GameServer(), Scenes.ServerPort);
            Console.WriteLine("[Host] stand-in game server on " + Scenes.ServerHost + ":" + Scenes.ServerPort);
        }

        Commands.Register();
        EditorCommands.Register();
        UnityEngine.Application.LoadLevel(Scenes.First);
        new Thread(ReadCommands) { IsBackground = true, Name = "device" }.Start();

        var clock = Stopwatch.StartNew();
        double next = 0;
        while (!Engine.QuitRequested)
        {
            Engine.Frame();
            next += Engine.FrameStep;
            double wait = next - clock.Elapsed.TotalSeconds;
            if (wait > 0)
                Thread.Sleep(TimeSpan.FromSeconds(wait));
        }
        Engine.Quit();
        rpc?.Stop();
        // The engine's player ends its process on quit, whatever threads the game still runs (its link's reader).
        Environment.Exit(0);
        return 0;
    }

    /// <summary>Points the engine at the repository's Resources and the given data folder, and the game's secure
    /// channel and server address at the settings of examples/Host/settings.json; scenes build through Scenes.</summary>
    public static void Configure(string root, string dataPath)
    {
        Directory.CreateDirectory(dataPath);
        Engine.PersistentDataPath = dataPath;
        Engine.ResourcesRoot = Path.Combine(root, "Resources");
        Engine.LoadLevelHandler = Scenes.Build;
        JsonElement settings = JsonDocument.Parse(File.ReadAllText(Path.Combine(root, "examples/Host/settings.json"))).RootElement;
        TSecureSocket.StaticAesKey = settings.GetProperty("aesKey").GetString();
        TSecureSocket.StaticAesIV = settings.GetProperty("aesIV").GetString();
        TSecureSocket.PublicKeyPin = settings.GetProperty("publicKeyPin").GetString();
        Scenes.ServerHost = settings.GetProperty("host").GetString();
        Scenes.ServerPort = settings.GetProperty("port").GetInt32();
    }

    /// <summary>The stand-in game server on the given port (0: any free one) with its settings file.</summary>
    public static Server.RpcServer StartServer(string root, Server.GameServer game, int port)
    {
        var rpc = new Server.RpcServer(game, port, Server.ServerSettings.Load(Path.Combine(root, "stubs/Server/settings.json")));
        game.Notifier = rpc;
        rpc.Start();
        return rpc;
    }

    // The operator's commands: "notice <text>" sends the notice (a text key of I2Languages) to every connected game, "quit"
    // ends; without standard input the server runs until it is stopped.
    private static int ServeAlone(string root)
    {
        Server.RpcServer rpc = StartServer(root, new Server.GameServer(), Scenes.ServerPort);
        Console.WriteLine("[Host] stand-in game server alone on " + Scenes.ServerHost + ":" + Scenes.ServerPort);
        string line;
        while ((line = Console.In.ReadLine()) != null && line.Trim() != "quit")
            if (line.StartsWith("notice "))
                rpc.Push(new normal_notice { Msg = line.Substring(7).Trim(), Open_url = "" });
        if (line == null)
            Thread.Sleep(Timeout.Infinite);
        rpc.Stop();
        return 0;
    }

    // One command per line; "wait <n>s" waits n seconds (the engine's own wait counts frames).
    private static void ReadCommands()
    {
        string line;
        while ((line = Console.In.ReadLine()) != null)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 2 && words[0] == "wait" && words[1].EndsWith('s')
                && float.TryParse(words[1].TrimEnd('s'), NumberStyles.Float, CultureInfo.InvariantCulture, out float seconds))
                line = "wait " + Math.Max(1, (int)Math.Round(seconds / Engine.FrameStep));
            Engine.Command(line);
        }
    }

    public static string RepoRoot()
    {
        foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            for (string d = start; d != null; d = Path.GetDirectoryName(d))
                if (File.Exists(Path.Combine(d, "examples/Host/settings.json")))
                    return d;
        throw new FileNotFoundException("examples/Host/settings.json not found above " + Directory.GetCurrentDirectory());
    }
}
