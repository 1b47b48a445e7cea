using System;
using System.Linq;
using Guide;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// GUIDE jobs: the tutorial engine as the game joins it after login (GuideDataLoad.Load, then the scenes and the UI
// root's clicks), against the stand-in server, with the shipped newbie_guide table.
[Collection("Engine")]
public class GuideTests : GameHarness
{
    private Server.PlayerState player;

    public GuideTests()
    {
        if (GameConfigSource.GeneralTables == null)
            GameConfigSource.LoadConfigs();
        GameConfig.LoadConfigs();
        UnityEngine.Object.DontDestroyOnLoad(Host.Scenes.UIRoot("UI Root"));
    }

    // As the start runs it: the scene list, the connection and login; then the player's progress is set on the server
    // and the guide data loads as Game.Enter loads it.
    private void Login(int mainStep, int subStep, params int[] overTriggers)
    {
        RunToEnd(SceneManager.Instance.StartProcess());
        server = Host.Program.StartServer(Root, game, 0);
        UnityEngine.Object.DontDestroyOnLoad(new GameObject("Network").AddComponent<Network>().gameObject);
        Network.Connect(Host.Scenes.ServerHost, server.Port, e => throw e, () => Singleton<Game>.Instance.isConnected = true);
        Assert.True(RunUntil(() => Singleton<Game>.Instance.isConnected));
        bool logged = false;
        Network.Client.login(game.ProtocolVersion, "guide-tester", "", (mi, o) => logged = RpcResult.getResult<long>(mi, o) > 0);
        Assert.True(RunUntil(() => logged));
        player = game.Players.Single();
        player.GuideMainStep = mainStep;
        player.GuideSubStep = subStep;
        foreach (int t in overTriggers)
            player.GuideTriggerTasks[t] = trigger_task_status.Over;
        GuideDataLoad.Load();
        Assert.True(RunUntil(() => GuideDataLoad.IsReady));
    }

    // The scene as SceneManager loads it, with the guide's event object that Game.Setup adds on each load.
    private static void Enter(string scene)
    {
        SceneManager.Instance.OnLoadedEvent += () => new GameObject("NewbieGuideEvent").AddComponent<GuideEvent>();
        Scene loading = Scene.Run(scene, true);
        Assert.True(RunUntil(() => loading.state == Scene.LoadState.End));
    }

    private static void RunToEnd(System.Collections.IEnumerator e)
    {
        while (e.MoveNext()) { }
    }

    // A UI object that takes taps, under the UI root.
    private static GameObject UiObject(string name)
    {
        var go = new GameObject(name) { layer = LayerMask.NameToLayer("UI") };
        go.transform.SetParent(NGUITools.GetUIRoot().transform, false);
        go.AddComponent<BoxCollider>();
        return go;
    }

    // A tap as the device commands give it (run on the next frame).
    private static void Click(string path)
    {
        Engine.Command("click " + path);
        Engine.Frame();
    }

    private static GuideManager Manager => Singleton<GuideManager>.Instance;

    private static string Line() => UnityEngine.Object.FindObjectOfType<CutsceneDialog>()?.dialog_text.text;

    [Fact] // After the opening story the first city step's dialog advances on
           // taps, then the step is finished and uploaded and the chain moves on
    public void FirstCityStepShowsItsDialogAndUploadsProgress()
    {
        Login(200300, 200301);
        Assert.Equal(200400u, Manager.Cur.ID);
        Enter(MajorCitySceneHandler.sceneName);
        Assert.True(RunUntil(() => Line() != null));
        Assert.Equal(I2.Loc.ScriptLocalization.Get("newbie_guide_04_001"), Line());
        Assert.IsType<CutsceneGuide>(GuideEvent.GetGuideSceneHandler(200401));

        Engine.RunFrames(30);
        Click("CutsceneMask");
        Assert.Equal(I2.Loc.ScriptLocalization.Get("newbie_guide_04_002"), Line());
        Engine.RunFrames(30);
        Click("CutsceneMask");

        Assert.True(RunUntil(() => player.GuideSubStep == 200401));
        Assert.Equal(200400, player.GuideMainStep);
        Assert.Equal(200500u, Manager.Cur.ID);
    }

    [Fact] // Trigger tasks (< 9000) stand apart from the main chain, and one the server has as over is dropped
    public void TriggerTasksAreHighAndFinishedOnesAreDropped()
    {
        Login(200300, 200301, 10);
        Assert.False(Manager.Tasks.ContainsKey(10));
        Assert.Equal(GuidePriority.High, Manager.Tasks[11].Priority);
        Assert.Null(Manager.Tasks[11].TaskPre);
        Assert.Equal(new uint[] { 11, 20, 22, 85 }, Manager.GetHighTasks().Select(t => t.ID).OrderBy(i => i));
        Assert.Equal(200500u, Manager.Tasks[200400].TaskNxt.ID);
    }

    [Fact] // Progress saved inside a task restarts that task at its first step; at its last step the next task runs
    public void ProgressInsideATaskRestartsItAndAtItsEndMovesOn()
    {
        Login(200500, 200503);
        Assert.Equal(200500u, Manager.Cur.ID);
        Assert.Equal(200501u, Manager.GetCurGuide().ID);

        Assert.True(Manager.SetCurTask(200500, 200509));
        Assert.Equal(200600u, Manager.Cur.ID);
    }

    [Fact] // While a step waits for its own target, a tap elsewhere is swallowed and the step stays
    public void TapElsewhereIsSwallowedDuringAStep()
    {
        Login(200300, 200301);
        Enter(MajorCitySceneHandler.sceneName);
        GameObject other = UiObject("Other");
        int taps = 0;
        UIEventListener.Get(other).onClick = go => taps++;
        Assert.True(RunUntil(() => Line() != null));

        Engine.RunFrames(30);
        Click("Other");
        Assert.Equal(0, taps);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("newbie_guide_04_001"), Line());
        Assert.Equal(200401u, Manager.GetCurGuide().ID);
    }

    [Fact] // A step of another scene first gets a scene-switch step (9800), which points at the way there
           // and is not uploaded
    public void StepOfAnotherSceneInsertsTheSceneSwitchStep()
    {
        Login(200500, 200509);
        Assert.Equal(200600u, Manager.Cur.ID);
        Enter(MajorCitySceneHandler.sceneName);

        Assert.True(RunUntil(() => Manager.Cur.ID == GuideManager.GoSceneTaskID && Manager.GetCurGuide().IsRunning()));
        Assert.Equal("ToWorld", Manager.GetCurGuide().Name);
        Assert.Same(Manager.Tasks[200600], Manager.Cur.TaskNxt);
        Assert.IsType<Guide2DHandler>(GuideEvent.GetGuideSceneHandler(9801));
        Assert.True(RunUntil(() => GameObject.Find("GuideArrow(Clone)") != null));

        Click("ToWorld");
        Assert.True(RunUntil(() => Manager.Cur.ID == 200600));
        Assert.Equal(200500, player.GuideMainStep);
        Assert.Equal(200509, player.GuideSubStep);
    }

    [Fact] // The tutorial switch turned off keeps the steps from running after login; on again, they run
    public void TutorialSwitchTurnsTheStepsOffAndOn()
    {
        GuideSwitch sw = UiObject("Settings").AddComponent<GuideSwitch>();
        sw.btnGuide = UiObject("BtnGuide").AddComponent<UIButton>();
        sw.lblGuide = UiObject("LblGuide").AddComponent<UILabel>();
        Engine.Frame();

        Click("BtnGuide");
        Assert.Equal(-1, PlayerPrefs.GetInt("GuideOpen", 1));
        Login(200300, 200301);
        Assert.False(GuideManager.Running);
        Enter(MajorCitySceneHandler.sceneName);
        Engine.RunFrames(30);
        Assert.Null(Line());
        // Opened again, a switch shows the stored choice.
        GuideSwitch again = UiObject("Settings2").AddComponent<GuideSwitch>();
        again.btnGuide = UiObject("BtnGuide2").AddComponent<UIButton>();
        again.lblGuide = UiObject("LblGuide2").AddComponent<UILabel>();
        Engine.Frame();
        Assert.Equal("开启新手引导", again.lblGuide.text);

        Click("BtnGuide");
        Assert.Equal(1, PlayerPrefs.GetInt("GuideOpen", 1));
        GuideDataLoad.Load();
        Assert.True(RunUntil(() => Line() != null));
    }

    [Fact] // The naming step opens the name window, lets the tap on OK through and ends once the server took the name
    public void NamingStepEndsWhenTheNameIsTaken()
    {
        Login(201300, 201301);
        DataManager.Instance().GetPlayer();
        Assert.True(RunUntil(() => DataManager.Instance().Player != null));
        Enter(MajorCitySceneHandler.sceneName);
        Assert.True(RunUntil(() => Line() != null));
        Engine.RunFrames(30);
        Click("CutsceneMask");
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<NickNameWindow>() != null));
        Assert.Equal(201402u, Manager.GetCurGuide().ID);

        Engine.Command("input NickNameWindow/Content/Input Aldric");
        Click("NickNameWindow/Content/Ok");
        Assert.True(RunUntil(() => player.GuideSubStep == 201402));
        Assert.Equal("Aldric", player.Name);
        Assert.Equal(201403u, Manager.GetCurGuide().ID);
    }

    // The step's tap once it points at its object (a dialog's tap once its line shows).
    private static void Tap(uint step, string name = null)
    {
        Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == step && GameObject.Find(name ?? Manager.GetCurGuide().Name) != null), "step " + step);
        Engine.RunFrames(30);
        Click(name ?? Manager.GetCurGuide().Name);
    }

    // The scene-switch step's tap on the city's world button, and the world's loading.
    private static void ToWorld()
    {
        Tap(9801);
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName), 60), "the world was not reached");
    }

    [Fact] // The city's arrow leads to the world, where the home-under-attack and scouting steps end on
           // their own and the island's arrow opens the first tutorial battle; there each hex step points at its hex and
           // takes the tap, the captain's report holds the battle until read, and the steps of round 2 follow; each step
           // is uploaded; its win is settled, paid and shown
    public void WorldStepsLeadIntoTheTutorialBattleAndItsSteps()
    {
        player = DevicePlayer(200500, 200509);
        ToTheCity();
        ToWorld();
        Assert.True(RunUntil(() => player.GuideSubStep == 200601));
        // The home-under-attack step's eleven attackers stand before the home island, facing it.
        Vector3 home = WorldPlanetUtil.Instance().getIndexPosition(WorldPlanetUtil.Instance().mHomeID);
        PrewarFight[] attackers = UnityEngine.Object.FindObjectsOfType<PrewarFight>();
        Assert.Equal(11, attackers.Length);
        Assert.All(attackers, a => Assert.True(Vector3.Distance(a.transform.position, home) < 1.5f
            && Vector3.Dot(a.transform.forward, home - a.transform.position) > 0));
        Tap(200701);
        Assert.True(RunUntil(() => player.GuideSubStep == 200702));
        Tap(200703);
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName), 60));
        Assert.Equal(2001, PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id);
        Assert.True(RunUntil(() => HubDataUtil.Get_DictArmyUnits(false).Count == 3));   // the level's own troops land

        Tap(200758);
        Tap(200704);
        Assert.True(RunUntil(() => GameObject.Find("GuideHex") != null));
        Vector3 arrow = GameObject.Find("GuideHex").transform.position;
        Assert.Equal(WorldUtil.GetHexNode(40).GetWorldPos(), new Vector2(arrow.x, arrow.z));
        Tap(200706);
        Tap(200708);
        Tap(200709, "CutsceneMask");
        Assert.True(BattleController.Instance().isPaused);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("newbie_guide_07_005"), Line());
        Tap(200709, "CutsceneMask");
        Assert.False(BattleController.Instance().isPaused);
        Tap(200710);
        Tap(200711);

        // The next round's dialog waits for round 2 (ending the half while troops could still act is confirmed); the
        // last hex step locks the battle's buttons while it points.
        Engine.Command("click BottomRightMenu/NextRound");
        Assert.True(RunUntil(() => GameObject.Find("ConfirmDialog(Clone)") != null));   // the landed troops could still act
        Click("ConfirmDialog(Clone)/Content/Ok");
        Tap(200712);
        Assert.Equal(2, BattleController.Instance().RoundIndex);
        Tap(200714);
        Assert.True(RunUntil(() => Manager.GetCurGuide().ID == 200715 && GameObject.Find("GuideHex") != null));
        UICamera ui = NGUITools.GetUIRoot().GetComponentInChildren<UICamera>();
        Assert.Equal(LayerMask.GetMask("GUI"), (int)ui.eventReceiverMask);
        Tap(200715);
        Assert.Equal(LayerMask.GetMask("UI"), (int)ui.eventReceiverMask);
        Assert.True(RunUntil(() => player.GuideSubStep == 200715));
        Assert.Equal(200700, player.GuideMainStep);

        // Its last enemy falls (its behaviour tells the battle it is won): the server settles the guide's own battle
        // (battle 0) and pays the level's award and the attack's cost, the result screen shows, and its tap leads on to
        // the tutorial's next step in the world
        int gold = player.Gold;
        ArmyUnit foe = HubDataCenter.Instance().DefCamp.Get_DictArmyUnits().Values.First();
        ((FightUnitBehavior)foe.behavior).DoNotifyControllerBattleFinished(1);
        Assert.True(RunUntil(() => BattleResultShow.bServerFinishback && UnityEngine.Object.FindObjectOfType<BattleResultShow>() != null));
        Assert.Equal(gold + 100 + game.AttackCost(player), player.Gold);
        Click("BattleResult001/Mask");
        Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == 200801 && Loaded(WorldSceneHandler.sceneName), 60));
    }

    [Fact] // The fog's story step plays its video in the city; the video's end finishes and uploads the step
    public void StoryVideoStepEndsWithTheVideo()
    {
        player = DevicePlayer(201200, 201201);
        ToTheCity();
        Assert.True(RunUntil(() => GameObject.Find("MoviePlane") != null));
        Assert.Equal("epitasis13.ogg", GameObject.Find("MoviePlane").GetComponent<MMT.MobileMovieTexture>().Path);
        Assert.True(Epitasis13GuideHandler.isPlaying);
        Assert.True(RunUntil(() => player.GuideSubStep == 201301));
        Assert.False(Epitasis13GuideHandler.isPlaying);
        Assert.True(RunUntil(() => Manager.Cur.ID == 201400));
    }

    [Fact] // The next world step brings the tutorial's enemy island out, points at it, and the guided tap
           // opens the island's popup (the tap was once sent as a message nothing receives); then its attack's landing
           // step; the battle lost, the task begins again: the island comes out again and the hex step waits for the battle
    public void IslandStepComesOutAndItsTapOpensTheIsland()
    {
        player = DevicePlayer(200700, 200799);
        ToTheCity();
        ToWorld();
        for (int run = 0; run < 2; run++)
        {
            Tap(200801);
            Assert.True(RunUntil(() => player.GuideSubStep == 200802));
            Tap(200803);
            Tap(200804);
            Assert.True(RunUntil(() => player.GuideSubStep == 200804));
            Assert.NotNull(WorldPlanetUtil.OperDlg);

            // The attack's landing step points at a landing hex and ends on its tap (one per troop).
            Tap(200806, "CutsceneMask");
            Engine.Command("click " + WorldPlanetUtil.OperDlg.name + "/Attack");
            for (int i = 0; i < 3; i++)   // DEPLOY: each tap lands one of the level's three troops on its hex
                Tap(200807);
            Assert.True(RunUntil(() => player.GuideSubStep == 200807));
            Assert.Equal(3, HubDataUtil.Get_DictArmyUnits(false).Count);
            Engine.RunFrames(30);
            Assert.Null(GameObject.Find("GuideHex"));   // the hex step waits for the battle
            Engine.Command("click InvesBotRightMenu/BtnAttack");
            Assert.True(RunUntil(() => IBtInitializer.IsNormal() && BattleController.Instance().isActive
                && !BCameraTransController.IsLoading(), 60));
            Tap(200809);
            if (run == 1)
                break;
            Tap(200811);
            Tap(200815);
            ArmyUnit own = HubDataCenter.Instance().AtkCamp.Get_DictArmyUnits().Values.First();
            ((FightUnitBehavior)own.behavior).DoNotifyControllerBattleFinished(0);
            Assert.True(RunUntil(() => BattleResultShow.bServerFinishback && UnityEngine.Object.FindObjectOfType<BattleResultShow>() != null));
            Click("BattleResult001/Mask");
            Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == 200801 && Loaded(WorldSceneHandler.sceneName), 60));
        }
    }

    [Fact] // The home-under-attack step turns to the home island and opens the tutorial's defence battle (2005)
    public void HomeAttackStepOpensTheDefenceBattle()
    {
        player = DevicePlayer(201600, 201604);
        ToTheCity();
        ToWorld();
        Tap(201701);
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName), 60));
        Assert.Equal(2005, PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id);
        Assert.Equal(201702, player.GuideSubStep);
        Assert.True(RunUntil(() => HubDataUtil.Get_DictArmyUnits(false).Count == 3));   // the level's own defenders
    }

    [Fact] // The barrack step narrows the city's taps to the barrack: a tap elsewhere is taken and the step
           // stays; the tap on the barrack selects it, ends the step and uploads it; then the menu and recruit steps. The
           // city entered from the story (its UI hidden) holds its top bar hidden, and the recruit's reply updates it
    public void BarrackStepEndsOnTheTapOnTheBarrack()
    {
        player = DevicePlayer(200400, 200401);
        MajorCitySceneHandler.guide_data = new Guide.GuideData { hide_loading = true, hide_ui = true };
        ToTheCity();
        Tap(200501, "CutsceneMask");
        Assert.True(RunUntil(() => Manager.GetCurGuide().ID == 200502 && GameObject.Find("guide_tip") != null));
        Engine.RunFrames(30);
        Engine.Command("touch 60 60");
        Engine.RunFrames(3);
        Assert.Equal(200502u, Manager.GetCurGuide().ID);

        Vector3 barrack = Camera.main.WorldToScreenPoint(Construction.ConstructionManager.Instance.GetPlayerModel(11).transform.position);
        Engine.Command("touch " + barrack.x + " " + barrack.y);
        Assert.True(RunUntil(() => player.GuideSubStep == 200502));
        Assert.Equal(11, Construction.NewMajorCity.Instance.SelectedModel.InstanceId);

        // The next steps point at the barrack's menu button, then at a troop of its window, whose tap recruits.
        Tap(200503);
        Assert.True(RunUntil(() => Manager.GetCurGuide().ID == 200504 && GameObject.Find("Contain") != null));
        Engine.RunFrames(30);
        int gold = DataManager.Instance().Player.Gold;
        Click("BarrackWindow(Clone)/Content/Container/army_1/Contain");
        Assert.True(RunUntil(() => RecruitSystem.BarrackManager.Instance.Get(11).status == camp_status.RECRUITING));
        Assert.Equal(200503, player.GuideSubStep);
        Assert.True(RunUntil(() => DataManager.Instance().Player.Gold < gold));
        Engine.RunFrames(2);
        Assert.Equal(DataManager.Instance().Player.Gold.ToString(), PlayerRes.Instance.mLableGold.text);
        Assert.False(PlayerRes.Instance.gameObject.activeSelf);
    }

    // The guided island's tap and the popup's Attack, then the landing step's taps (one per troop) and Start.
    private void AttackByTheGuide(uint island, uint landing)
    {
        Tap(island);
        Assert.True(RunUntil(() => WorldPlanetUtil.OperDlg != null));
        Engine.RunFrames(2);
        Engine.Command("click " + WorldPlanetUtil.OperDlg.name + "/Attack");
        for (int i = 0; i < 3; i++)
            Tap(landing);
        Assert.True(RunUntil(() => player.GuideSubStep == landing));
        Engine.Command("click InvesBotRightMenu/BtnAttack");
        Assert.True(RunUntil(() => IBtInitializer.IsNormal() && BattleController.Instance().isActive, 60));
    }

    [Fact] // The next world step points at the tutorial's island on an empty island; its
           // attack opens level 2003 with the level's script loaded; its hex steps point at the catapult, which they pick and
           // ready, and the script's hint asks for the stone drag (a tap is not one)
    public void Level2003OpensFromTheGuideWithItsScript()
    {
        player = DevicePlayer(200900, 200901);
        ToTheCity();
        ToWorld();
        Assert.True(RunUntil(() => GameObject.Find("EmptyIsland") != null));
        AttackByTheGuide(201001, 201003);
        Assert.Equal(2003, PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id);
        Assert.NotNull(GameObject.Find("TriggerGuideCheck2003Handler"));

        Assert.True(RunUntil(() => Manager.GetCurGuide().ID == 201005 && GameObject.Find("GuideHex") != null));
        Vector3 arrow = GameObject.Find("GuideHex").transform.position;
        Assert.Equal(WorldUtil.GetHexNode(135).GetWorldPos(), new Vector2(arrow.x, arrow.z));
        ArmyUnit cart = HubDataCenter.Instance().AtkCamp.Get_DictArmyUnits().Values.Single(u => u.GetAttribute<FightAttribute>().armyType == CArmyType.Toushiche);
        Assert.Equal(135, cart.GetAttribute<ComAttribute>().curPosIdx);

        // The steps are tapped through to the stone-drag hint; the stone dragged onto the sword men throws, the
        // catapult's lines show and the hint goes; the script's swap line waits for the end of the player's turn, holds
        // the enemy's half while it shows, and the battle goes on to round 2 once it is read
        Assert.True(RunUntil(() => !BCameraTransController.IsLoading()));
        Tap(201005);
        Tap(201006);
        Tap(201007);
        Assert.True(RunUntil(() => Manager.GetCurGuide().ID == 201099 && GameObject.Find("GuideDragFollow3D(Clone)") != null));
        Assert.True(RunUntil(() => ((CatapultBehavior)cart.behavior).isErectforAttack() && !Catapult.IsViewAdustingNow()));
        Vector3 p0 = Camera.main.WorldToScreenPoint(cart.behavior.transform.position);
        Vector3 p1 = Camera.main.WorldToScreenPoint(HubDataCenter.Instance().DefCamp.Get_DictArmyUnits().Values
            .Single(u => u.GetAttribute<FightAttribute>().armyType == CArmyType.Roubo).behavior.transform.position);
        Engine.Command("touch " + (int)p0.x + " " + (int)p0.y);
        Engine.RunFrames(3);
        Assert.True(((CatapultBehavior)cart.behavior).isErectforAttack());
        Engine.Command("down " + (int)p0.x + " " + (int)p0.y);
        Engine.Command("move " + (int)p1.x + " " + (int)p1.y);
        Engine.Command("up");
        Assert.True(RunUntil(() => Line() == I2.Loc.ScriptLocalization.Get("newbie_guide_10_001")));
        Assert.Null(GameObject.Find("GuideDragFollow3D(Clone)"));
        Tap(201099, "CutsceneMask");
        Assert.Equal(I2.Loc.ScriptLocalization.Get("newbie_guide_10_002"), Line());
        Tap(201099, "CutsceneMask");
        Assert.Null(Line());
        Engine.Command("click BottomRightMenu/NextRound");
        Engine.RunFrames(5);
        Click("ConfirmDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => Line() == I2.Loc.ScriptLocalization.Get("newbie_guide_10_003")));
        RunUntil(() => false, 1);
        Assert.True(BattleController.Instance().isPaused && BattleController.Instance().isEnemyOperation);
        Click("CutsceneMask");
        Assert.True(RunUntil(() => BattleController.Instance().RoundIndex == 2 && BattleController.Instance().isMyOperation, 30));
    }

    [Fact] // After level 2003 the island comes out again and the guide's attack opens level 2004, whose
           // trap script loads
    public void Level2004OpensFromTheGuideAndItsTrapScriptLoads()
    {
        player = DevicePlayer(201000, 201099);
        ToTheCity();
        ToWorld();
        Tap(201102, "CutsceneMask");
        AttackByTheGuide(201103, 201105);
        Assert.Equal(2004, PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id);
        Assert.NotNull(GameObject.Find("TrapChecerHandler"));

        // The scout walks until it sees the map's hidden keg: the keg step's line holds the battle until read,
        // and the turn goes on; stepping onto the keg shows the trap bubble over the scout
        Assert.True(RunUntil(() => BattleController.Instance().RoundIndex == 1 && !BattleController.Instance().commandScheduler.IsBusyNow()));
        ArmyUnit scout = HubDataCenter.Instance().AtkCamp.Get_DictArmyUnits().Values.Single(u => u.GetAttribute<FightAttribute>().armyType == CArmyType.Zhenchabing);
        Func<int, int, Vector3> hex = (x, y) => PlaneHexMap.World.GetInstance().hexes[new HoneyComb.Vector3i(x, y, -x - y)].terrainObject.position;
        Action<Vector3> touch = BattleHarness.Touch;
        touch(scout.behavior.transform.position);
        touch(hex(0, -1));
        Assert.True(RunUntil(() => Line() == I2.Loc.ScriptLocalization.Get("newbie_guide_11_002")));
        Assert.True(BattleController.Instance().isPaused);
        Tap(201107, "CutsceneMask");
        Assert.True(RunUntil(() => player.GuideSubStep == 201107 && !BattleController.Instance().isPaused
            && !BattleController.Instance().commandScheduler.IsBusyNow()));
        Assert.Equal(1, BattleController.Instance().RoundIndex);

        touch(scout.behavior.transform.position);
        touch(hex(0, 2));
        string bubble = null;
        Assert.True(RunUntil(() => (bubble = UnityEngine.Object.FindObjectOfType<BubbleTipShow>()?.labelText.text) != null));
        Assert.Equal(I2.Loc.ScriptLocalization.Get("newbie_guide_11_003"), bubble);
    }

    [Fact] // Level 2004 played head-on (each troop at its nearest enemy, each round): the scout's walk
           // toward its enemy sees the map's hidden keg in the first round, the keg step's line holds the battle until read,
           // the battle goes on to its end, and the tutorial to the next task
    public void Level2004PlayedHeadOnFindsTheKegAndGoesOn()
    {
        player = DevicePlayer(201000, 201099);
        ToTheCity();
        ToWorld();
        Tap(201102, "CutsceneMask");
        AttackByTheGuide(201103, 201105);
        BattleController battle = BattleController.Instance();
        Func<ArmyUnit, HoneyComb.Vector3i> hex = u => WorldUtil.GetHexNode(u.GetAttribute<ComAttribute>().curPosIdx).position;
        int lineRound = 0;
        while (battle.isActive && battle.RoundIndex < 20)
        {
            Assert.True(RunUntil(() => !battle.isActive || battle.isMyOperation && !battle.isPaused && !BCameraTransController.IsLoading()
                && !InterludeAnimation.IsActiveNow() && BattleHarness.Idle(), 60));
            foreach (ArmyUnit mine in HubDataUtil.Get_DictArmyUnits(false).Values.Where(u => !u.IsDestroied()).ToList())
            {
                ArmyUnit foe = HubDataUtil.Get_DictArmyUnits(true).Values.Where(u => !u.IsDestroied())
                    .OrderBy(u => HoneyComb.HexDistances.Distance(hex(mine), hex(u))).FirstOrDefault();
                if (!battle.isActive || foe == null || mine.IsDestroied())
                    break;
                BattleHarness.Touch(mine.behavior.transform.position);
                BattleHarness.Touch(foe.behavior.transform.position);
                Assert.True(RunUntil(() => !battle.isActive || Line() != null || !battle.isPaused && BattleHarness.Idle(), 30));
                if (Line() == null)
                    continue;
                Assert.Equal(I2.Loc.ScriptLocalization.Get("newbie_guide_11_002"), Line());
                Assert.True(battle.isPaused);
                lineRound = battle.RoundIndex;
                Tap(201107, "CutsceneMask");
                Assert.True(RunUntil(() => player.GuideSubStep == 201107 && !battle.isPaused && BattleHarness.Idle()));
            }
            Engine.Command("click BottomRightMenu/NextRound");
            Engine.RunFrames(5);
            if (GameObject.Find("ConfirmDialog(Clone)") != null)
                Click("ConfirmDialog(Clone)/Content/Ok");
            Assert.True(RunUntil(() => !battle.isActive || battle.isEnemyOperation, 30));
        }
        Assert.Equal(1, lineRound);
        Assert.True(RunUntil(() => BattleResultShow.bServerFinishback && UnityEngine.Object.FindObjectOfType<BattleResultShow>() != null,
            60));
        Click("BattleResult001/Mask");
        Assert.True(RunUntil(() => player.GuideSubStep == 201199 && Manager.Cur.ID == 201200, 60));
    }

    [Fact] // Two full archer camps end the recruit speed-up step once (one upload), not once per camp
    public void RecruitSpeedupStepEndsOnceForTwoFullCamps()
    {
        Login(200400, 200401);
        Enter(MajorCitySceneHandler.sceneName);
        Assert.True(RunUntil(() => GuideArrowFollow2D.Instance != null));
        for (int i = 0; i < 2; i++)
            RecruitSystem.BarrackManager.Instance.Get().Add(new RecruitSystem.Barrack { cur_army_type = army_type.GONGJIANSHOU, status = camp_status.FULL });
        var log = new System.IO.StringWriter();
        System.IO.TextWriter console = Console.Out;
        Console.SetOut(log);
        Func<int> uploads = () => log.ToString().Split("newbie_step setp-200504").Length - 1;
        try
        {
            new RecruitSpeedupGuide(200504).OnUpdate();
            Assert.True(RunUntil(() => uploads() > 0));
            RunUntil(() => false, 0.5);
        }
        finally
        {
            Console.SetOut(console);
            RecruitSystem.BarrackManager.Instance.Clear();
        }
        Assert.Equal(1, uploads());
    }
}
