using System;
using System.Linq;
using System.Reflection;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// START jobs: the game starts as the host starts it (first scene, frames) against the stand-in server in this process.
[Collection("Engine")]
public class StartTests : GameHarness
{
    private static string Dialog() => ModelDialog.curModelDlg != null && ModelDialog.curModelDlg.activeSelf
        ? ModelDialog.curModelDlg.GetComponent<ModelDialog>().labText.text : null;

    // A player taps a dialog a moment after it shows (its button is wired in its Start).
    private static void Click(string path)
    {
        Engine.RunFrames(2);
        Engine.Command("click " + path);
    }

    private static int FreePort()
    {
        var l = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        l.Start();
        int port = ((System.Net.IPEndPoint)l.LocalEndpoint).Port;
        l.Stop();
        return port;
    }

    [Fact] // Splash, version check, configs, login, player data, the city
    public void BootLogsInAndEntersTheCity()
    {
        BootToTheCity();
        Assert.Equal(MajorCitySceneHandler.sceneName, SceneManager.Instance.curScene.SceneName);
        Assert.True(Singleton<Game>.Instance.hasLogined);
        PlayerState p = game.Players.Single();
        Assert.Equal(p.Id, DataManager.Instance().Player.Player_id);
        Assert.Equal(p.Gold, DataManager.Instance().Player.Gold);
        Assert.Equal(SystemInfo.deviceUniqueIdentifier, p.Account);
        Assert.Equal("LoadingTip/2", GameConfig.GeneralConfig[ConfigTableName.Loading_Tips]["2"][LoadingTips.des]);
    }

    // The start up to the city for this device's player, part way through the tutorial (past the opening story).
    private void BootToTheCity()
    {
        DevicePlayer(200300, 200301);
        ToTheCity();
    }

    [Fact] // A new player gets the story: its video, the start_greatwar report replayed in the battle scene
           // and paused at each dialog until tapped, then the city, with the story's step uploaded and the first city step next
    public void NewPlayerPlaysTheStoryBattleThenReachesTheCity()
    {
        Boot();
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<MMT.MobileMovieTexture>()?.Path == "epitasis1.ogg"));
        foreach (string key in new[] { "newbie_guide_03_001", "newbie_guide_03_002", "newbie_guide_03_003", "newbie_guide_03_006" })
        {
            Assert.True(RunUntil(() => Line() == I2.Loc.ScriptLocalization.Get(key), 60), key);
            Assert.Equal(BattleSceneHandler.sceneName, SceneManager.Instance.curScene.SceneName);
            Assert.True(key == "newbie_guide_03_006" || BattleController.Instance().isPaused);
            Click("CutsceneMask");
            Engine.RunFrames(2);
            Assert.Null(Line());
        }
        Assert.True(RunUntil(() => Loaded(MajorCitySceneHandler.sceneName), 60));
        PlayerState p = game.Players.Single();
        Assert.Equal(new[] { 200300, 200301 }, new[] { p.GuideMainStep, p.GuideSubStep });
        Assert.Equal(200400u, Singleton<Guide.GuideManager>.Instance.Cur.ID);

        // Past the city's first lines, the step's arrow stands on the barrack it names
        Assert.True(RunUntil(() =>
        {
            if (Line() != null) Click("CutsceneMask");
            return Singleton<Guide.GuideManager>.Instance.GetCurGuide()?.ID == 200502u && GameObject.Find("guide_tip") != null;
        }, 60));
        Assert.Same(Construction.ConstructionManager.Instance.GetPlayerModel(11).transform, GameObject.Find("guide_tip").transform.parent);
    }

    private static string Line() => UnityEngine.Object.FindObjectOfType<Guide.CutsceneDialog>()?.dialog_text.text;

    [Fact] // 300 s without a touch while playing drops the link; the player reconnects from the prompt
    public void IdlePlayerIsDisconnectedAndReconnects()
    {
        BootToTheCity();
        Engine.FrameStep = 1f;
        Engine.RunFrames(310);
        Assert.False(Singleton<Game>.Instance.isConnected);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("activate/content"), Dialog());
        bool answered = false; // A call while the link is down is dropped, not queued
        Network.Client.get_player((mi, o) => answered = true);

        Engine.FrameStep = 1f / 30f;
        Click("ModelDialog/Button");
        Assert.True(RunUntil(() => Application.loadedLevelName == "Loading"));
        Assert.True(RunUntil(() => Singleton<Game>.Instance.isConnected && Singleton<Game>.Instance.hasLogined));
        Assert.False(answered);
    }

    [Fact] // While playing the heartbeat reaches the server once a minute; in the background it stops
    public void HeartbeatReachesTheServerUntilTheBackground()
    {
        BootToTheCity();
        PlayerState p = game.Players.Single();
        DateTime login = p.LastHeartbeat;
        var timer = (System.Timers.Timer)typeof(Network).GetField("heartbeatTimer", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        Assert.Equal(60000, timer.Interval);
        timer.Interval = 50; // a minute passes in 50 ms
        Assert.True(RunUntil(() => p.LastHeartbeat > login));
        Engine.Command("background");
        Engine.RunFrames(1);
        Assert.False(timer.Enabled);
    }

    [Fact] // With the server's clock three hours ahead, the castle's upgrade counts down its two minutes by the server's clock
    public void CountdownFollowsTheServersClock()
    {
        game.ClockOffset = TimeSpan.FromHours(3);
        DevicePlayer();
        ToTheCity();
        Construction.BuildingUpgrade.RequestUpgrade(1);
        Construction.ProgressPanel bar = Construction.BuildingManager.Instance.GetCastle().behavior.progressPanel;
        Assert.True(RunUntil(() => bar.time.text != ""));
        Assert.Equal("2m", bar.time.text);
        Assert.Equal("1d 2h", StringFormatUtil.TimeToString(1, 2, 3, 4));
    }

    [Fact] // The tables the start loaded answer the game's lookups: an army's object id, its
    // stats through its army and fight rows and its name; a building as a unit (1000 + its type); a level's attack cost
    public void LookupsAnswerFromTheLoadedTables()
    {
        BootToTheCity();
        int soldier = ObjectUtil.GetObjectId(editor_object_type.ARMY, ArmyUtil.GetArmyID(CArmyType.Roubo, 2));
        Assert.Equal(100000102, soldier);
        Assert.Equal(CArmyType.Roubo, ZentafenUnitTemUtil.GetArmyType(soldier));
        Assert.Equal(new[] { 22, 32, 150 }, new[] { ZentafenUnitTemUtil.GetAttackMinVal(soldier), ZentafenUnitTemUtil.GetAttackMaxVal(soldier), ZentafenUnitTemUtil.GetArmyUnitHP(soldier) });
        Assert.Equal("Swordsmen", ZentafenUnitTemUtil.GetArmyUnitName(soldier));
        Assert.Equal((CArmyType)1001, ZentafenUnitTemUtil.GetArmyType(ObjectUtil.GetObjectId(editor_object_type.BUILDING, 102)));
        Assert.Equal(40, Level_Exp.GetAttackCost(2));
    }

    [Fact] // Escape asks to quit; yes ends the game
    public void EscapeAsksToQuit()
    {
        BootToTheCity();
        Engine.Command("key Escape");
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<ConfirmWindow>() != null));
        Assert.Equal(Game.EState.Quiting, Game.state);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("ExitGameConfirm"), UnityEngine.Object.FindObjectOfType<ConfirmWindow>().des.text);
        Click(UnityEngine.Object.FindObjectOfType<ConfirmWindow>().ok.name);
        Assert.True(RunUntil(() => Engine.QuitRequested));
    }

    [Fact] // The loading panel follows a scene switch with a tip of loading_tips and goes when it is done
    public void LoadingPanelFollowsASceneSwitch()
    {
        GameConfigSource.LoadConfigs();
        Scene scene = null;
        Scene.ShowUI(() => scene = Scene.Run("Loading", true), Scene.UIType.DefaultUI);
        UILoading panel = UnityEngine.Object.FindObjectOfType<UILoading>();
        Assert.True(RunUntil(() => scene.state == Scene.LoadState.End));
        Assert.Equal("100%", panel.labPercent.text);
        Assert.Contains(panel.labTip.text, new[] { "1", "2", "3" }.Select(i => I2.Loc.ScriptLocalization.Get("LoadingTip/" + i)));
        Assert.False(panel.gameObject.activeSelf);
    }

    [Fact] // a refused login: the server's version_exception comes back through RpcResult.getResult to the game's dialog
    public void RefusedLoginShowsTheReasonAndRetries()
    {
        game.ProtocolVersion = 2;
        Boot();
        Assert.True(RunUntil(() => Dialog() != null));
        Assert.Equal(I2.Loc.ScriptLocalization.Get("Login/VersionError"), Dialog());
        Assert.Empty(game.Players);

        game.ProtocolVersion = 1;
        Click("ModelDialog/Button");
        Assert.True(RunUntil(() => Singleton<Game>.Instance.hasLogined));
        Assert.Single(game.Players);
    }

    [Fact] // the server down: the game's own reconnect prompt, and the start goes on once the server is up
    public void ServerDownShowsTheReconnectPrompt()
    {
        Host.Scenes.ServerPort = FreePort();
        Application.LoadLevel(Host.Scenes.First);
        Assert.True(RunUntil(() => Dialog() != null));
        Assert.Equal(I2.Loc.ScriptLocalization.Get("UnableConnect"), Dialog());
        Assert.False(Singleton<Game>.Instance.isConnected);

        server = Host.Program.StartServer(Root, game, Host.Scenes.ServerPort);
        Click("ModelDialog/Button");
        Assert.True(RunUntil(() => Singleton<Game>.Instance.hasLogined));
    }

    [Fact] // Another device logs in with this account: the kick notice, then a reconnect logs in again
    public void KickNoticeThenReconnect()
    {
        Boot();
        Assert.True(RunUntil(() => Singleton<Game>.Instance.hasLogined));
        // The other device in this process: the client keeps one connection's AES (a static of TSecureTransport), the game's is put back.
        FieldInfo aes = typeof(Thrift.Transport.TSecureTransport).GetField("aes", BindingFlags.NonPublic | BindingFlags.Static);
        object games = aes.GetValue(null);
        var settings = System.Text.Json.JsonDocument.Parse(System.IO.File.ReadAllText(System.IO.Path.Combine(Root, "examples/Host/settings.json"))).RootElement;
        var (other, queue, _) = SecureChannelTests.Connect(settings, server.Port, settings.GetProperty("publicKeyPin").GetString());
        var callbacks = new Thrift.Async.CallbackManager();
        var device = new ZentafenRpc.AsyncClient(new Thrift.Protocol.TBinaryProtocol(other), callbacks);
        other.StartReadProtocol();
        long id = 0;
        device.login(game.ProtocolVersion, SystemInfo.deviceUniqueIdentifier, "", (mi, o) => id = RpcResult.getResult<long>(mi, o));
        SecureChannelTests.Pump(queue, callbacks, new Thrift.Async.NotificationManager(), () => id != 0);
        aes.SetValue(null, games);
        Assert.Equal(game.Players.Single().Id, id);
        Assert.True(RunUntil(() => Dialog() != null));
        Assert.Equal(I2.Loc.ScriptLocalization.Get("KickedOut"), Dialog());
        Engine.RunFrames(30);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("KickedOut"), Dialog()); // the end of the old link that follows stays silent

        Click("ModelDialog/Button");
        Assert.True(RunUntil(() => Application.loadedLevelName == "Loading" && !Singleton<Game>.Instance.hasLogined));
        Assert.True(RunUntil(() => Singleton<Game>.Instance.hasLogined));
        Assert.Single(game.Players);
        other.Close();
    }

    [Fact] // The operator's notice to every game (normal_notice, a text key) opens the notice dialog; one that asks
    // for a restart reconnects on its button
    public void ServerNoticeOpensTheDialog()
    {
        Boot();
        Assert.True(RunUntil(() => Singleton<Game>.Instance.hasLogined));
        server.Push(new normal_notice { Msg = "ServerBreakOff", Need_restart = true, Open_url = "" });
        Assert.True(RunUntil(() => Dialog() != null));
        Assert.Equal(I2.Loc.ScriptLocalization.Get("ServerBreakOff"), Dialog());
        Click("ModelDialog/Button");
        Assert.True(RunUntil(() => Application.loadedLevelName == "Loading" && !Singleton<Game>.Instance.hasLogined));
    }
}
