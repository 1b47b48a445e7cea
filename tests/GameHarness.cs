using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Construction;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// What the game's tests share. Each test is a new run of the game: a fresh engine on the repository's Resources with a
// device folder of its own, the game's statics as a new process has them, and the stand-in server in this process;
// Boot starts the game as the host starts it. Dispose ends the session as the game does before a new login.
public abstract class GameHarness : IDisposable
{
    protected static readonly string Root = Host.Program.RepoRoot();
    protected readonly GameServer game = new GameServer();
    protected readonly string data;
    protected RpcServer server;

    protected GameHarness()
    {
        Engine.Reset();
        Engine.FrameStep = 1f / 30f;
        Engine.Platform = RuntimePlatform.WindowsPlayer;
        data = Path.Combine(Path.GetTempPath(), GetType().Name, Guid.NewGuid().ToString("N"));
        Host.Program.Configure(Root, data);
        Afresh();
    }

    public virtual void Dispose()
    {
        Game started = server != null ? UnityEngine.Object.FindObjectOfType<Game>() : null;
        if (started != null) started.Reset();
        Network.Release();
        server?.Stop();
        Engine.Reset();
    }

    // The statics a run leaves behind that a new process would not have: the city's tick, camps and event listeners, the
    // tutorial's switches, the shared dialog's level, the simulator's kind, the battle scene's pending arguments, the result
    // screen's server answer, level 2004's keg found, a world entry left under way, the chat's cache, the map template, the
    // globe and the language.
    protected static void Afresh()
    {
        const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static;
        foreach (Type t in new[] { typeof(BuildingAtOnce), typeof(BuildingCancel), typeof(BuildingConstruct), typeof(BuildingSpeedup), typeof(BuildingUpgrade) })
            foreach (FieldInfo f in t.GetFields(Static).Where(f => typeof(Delegate).IsAssignableFrom(f.FieldType)))
                f.SetValue(null, null);
        ((System.Collections.IList)typeof(BuildingFinish).GetField("listeners", Static).GetValue(null)).Clear();
        foreach (Type t in new[] { typeof(MajorCityTick), typeof(RecruitSystem.RecruitManager), typeof(RecruitSystem.BarrackManager), typeof(ScienceSys) })
            t.GetField("instance", Static).SetValue(null, null);
        typeof(TemplateTerrain).GetField("pvp_template", Static).SetValue(null, null);
        typeof(WorldPlanet).GetField("mPlanet", Static).SetValue(null, null);
        typeof(I2.Loc.LocalizationManager).GetField("s_Current", Static).SetValue(null, null);
        GarrisonManager.Instance.Clear();
        Guide.GuideManager.Open();
        Guide.GuideManager.Play();
        Guide.GuideManager.UnHook();
        ModelDialog.curLevel = ModelDialog.Level.Low;
        HoneyComb.BattleSimulator.simulatorType = HoneyComb.SimulatorType.Simulator_Unknown;
        BattleController.Instance().Exit(); // a battle a test left running ends as its scene's quit ends it
        BattleSceneHandler.SetArgs(null);
        BattleResultShow.bServerFinishback = false;
        NewbiewLevelUtil.SetDiscoverBure(false);
        NewbiewLevelUtil._trigger2004Discover = false;
        WorldSceneHandler.isRuninng = false;
        BBChat.lastMsgId = -1;
        BBChat.msgChatQueue.Clear();
        BBChat.mSavePath = string.Empty;
        BBChat.newMsgNum = 0;
        BBChat.lastSendMsgTime = BBChat.lastSendShareTime = -1f;
    }

    /// <summary>This device's player on the server, at a step of the tutorial (by default its main chain done).</summary>
    protected PlayerState DevicePlayer(int mainStep = 202100, int subStep = 202104)
    {
        game.login(game.ProtocolVersion, SystemInfo.deviceUniqueIdentifier, "");
        PlayerState me = game.Players.Single(p => p.Account == SystemInfo.deviceUniqueIdentifier);
        me.GuideMainStep = mainStep;
        me.GuideSubStep = subStep;
        return me;
    }

    /// <summary>The game starts as the host starts it: the server, then the first scene (built on the next frame).</summary>
    protected void Boot()
    {
        server = Host.Program.StartServer(Root, game, 0);
        Host.Scenes.ServerPort = server.Port;
        Application.LoadLevel(Host.Scenes.First);
        Engine.Frame();
    }

    /// <summary>The game starts, logs in and reaches the city.</summary>
    protected void ToTheCity()
    {
        Boot();
        Assert.True(RunUntil(() => Loaded(MajorCitySceneHandler.sceneName), 60), "the city was not reached");
    }

    protected static bool Loaded(string scene) => Application.loadedLevelName == scene && SceneManager.Instance.curScene != null
        && SceneManager.Instance.curScene.SceneName == scene && SceneManager.Instance.curScene.state == Scene.LoadState.End;

    /// <summary>The texts the tip line shows now.</summary>
    protected static System.Collections.Generic.List<string> Tips()
    {
        GameObject tip = GameObject.Find("TipShow");
        return tip == null ? new System.Collections.Generic.List<string>() : tip.GetComponent<HUDText>().texts.ToList();
    }

    // A typed path names the object from below any root whose name has a space (a path's tail is enough).
    protected static string PathOf(GameObject go) =>
        go.transform.parent == null || go.transform.parent.name.Contains(' ') ? go.name : PathOf(go.transform.parent.gameObject) + "/" + go.name;

    // An island's marker button as a typed path: islands of one kind share a name, so the n-th as BuildRoot lists it.
    protected static string IslandButton(Transform island)
    {
        var twins = island.parent.Cast<Transform>().Where(t => t.name == island.name && t.gameObject.activeSelf).ToList();
        return island.name + "/OpPanel/Button#" + (twins.IndexOf(island) + 1);
    }

    // Frames on the virtual clock while the network answers in real time.
    protected static bool RunUntil(Func<bool> done, double seconds = 20)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > seconds) return false;
            Engine.Frame();
            Thread.Sleep(1);
        }
        return true;
    }
}
