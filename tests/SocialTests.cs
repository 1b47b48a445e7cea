using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// SOC and AUD jobs: a player past the tutorial starts the game as the host starts it and reaches the city against the
// stand-in server in this process; the city's social buttons (Scenes/CitySocial) are then used as a player uses them.
[Collection("Engine")]
public class SocialTests : GameHarness
{
    /// <summary>Another player, logged in on the test's thread (so the server's calls here are that player's).</summary>
    private PlayerState Other(string account, int cups = 0)
    {
        game.login(game.ProtocolVersion, account, "");
        PlayerState p = game.Players.Single(o => o.Account == account);
        p.Pk = cups;
        return p;
    }

    /// <summary>This device's player, past the tutorial, logs in and reaches the city (and its chat history).</summary>
    private PlayerState Boot()
    {
        PlayerState me = DevicePlayer();
        ToTheCity();
        Assert.True(RunUntil(() => BBChat.lastMsgId >= 0), "the chat history did not come");
        return me;
    }

    /// <summary>A typed device command, then frames until it ran and its replies came back.</summary>
    private static void Do(string command, int frames = 10)
    {
        Engine.Command(command);
        RunUntil(() => Engine.PendingCommands == 0);
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame();
            Thread.Sleep(2);
        }
    }

    private static string Text(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

    private static T Find<T>() where T : UnityEngine.Object => UnityEngine.Object.FindObjectOfType<T>();

    private static string T(string term) => I2.Loc.ScriptLocalization.Get(term);

    [Fact] // The history loads at login, a message is sent, another player's arrives, and the log is kept on pause
    public void ChatLoadsHistorySendsAndKeepsItsLog()
    {
        Other("old friend");
        game.world_chat("first", 0);
        game.ChatInterval = 0;
        game.world_chat("second", 0);
        PlayerState me = Boot();
        Assert.Equal(new[] { "first", "second" }, BBChat.msgChatQueue.Select(m => m.msg));

        Do("click CitySocial/Chat");
        Do("input UIChatPanel/Input \"hello islands\"");
        Assert.True(RunUntil(() => BBChat.msgChatQueue.Count == 3));
        Assert.Equal("hello islands", BBChat.msgChatQueue.Last().msg);
        Assert.Contains(Find<UIChatList>().list, i => i.labText.text == "hello islands" && i.labName.text == me.Name);

        Other("old friend");
        game.world_chat("welcome", 0);
        Assert.True(RunUntil(() => Find<UIChatList>().list.Any(i => i.labText.text == "welcome")));
        Assert.Equal(4, BBChat.msgChatQueue.Count);
        Engine.RunFrames(90);
        UIChatList chat = Find<UIChatList>();
        List<UIChatItem> items = chat.list.OrderByDescending(i => i.transform.localPosition.y).ToList();
        Assert.Equal(new[] { "welcome", "hello islands", "second", "first" }, items.Select(i => i.labText.text));
        float y = chat.startPosition.y;
        foreach (UIChatItem item in items)
        {
            Assert.Equal(y, item.transform.localPosition.y, 1);
            y -= item.Height;
        }

        Engine.Pause(true);
        string log = File.ReadAllText(Path.Combine(data, "Log", me.Id + ".txt"));
        Assert.Equal(new[] { "first", "second", "hello islands", "welcome" }, LitJson.JsonMapper.ToObject<List<WorldChatMsg>>(log).Select(m => m.msg));
    }

    [Fact] // a second message inside the chat interval is held back with the game's tip; a share needs a report the server holds
    public void ChatRefusesFastMessagesAndUnknownReports()
    {
        game.ChatInterval = 600;
        PlayerState me = Boot();
        Do("click CitySocial/Chat");
        Do("input UIChatPanel/Input one");
        Assert.True(RunUntil(() => BBChat.msgChatQueue.Count == 1));
        Do("input UIChatPanel/Input two");
        Assert.Contains(T("Chat_Tip_1"), Tips());
        Assert.Single(BBChat.msgChatQueue);

        bool? shared = null;
        BBChat.ShareBattle("look", 77, true, ok => shared = ok);
        Assert.True(RunUntil(() => shared != null));
        Assert.False(shared);
        Assert.Contains(T("Battle/FailedToReceiveReport"), Tips());

        game.Battles().Reports[88] = new byte[] { 1 };
        BBChat.ShareBattle("look", 88, true, ok => shared = ok);
        Assert.True(RunUntil(() => shared == true));
        Assert.Equal(88, BBChat.msgChatQueue.Last().reportId);
        Assert.Contains(Find<UIChatList>().list, i => i.labShare.text == T("Chat_Share_Attack") + "\nlook");
    }

    [Fact] // the saved log keeps the last limitChat messages, not one more
    public void ChatLogKeepsTheLastThirty()
    {
        PlayerState me = Boot();
        BBChat.msgChatQueue.Clear();
        for (int i = 0; i < 35; i++)
            BBChat.msgChatQueue.Enqueue(new WorldChatMsg(me.Id, me.Name, 0, "m" + i));
        BBChat.Save();
        var saved = LitJson.JsonMapper.ToObject<List<WorldChatMsg>>(File.ReadAllText(BBChat.mSavePath));
        Assert.Equal(Enumerable.Range(5, 30).Select(i => "m" + i), saved.Select(m => m.msg));
    }

    [Fact] // News that is due shows, future news does not; the personal tab lists the awards and one is taken
    public void MailShowsNewsAndTakesAnAward()
    {
        game.News.Add(new news_info
        {
            System_news_id = 2, Title = "Tomorrow", Content = "not yet", Type = 0, News_icon = "", Url = "",
            Send_time = new datetime { Year = DateTime.UtcNow.Year + 1, Month = 1, Day = 1 }, Dead_line = new datetime { Year = DateTime.UtcNow.Year + 2, Month = 1, Day = 1 },
        });
        PlayerState me = Boot();
        Do("click CitySocial/Mail");
        Assert.Equal(new[] { "Welcome to the islands" }, Find<MailWindow>().table.GetChildList().Select(t => t.GetComponent<MailNewsItem>().Title.text));
        Assert.NotEqual("", PlayerConfig.Instance().Get(PlayerConfig.Keys.MailNewsReadTime, ""));

        Do("toggle MailWindow/Content/TabPersonal");
        List<MailAwardItem> awards = Find<MailWindow>().table.GetChildList().Select(t => t.GetComponent<MailAwardItem>()).ToList();
        Assert.Equal(new[] { T("LoginAward/Title"), "Welcome, " + me.Name }, awards.Select(a => a.labTitle.text).OrderBy(t => t, StringComparer.Ordinal));
        int welcome = awards.FindIndex(a => a.labTitle.text.StartsWith("Welcome"));
        Assert.Equal(T("DailyAward/Diamond") + " x" + GameServer.WelcomeDiamonds, awards[welcome].labAward.text);

        int diamonds = DataManager.Instance().Player.Diamond;
        Do("click Award(Clone)/Take#" + (welcome + 1));
        Assert.True(RunUntil(() => DataManager.Instance().emaillist.Count == 1));
        Assert.Equal(diamonds + GameServer.WelcomeDiamonds, DataManager.Instance().Player.Diamond);
        Assert.Equal(diamonds + GameServer.WelcomeDiamonds, me.Diamond);
        Assert.Single(Find<MailWindow>().table.GetChildList());
    }

    [Fact] // The military log lists the defences newest first, a day's count of the castle's attacks and falls, and a
    // held castle's diamonds are paid once
    public void MilitaryLogListsDefencesAndPaysTheAward()
    {
        PlayerState me = Boot();
        DateTime hourAgo = DateTime.UtcNow.AddHours(-1);
        game.RecordDefence(me.Id, 0, "Raider1", 3, 10, true, new cost { Gold = 40 }).Create_time =
            new datetime { Year = hourAgo.Year, Month = hourAgo.Month, Day = hourAgo.Day, Hour = hourAgo.Hour, Minute = hourAgo.Minute };
        battle_info held = game.RecordDefence(me.Id, 0, "Raider2", 4, 12, false, new cost());
        WorldSceneHandler.Run();
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName), 30));
        Do("click MiEntry/Button", 30);
        MilitaryLogDialog dialog = Find<MilitaryLogDialog>();
        LogInfoItemDialog Row(string term) => dialog.mLogTable.GetComponentsInChildren<LogInfoItemDialog>().SingleOrDefault(r => r.mEvent.text == T(term));
        Assert.True(RunUntil(() => Row("WorldPlanet/MiDefense") != null && Row("WorldPlanet/MiExploited") != null));
        Engine.RunFrames(5);
        Assert.True(Row("WorldPlanet/MiDefense").transform.localPosition.y > Row("WorldPlanet/MiExploited").transform.localPosition.y);
        Assert.True(Row("WorldPlanet/MiDefense").mDiamond.gameObject.activeSelf);
        LogSummaryItemDialog[] days = dialog.mLogTable.GetComponentsInChildren<LogSummaryItemDialog>();
        Assert.Equal(2, days.Sum(d => int.Parse(d.mAttack.text)));
        Assert.Equal(1, days.Sum(d => int.Parse(d.mEliminate.text)));

        int diamonds = me.Diamond;
        Do("click " + PathOf(Row("WorldPlanet/MiDefense").gameObject));
        Do("click Military/Info/GetPrize");
        Assert.True(RunUntil(() => held.Defender_get_diamond_settled == 1));
        Assert.Equal(diamonds + 4, me.Diamond);
        Assert.False(Row("WorldPlanet/MiDefense").mDiamond.gameObject.activeSelf);
    }

    [Fact] // The ranking lists players by cups, the national tab those of the player's country; visiting another
    // player's castle opens its city in a visit battle
    public void RankingListsPlayersAndVisitsACastle()
    {
        PlayerState champion = Other("champion", 90);
        champion.Area = "US";
        PlayerState me = Boot();
        Do("click CitySocial/Rank");
        RankWindowSP window = RankWindowSP.dlgRank;
        Assert.True(RunUntil(() => window.tableList.GetChildList().Count == 2));
        List<RankListItem> rows = window.tableList.GetChildList().Select(t => t.GetComponent<RankListItem>()).ToList();
        Assert.Equal(new[] { "1st", "2nd" }, rows.Select(r => r.labelRankIndex.text));
        Assert.Equal(new[] { champion.Name, me.Name }, rows.Select(r => r.labelName.text));

        Do("toggle RankWindow/Content/TabNative");
        Assert.True(RunUntil(() => window.tableList.GetChildList().Count == 1));
        Assert.Equal(me.Name, window.tableList.GetChildList()[0].GetComponent<RankListItem>().labelName.text);
        Do("toggle RankWindow/Content/TabGlobal");
        Assert.True(RunUntil(() => window.tableList.GetChildList().Count == 2));

        Do("click RankWindow/Content/Scroll/Table/1/Visit");
        Assert.Contains(T("VisitSelfCastleError"), Tips());
        Do("click RankWindow/Content/Scroll/Table/0/Visit");
        Assert.True(RunUntil(() => SceneManager.Instance.curScene.SceneName == BattleSceneHandler.sceneName, 30));
    }

    [Fact] // The game logs an error: its log becomes the error log, which goes with the report and the screenshot and is
    // then deleted; a second report at once is refused
    public void BugReportSendsScreenshotAndLog()
    {
        PlayerState me = Boot();
        LogDebug.LogError("NullReferenceException at Tower.Update");
        string errorLog = PlayerPrefs.GetString("Log_Error_Path:");
        Assert.StartsWith(Path.Combine(data, "Log"), errorLog);
        Assert.Contains("NullReferenceException at Tower.Update", File.ReadAllText(errorLog));
        Do("click CitySocial/Bug");
        Do("input UIBugPanel/Input \"the tower is stuck\"");
        Do("click UIBugPanel/Add");
        Do("click UIBugPanel/Commit");
        GameServer.Mailbox box = game.Mail(me);
        Assert.True(RunUntil(() => box.Feedbacks.Count == 1));
        Assert.Matches(@"^the tower is stuck \(image [1-9]\d* bytes, log [1-9]\d* bytes\)$", box.Feedbacks[0]);
        Assert.Empty(PlayerPrefs.GetString("Log_Error_Path:"));
        Assert.DoesNotContain("Tower.Update", File.Exists(errorLog) ? File.ReadAllText(errorLog) : "");
        Assert.Contains(T("Bug_Commit_Tip_Sucess"), Tips());
        Assert.Null(Find<UIBugPanel>());

        LogDebug.LogError("again");
        Do("click CitySocial/Bug");
        Do("input UIBugPanel/Input again");
        Do("click UIBugPanel/Commit");
        Assert.True(RunUntil(() => Tips().Contains(T("Bug_Tip_1"))));
        Assert.True(File.Exists(errorLog));
    }

    [Fact] // The old device shows a link code; the new device enters it and plays on as that player after the reconnect
    public void LinkCodeMovesTheAccountToTheNewDevice()
    {
        PlayerState me = Boot();
        Do("click CitySocial/Setting");
        Do("click SettingWindow/Content/Main/Account");
        Do("click SettingWindow/Content/User/Select/OldDevice");
        Do("click SettingWindow/Content/User/LinkType/Another");
        Assert.True(RunUntil(() => Text("SettingWindow/Content/User/GetCode/Code") != ""));
        Assert.Matches(@"^\d{6}$", Text("SettingWindow/Content/User/GetCode/Code"));

        PlayerState old = Other("old device");
        old.GuideMainStep = me.GuideMainStep;
        old.GuideSubStep = me.GuideSubStep;
        string code = game.wait_new_device();
        Engine.Platform = RuntimePlatform.Android;
        Do("click SettingWindow/Content/Back");
        Do("click SettingWindow/Content/Main/Account");
        Do("click SettingWindow/Content/User/Select/NewDevice");
        Do("input SettingWindow/Content/User/SetCode/Input " + code);
        Do("click SettingWindow/Content/User/SetCode/Confirm", 0);
        Engine.Platform = RuntimePlatform.WindowsPlayer;
        Assert.True(RunUntil(() => Application.loadedLevelName == "Loading"));
        Assert.True(RunUntil(() => DataManager.Instance().Player.Player_id == old.Id && Loaded(MajorCitySceneHandler.sceneName), 30));
        Assert.True(Singleton<Game>.Instance.hasLogined);
    }

    [Fact] // The settings' Google sign-in asks the Play services to connect; with none on this device the player stays signed out
    public void GoogleSignInAsksThePlayServices()
    {
        Boot();
        Do("click CitySocial/Setting");
        var log = new StringWriter();
        TextWriter was = Console.Out;
        Console.SetOut(log);
        try { Do("click SettingWindow/Content/Main/GoogleSignIn"); }
        finally { Console.SetOut(was); }
        Assert.Contains("[GooglePlay] connect failed", log.ToString());
        Assert.Equal(T("AccountLink/Disconnected"), Text("SettingWindow/Content/Main/GoogleSignIn/Label"));
    }

    [Fact] // The settings' tutorial switch turns the tutorial off (its choice saved; the next login, a reconnect, runs none)
    // and on again
    public void TutorialSwitchInTheSettings()
    {
        Boot();
        Do("click CitySocial/Setting");
        Do("click SettingWindow/Content/Main/Guide");
        Assert.Equal("开启新手引导", Text("SettingWindow/Content/Main/Guide/Label"));
        Assert.Equal(-1, PlayerPrefs.GetInt("GuideOpen", 0));
        Singleton<Game>.Instance.Reconnect();
        Assert.True(RunUntil(() => Application.loadedLevelName == "Loading"));
        Assert.True(RunUntil(() => Loaded(MajorCitySceneHandler.sceneName), 30));
        Assert.False(Guide.GuideManager.Enabled());

        Do("click CitySocial/Setting");
        Do("click SettingWindow/Content/Main/Guide");
        Assert.Equal("关闭新手引导", Text("SettingWindow/Content/Main/Guide/Label"));
        Assert.True(Guide.GuideManager.mOpen);
    }

    [Fact] // Going to the background queues the notices of the work in progress; coming back cancels them
    public void PauseQueuesNotificationsAndResumeClearsThem()
    {
        PlayerState me = Boot();
        string file = Path.Combine(data, "Log", "Notification.txt");
        DateTime now = DateTime.UtcNow;
        var date = new datetime { Year = now.Year, Month = now.Month, Day = now.Day, Hour = now.Hour, Minute = now.Minute, Second = now.Second };
        Assert.Contains(Construction.BuildingManager.Instance.Get(), b =>
        {
            try { game.upgrade_building(b.instance_id, date, new cost()); return true; }
            catch (building_exception) { return false; }
        });
        Singleton<Game>.Instance.Reconnect();
        Assert.True(RunUntil(() => Construction.BuildingManager.Instance.Ready() && Construction.BuildingManager.Instance.GetOperating() != null, 30));

        Engine.Pause(true);
        List<Notification> queued = LitJson.JsonMapper.ToObject<List<Notification>>(File.ReadAllText(file));
        Assert.Equal((int)Notification.Type.BuildingUpgraded, queued.Single().id);
        Engine.Pause(false);
        Assert.False(File.Exists(file));
    }

    [Fact] // The game's analytics calls reach the analytics service
    public void AnalyticsCallsReachTheService()
    {
        var log = new StringWriter();
        TextWriter was = Console.Out;
        Console.SetOut(log);
        try
        {
            PlayerState me = Boot();
            UM.UseDiamond(DiamondUse.BuildingUpgrade, 0);
            UM.UseDiamond(DiamondUse.BuildingUpgrade, 12);
            UM.SetBattleResult(1, 5L + int.MaxValue, true, false);
            Assert.Contains("[Umeng] sign in player-" + me.Id, log.ToString());
        }
        finally
        {
            Console.SetOut(was);
        }
        Assert.Contains("[Umeng] start ", log.ToString());
        Assert.Single(log.ToString().Split('\n'), l => l.Contains("[Umeng] use BuildingUpgrade"));
        Assert.Contains("[Umeng] use BuildingUpgrade x1 at 12", log.ToString());
        Assert.Contains("target=0,", log.ToString());
    }

    [Fact] // The friend list fills with its twenty entries
    public void FriendListFills()
    {
        Boot();
        Do("click CitySocial/FriendList");
        Assert.Equal(20, Find<FriendWindow>().table.GetChildList().Count);
    }

    [Fact] // The city's track plays; the settings' toggles stop it and silence sounds, and are kept on the device
    public void SettingsSwitchMusicAndSoundAndKeepThem()
    {
        // The settings file's path is fixed when the game first touches its sound (one device folder per run).
        string file = Path.Combine(data, "Data", "audio.json");
        typeof(AudioManager).GetField("_path", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, file);
        Boot();
        AudioManager.SetMusicEnable(true);
        AudioManager.SetAudioEnable(true);
        Assert.Equal("bgm_city", AudioManager.Instance().sceneAudioObject.audioID);
        Assert.True(AudioManager.Instance().sceneAudioObject.IsPlaying());
        Do("click CitySocial/Setting");
        Do("click SettingWindow/Content/Main/Music");
        Do("click SettingWindow/Content/Main/Sound");
        Assert.False(AudioManager.IsMusicEnable());
        Assert.False(AudioManager.IsAudioEnable());
        Assert.True(AudioManager.Instance().sceneAudioObject == null);
        AudioSet set = LitJson.JsonMapper.ToObject<AudioSet>(File.ReadAllText(file));
        Assert.False(set._bMusicEnable || set._bAudioEnable);

        Do("click SettingWindow/Content/Main/Music");
        Do("click SettingWindow/Content/Main/Sound");
        Assert.Equal("bgm_city", AudioManager.Instance().sceneAudioObject.audioID);
    }

    [Fact] // The credits roll with their own track and a tap brings back the city's
    public void CreditsRollAndReturnToTheCityMusic()
    {
        Boot();
        Do("click CitySocial/Setting");
        Do("click SettingWindow/Content/Main/Credits");
        Assert.Equal(T("Credits/Credits"), Text("CreditsPanel(Clone)/Text"));
        Assert.Equal("bgm_ending", AudioManager.Instance().sceneAudioObject.audioID);
        Do("click CreditsPanel(Clone)");
        Assert.Null(GameObject.Find("CreditsPanel(Clone)"));
        Assert.Equal("bgm_city", AudioManager.Instance().sceneAudioObject.audioID);
    }

    [Fact] // The language list names each language by its LanguageName term; the version label reads the local version;
    // Chinese chosen and confirmed, the game reconnects in it, a text it lacks reading as in English
    public void LanguageListAndVersionLabel()
    {
        Boot();
        Do("click CitySocial/Setting");
        ZENTAFENVersion local = Singleton<VersionManager>.Instance.GetLocalVersion();
        Assert.Equal("Version " + local.version + "." + local.resource + " " + local.channel, Text("SettingWindow/Content/Main/Version"));
        Assert.Same(local, Singleton<Game>.Instance.versionInfo);

        Do("click SettingWindow/Content/Main/Language");
        Assert.Equal(new[] { "English", "中文" }, GameObject.Find("SettingWindow/Content/Language/Table").GetComponentsInChildren<UILabel>().Select(l => l.text));
        Do("click SettingWindow/Content/Language/Table/English");
        Assert.True(GameObject.Find("SettingWindow/Content/Main").activeSelf);
        Assert.Equal("English", PlayerPrefs.GetString("I2 Language"));

        Do("click SettingWindow/Content/Main/Language");
        Do("click SettingWindow/Content/Language/Table/Chinese");
        Do("click ConfirmDialog(Clone)/Content/Ok", 0);
        Assert.True(RunUntil(() => Application.loadedLevelName == "Loading"));
        Assert.True(RunUntil(() => Loaded(MajorCitySceneHandler.sceneName), 30));
        Assert.Equal("Chinese", PlayerPrefs.GetString("I2 Language"));
        Do("click CitySocial/Setting");
        Assert.Equal("中文", Text("SettingWindow/Content/Main/Language/Current"));
        Do("click SettingWindow/Content/Main/Language");
        Assert.Equal("选择语言", Text("SettingWindow/Content/Title"));
        Do("click SettingWindow/Content/Back");
        Do("click SettingWindow/Content/Main/Credits");
        Assert.StartsWith("Credits", Text("CreditsPanel(Clone)/Text"));
    }

    [Fact] // A scene's audio categories round-trip through the editor's parser and saver
    public void AudioConfRoundTrips()
    {
        string json = "[{\"category_name\":\"category_ui\",\"audio_obj\":\"Prefab/Audio/AudioObjectPer\",\"items\":[{\"name\":\"ui_click\",\"clip\":\"Audio/UI/ui_click\",\"loop\":0,\"volume\":0.5}]},"
            + "{\"category_name\":\"category_scene\",\"audio_obj\":\"\",\"items\":[]}]";
        GameConfigSource.AudioTables = new Dictionary<string, string> { { "Test_audioConf", json } };
        AudioConfContainer container = AudioConfContainerParser.Parser(new[] { "Test", "Missing" });
        Assert.Equal(new[] { "Test" }, container.dictSceneAudioConf.Keys);
        AudioConfCategory ui = container.GetCategory("Test", "category_ui");
        Assert.Equal(0.5f, ui.lstItems[0].volume);
        Assert.Null(container.GetCategory("Test", "category_scene").lstItems);

        ui.lstItems[0].bLoop = true;
        Engine.ResourcesRoot = data;
        Directory.CreateDirectory(Path.Combine(data, "Config/ConfigData/Audio"));
        AudioConfContainerParser.Save(container);
        GameConfigSource.AudioTables["Test_audioConf"] = File.ReadAllText(Path.Combine(data, "Config/ConfigData/Audio/Test_audioConf.json"));
        AudioConfCategory again = AudioConfParser.Parser("Test")[0];
        Assert.Equal(("ui_click", "Audio/UI/ui_click", true, 0.5f), (again.lstItems[0].name, again.lstItems[0].resPath, again.lstItems[0].bLoop, again.lstItems[0].volume));
    }

    [Fact] // The full-screen video plays to its end and calls back once; a tap ends it at once
    public void VideoPlaysToItsEndOrATap()
    {
        int calls = 0;
        NewVedioPlayer.Show("intro.ogg", string.Empty, () => calls++);
        Assert.True(NewVedioPlayer.IsPlaying);
        Assert.True(RunUntil(() => !NewVedioPlayer.IsPlaying));
        Engine.RunFrames(5);
        Assert.Equal(1, calls);
        Assert.Null(Find<NewVedioPlayer>());

        NewVedioPlayer.Show("intro.ogg", string.Empty, () => calls++);
        Engine.RunFrames(3);
        Do("click MoviePlane(Clone)", 2);
        Assert.False(NewVedioPlayer.IsPlaying);
        Assert.Equal(2, calls);
    }
}
