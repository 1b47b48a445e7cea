using System;
using System.IO;
using System.Linq;
using System.Threading;
using Construction;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// CITY, REC and SCI jobs: the game starts as the host starts it, with its tutorial switched off, and enters the home
// city against the stand-in server in this process; each job is then driven as a player drives it.
[Collection("Engine")]
public partial class CityTests : GameHarness
{
    public CityTests()
    {
        // A player past the tutorial's opening, with the tutorial off, goes straight into the city.
        Guide.GuideManager.Close();
        DevicePlayer((int)GuideStep.GUIDE_STEP_EPITAXIS_BASE, 0);
        ToTheCity();
    }

    private PlayerState Me => game.Players.Single();

    // A window opened in this frame starts in the next one, so a player's click comes a frame later.
    private static void Click(string path)
    {
        Frames(1);
        Engine.Command("click " + path);
        Frames(2);
    }

    // A tap on the screen where the model of a map object stands.
    private static void Tap(int instance_id)
    {
        Vector3 pos = Camera.main.WorldToScreenPoint(ConstructionManager.Instance.GetPlayerModel(instance_id).transform.position);
        Engine.Command("touch " + pos.x + " " + pos.y);
        Frames(3);
    }

    private static string Text(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

    // The clock of both sides moves on by seconds.
    private void Later(int seconds)
    {
        game.ClockOffset += TimeSpan.FromSeconds(seconds);
        Me.LastHeartbeat += TimeSpan.FromSeconds(seconds);
        TimeUtil.mCSTimeDiff -= TimeSpan.FromSeconds(seconds);
    }

    private static void Frames(int n)
    {
        for (int i = 0; i < n; i++)
        {
            Engine.Frame();
            Thread.Sleep(2);
        }
    }
    private static Player Player => DataManager.Instance().Player;

    [Fact] // The city's data, models, blocks and base terrain
    public void CityLoadsItsBuildingsAndBlocks()
    {
        Assert.Equal(5, BuildingManager.Instance.Get().Count);
        Assert.Equal(1, BuildingManager.Instance.GetCastle().level);
        foreach (BuildingData b in BuildingManager.Instance.Get())
            Assert.NotNull(b.behavior);
        Assert.Equal(4, BlockManager.Instance.Get().Count);
        Assert.NotNull(ConstructionManager.Instance.GetPlayerModel(BlockManager.Instance.Get()[0].instance_id).transform.Find("cut_tree_panel"));
        Mesh wrap = GameObject.Find("Terrain Wrap").GetComponent<MeshFilter>().sharedMesh; // the rim's skirt: both halves of a face turn one way
        Vector3[] v = wrap.vertices;
        int[] t = wrap.triangles;
        Assert.NotEmpty(t);
        for (int i = 0; i < t.Length; i += 6)
            Assert.True(Vector3.Dot(Vector3.Cross(v[t[i + 1]] - v[t[i]], v[t[i + 2]] - v[t[i]]), Vector3.Cross(v[t[i + 4]] - v[t[i + 3]], v[t[i + 5]] - v[t[i + 3]])) > 0);
    }

    [Fact] // A lumber yard from the build list; it finishes on the city's tick
    public void ConstructFromTheBuildListThenFinishOnTheTick()
    {
        Click("OpenBuildingList");
        Click("BuildingList/Panel/Support");
        Click("building_5");
        Assert.True(NewMajorCity.Instance.ConstructingMode);
        Click("ConstructPanel/Ok");
        Assert.True(RunUntil(() => Me.Wood == 900));
        BuildingData yard = BuildingManager.Instance.Get(6);
        Assert.True(yard.Constructing());
        Assert.Equal(900, Player.Wood);
        Assert.Equal(450, Player.Stone);

        Later(31);
        Assert.True(RunUntil(() => !yard.Constructing() && Me.Experience == 10));
        Assert.Equal(10, Player.Experience);
        Assert.Equal(501, yard.building_id);
    }

    [Fact] // The castle's menu opens its upgrade window; the upgrade starts and shows its bar
    public void UpgradeTheCastleFromItsMenu()
    {
        Tap(1);
        Assert.Equal(1, NewMajorCity.Instance.SelectedModel.InstanceId);
        Assert.Equal(BuildingConfig.GetBuildingName(1), Text("CityUI/TitlePanel/Name"));
        Assert.Equal("upgrade_arrow", GameObject.Find("MenuPanel(Clone)/Btn3").GetComponent<UIButton>().normalSprite);
        Click("MenuPanel(Clone)/Btn3");
        Click("BuildingUpgradeWindow(Clone)/Content/Up/Levelup");
        Assert.True(RunUntil(() => Me.Wood == 800 && Me.Stone == 400));
        Assert.Equal(800, Player.Wood);
        Assert.True(BuildingManager.Instance.GetCastle().Upgrading());
        Assert.True(BuildingManager.Instance.GetCastle().behavior.progressPanel.gameObject.activeSelf);
        Assert.Equal("cancel", GameObject.Find("MenuPanel(Clone)/Btn1").GetComponent<UIButton>().normalSprite);
    }

    [Fact] // The running upgrade is finished for diamonds from the menu
    public void SpeedUpTheUpgradeForDiamonds()
    {
        BuildingUpgrade.RequestUpgrade(1);
        Tap(1);
        Click("MenuPanel(Clone)/Btn3");
        Click("SpendDiamondsDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => Me.Level == 1 && Me.Experience == 20));
        Assert.Equal(2, BuildingManager.Instance.GetCastle().level);
        Assert.Equal(99, Me.Diamond);
        Assert.Equal(Me.Diamond, Player.Diamond);
        Assert.Equal(20, Player.Experience);
    }

    [Fact] // A construction is cancelled after the confirm; half its wood and stone come back
    public void CancelAConstruction()
    {
        BuildingConstruct.RequestConstruct(5, new HoneyComb.Vector2i(-1, -1));
        Assert.True(RunUntil(() => Me.Wood == 900));
        Tap(6);
        Click("MenuPanel(Clone)/Btn1");
        Click("ConfirmDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => Me.Wood == 950 && Me.Stone == 475));
        Assert.False(BuildingManager.Instance.Contain(6));
        Assert.Null(ConstructionManager.Instance.GetPlayerModel(6));
        Assert.Equal(950, Player.Wood);
    }

    [Fact] // The next level at once from the upgrade window, for diamonds only
    public void InstantUpgradeFromTheUpgradeWindow()
    {
        BuildingUpgradeWindow.GetWindow().ShowUpgradeWindow(1);
        Frames(2);
        Click("BuildingUpgradeWindow(Clone)/Content/Up/AtOnce");
        Click("SpendDiamondsDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => Me.Diamond < 100));
        Assert.Equal(102, BuildingManager.Instance.GetCastle().building_id);
        Assert.Equal(100 - ResourceConvert.TimeToDiamondsInBuilding(2, 2), Me.Diamond);
        Assert.Equal(Me.Diamond, Player.Diamond);
        Assert.Equal(Me.Experience, Player.Experience);
    }

    [Fact] // The detail window of a selected building
    public void DetailWindowOfTheCastle()
    {
        Tap(1);
        Click("MenuPanel(Clone)/Btn1");
        Assert.Equal(string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/BuildingTitle"), BuildingConfig.GetBuildingName(1), 1),
            Text("BuildingDetailWindow(Clone)/Content/Name"));
    }

    [Fact] // A tree is selected, cut down for gold (the top bar shows what is left) and its wood flies in
    public void ReapATree()
    {
        int tree = zentafenConstants.resource_block_instanceid_base + 1;
        Tap(tree);
        Click("TERRAIN" + tree + "/cut_tree_panel/Cut");
        Click("BuyResDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => Me.Gold == 900 && Me.Wood == 1200));
        Assert.False(BlockManager.Instance.Contain(tree));
        Assert.Null(ConstructionManager.Instance.GetPlayerModel(tree));
        Assert.Equal(900, Player.Gold);
        Assert.Equal("900", PlayerRes.Instance.mLableGold.text);
        Assert.Equal(1200, Player.Wood);
        Assert.False(MajorCityMap.Instance().Contain(tree));
    }

    [Fact] // The selected barrack is dragged to a free cell and the move is saved
    public void MoveABuilding()
    {
        Tap(11);
        Vector3 from = Camera.main.WorldToScreenPoint(ConstructionManager.Instance.GetPlayerModel(11).transform.position);
        Vector3 to = Camera.main.WorldToScreenPoint(HoneyComb.HexCoordinates.HexToWorld(new HoneyComb.Vector3i(0, 3, -3)).XZToWorld());
        Engine.Command("down " + from.x + " " + from.y);
        for (int i = 1; i <= 10; i++)
        {
            Vector3 p = Vector3.Lerp(from, to, i / 10f);
            Engine.Command("move " + p.x + " " + p.y);
        }
        Engine.Command("up");
        Assert.True(RunUntil(() => game.City().Objects[11].Grid_x == 0));
        Assert.Equal(3, game.City().Objects[11].Grid_y);
        Assert.Equal(new HoneyComb.Vector2i(0, 3), ConstructionManager.Instance.GetPlayerModel(11).GridXY);
    }

    [Fact] // Ten minutes of the gold house's gold are collected from its panel
    public void CollectTheGoldHouse()
    {
        Later(600);
        DataManager.Instance().GetProductionBuild(4);
        Assert.True(RunUntil(() => DataManager.Instance().GetProduceInfo(4).produce > 0));
        Frames(2);
        Click("MINFANG4/ProductRes(Clone)/ProductRes");
        Assert.True(RunUntil(() => Me.Gold > 1000 && Player.Gold == Me.Gold));
        Assert.InRange(Me.Gold, 1099, 1101);
        Assert.Equal(0, DataManager.Instance().GetProduceInfo(4).Temp_depot);
    }

    [Fact] // With gold already past the capacity, a collect keeps the gold house's whole output in its depot
    public void CollectPastTheCapacityKeepsTheOutput()
    {
        int gold = Me.Gold = Player.Gold = Player.GoldCapcity + 500;
        Later(600);
        DataManager.Instance().GetProductionBuild(4);
        Assert.True(RunUntil(() => DataManager.Instance().GetProduceInfo(4).produce > 0));
        ProduceInfo info = DataManager.Instance().GetProduceInfo(4);
        int produce = info.produce;
        Singleton<ProductSys>.Instance.ReceiveProduce(4);
        Assert.InRange(info.Temp_depot, produce, produce + 1);
        Frames(10);
        Assert.Equal(gold, Player.Gold);
        Assert.Equal(gold, Me.Gold);
    }

    [Fact] // The daily award boat docks; its panel goes with the city (none in the world, one on the return); its
    // gold is taken from the award window
    public void TakeTheDailyAward()
    {
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<DailyAwardInterface>() != null, 30));
        Click("CityUI/ToWorld");
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName), 30));
        Assert.Null(UnityEngine.Object.FindObjectOfType<DailyAwardInterface>());
        Click("WorldUI/ToMajorCity");
        Assert.True(RunUntil(() => Loaded(MajorCitySceneHandler.sceneName) && UnityEngine.Object.FindObjectOfType<DailyAwardInterface>() != null, 30));
        Frames(2);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<DailyAwardInterface>());
        Click(UnityEngine.Object.FindObjectOfType<DailyAwardInterface>().name + "/Btn");
        Click("DailyAwardWindow(Clone)/Content/Item1/Get");
        Assert.True(RunUntil(() => Me.Gold == 1100 && Player.Gold == 1100));
        Assert.Equal(1100, Player.Gold);
        Assert.False(DataManager.Instance().HasDailyReward());
        Assert.Empty(game.get_daily_reward().Reward_list);
    }

    [Fact] // Diamond prices of time and of lacking resources
    public void DiamondPrices()
    {
        Assert.Equal(45, ResourceConvert.TimeToDiamondsInRecruit(60, 120));
        Assert.Equal(15, ResourceConvert.TimeToDiamondsInBuilding(70, 140));
        Assert.Equal(0, ResourceConvert.ResourceToDiamondsInBuilding(resource_type.WOOD, 500));
        // 1000 wood lacking at level 1: 1010 + 1 wood per diamond.
        Assert.Equal(1, ResourceConvert.ResourceToDiamondsInBuilding(resource_type.WOOD, 2000));
        Assert.Equal(GameServer.ResourceToDiamondsInBuilding(Me, resource_type.STONE, 900), ResourceConvert.ResourceToDiamondsInBuilding(resource_type.STONE, 900));
    }

    [Fact] // A reply that does not match what the client paid shows the building error and reconnects
    public void MismatchingReplyShowsTheErrorAndReconnects()
    {
        Me.Wood = 50;
        BuildingConstruct.RequestConstruct(5, new HoneyComb.Vector2i(-1, -1));
        Assert.True(RunUntil(() => GameObject.Find("WarningDialog(Clone)/Content/Des") != null));
        Assert.Equal(I2.Loc.ScriptLocalization.Get("NormalError/BuildingSystemError") + building_exception_errcode.OTHERS,
            Text("WarningDialog(Clone)/Content/Des"));
        Click("WarningDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => !Singleton<Game>.Instance.isConnected || Application.loadedLevelName == "Loading"));
    }

    [Fact] // A speed-up the player cannot pay opens the recharge prompt and sends nothing
    public void ShortOfDiamondsOpensTheRechargePrompt()
    {
        BuildingUpgrade.RequestUpgrade(1);
        Assert.True(RunUntil(() => Me.Wood == 800));
        Player.Diamond = 0;
        BuildingSpeedup.Speedup(1);
        Click("SpendDiamondsDialog(Clone)/Content/Ok");
        Assert.Equal(I2.Loc.ScriptLocalization.Get("GoToRecharge"), Text("WarningDialog(Clone)/Content/Des"));
        Assert.True(BuildingManager.Instance.GetCastle().Upgrading());
        Assert.Equal(100, Me.Diamond);
    }

    [Fact] // Pushed mail and news are cached once, newest first
    public void PushedMailIsCachedOnce()
    {
        var mail = new email { Email_id = 7, Type = email_type.EMAIL_TYPE_NOTICE, Title = "t", Content = "c", Send_time = TimeUtil.GetDateTime(TimeUtil.Local2GMT().AddMinutes(-1)) };
        int mails = DataManager.Instance().emaillist.Count, unread = DataManager.Instance().GetMailsUnReadCount();
        server.Push(new recieve_new_email { Email_info = mail });
        server.Push(new recieve_new_email { Email_info = mail });
        Assert.True(RunUntil(() => DataManager.Instance().emaillist.Count == mails + 1));
        Frames(5);
        Assert.Equal(mails + 1, DataManager.Instance().emaillist.Count);
        Assert.Equal(unread + 1, DataManager.Instance().GetMailsUnReadCount());
    }

    [Fact] // A finished defence camp gets its troops, and the garrison window changes them
    public void DefenceCampKeepsTheTroopsPicked()
    {
        BuildingConstruct.RequestConstruct(29, new HoneyComb.Vector2i(3, -2));
        Assert.True(RunUntil(() => BuildingManager.Instance.Contain(13) && Me.Wood == 900));
        Later(31);
        Assert.True(RunUntil(() => GarrisonManager.Instance.Contain(13)));
        // It starts with the scouts of its level 1; the swordsmen come at level 2, after a level 2 castle.
        BuildingUpgrade.RequestUpgrade(1);
        Assert.True(RunUntil(() => Me.Wood == 700));
        Later(121);
        Assert.True(RunUntil(() => BuildingManager.Instance.GetCastle().level == 2 && game.City().Buildings[1].Id == 102));
        BuildingUpgrade.RequestUpgrade(13);
        Assert.True(RunUntil(() => Me.Wood == 500));
        Later(61);
        Assert.True(RunUntil(() => !BuildingManager.Instance.Get(13).IsOperating() && game.City().Buildings[13].Id == 2902));
        // The castle task's award list came up; it is put away first.
        var todo = UnityEngine.Object.FindObjectOfType<TodoSystem.TodoWindow>();
        Assert.True(RunUntil(() => todo.award_show));
        Click("AwardWindow/Mask");
        Assert.True(RunUntil(() => !todo.award_window.activeSelf));
        Tap(13);
        Click("MenuPanel(Clone)/Btn3");
        Click("GarrisonWindow(Clone)/Content/Container/army_1");
        Assert.True(RunUntil(() => game.City().Garrisons[13] == 101));
        Assert.Equal(101, GarrisonManager.Instance.Get(13).army_id);
    }

    [Fact] // The camps asked for again before the first answer are listed once
    public void DefenceCampsAskedForTwiceAreListedOnce()
    {
        game.City().Garrisons[13] = 501;
        GarrisonManager.Instance.Clear();
        GarrisonManager.Instance.Init();
        GarrisonManager.Instance.Init();
        Assert.True(RunUntil(() => GarrisonManager.Instance.Ready()));
        Frames(10);
        Assert.Single(GarrisonManager.Instance.Get());
    }

    [Fact] // The barrack's upgrade window opens from a touch on its menu's button and shows the archers its
           // next level unlocks, badged new
    public void BarrackUpgradeWindowListsTheTypeTheNextLevelUnlocks()
    {
        Tap(11);
        Vector3 button = Camera.main.WorldToScreenPoint(GameObject.Find("MenuPanel(Clone)/Btn2").transform.position);
        Engine.Command("touch " + button.x + " " + button.y);
        Frames(3);
        Assert.Equal(1, GameObject.Find("BuildingUpgradeWindow(Clone)/Content/Unlock/Table").transform.childCount);
        Assert.Equal("new", Text("BuildingUpgradeWindow(Clone)/Content/Unlock/Table/Item(Clone)/New"));
        Assert.Null(GameObject.Find("BuildingUpgradeWindow(Clone)/Content/Unlock/Table/Item(Clone)/Amount"));
        Click("BuildingUpgradeWindow(Clone)/Content/Unlock/Table/Item(Clone)");
        Assert.Equal(I2.Loc.ScriptLocalization.Get("ResearchDes/Gongjianshou"), UnityEngine.Object.FindObjectOfType<EditorTooltip>().tipText.text);
    }

    [Fact] // The name button opens the name window; the server takes the new name
    public void RenameThePlayer()
    {
        Click("CityUI/Nick");
        Engine.Command("input NickNameWindow(Clone)/Content/Input Ragnar");
        Click("NickNameWindow(Clone)/Content/Ok");
        Assert.True(RunUntil(() => Player.Name == "Ragnar"));
        Assert.Equal("Ragnar", Me.Name);
    }

    [Fact] // Troops recruited from the barrack's window, then finished for diamonds from its menu
    public void RecruitThenSpeedUp()
    {
        Tap(11);
        Click("MenuPanel(Clone)/Btn3");
        Click("BarrackWindow(Clone)/Content/Container/army_1/Contain");
        Assert.True(RunUntil(() => Me.Gold == 950 && Player.Gold == 950));
        RecruitSystem.Barrack barrack = RecruitSystem.BarrackManager.Instance.Get(11);
        Assert.True(barrack.Recruiting());
        Assert.Equal(950, Player.Gold);
        Assert.NotNull(((RecruitSystem.BarrackBuilding)barrack.behavior).army);

        Click("MenuPanel(Clone)/Btn3");
        Click("SpendDiamondsDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => game.City().Camps[11].Status == camp_status.FULL && Player.Diamond == Me.Diamond));
        Assert.True(barrack.Full());
        Assert.Equal(100 - ResourceConvert.TimeToDiamondsInRecruit(1, 1), Me.Diamond);
        Assert.Equal(Me.Diamond, Player.Diamond);
    }

    [Fact] // A recruit is cancelled for its gold back; another finishes on the barrack's tick
    public void CancelARecruitThenFinishOneOnTheTick()
    {
        RecruitSystem.RecruitManager.Instance.Recruit(11, army_type.WU);
        Assert.True(RunUntil(() => Me.Gold == 950));
        Tap(11);
        Assert.Equal("cancel", GameObject.Find("MenuPanel(Clone)/Btn1").GetComponent<UIButton>().normalSprite);
        Click("MenuPanel(Clone)/Btn1");
        Click("ConfirmDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => Me.Gold == 1000 && Player.Gold == 1000));
        Assert.True(RecruitSystem.BarrackManager.Instance.Get(11).New());

        RecruitSystem.RecruitManager.Instance.Recruit(11, army_type.WU);
        Assert.True(RunUntil(() => Me.Gold == 950));
        Later(31);
        Assert.True(RunUntil(() => RecruitSystem.BarrackManager.Instance.Get(11).Full() && game.City().Camps[11].Status == camp_status.FULL));
    }

    [Fact] // The one-key button finishes every recruiting camp for their diamonds together
    public void OneKeySpeedupFinishesTheRecruiting()
    {
        RecruitSystem.RecruitManager.Instance.Recruit(11, army_type.WU);
        Assert.True(RunUntil(() => Me.Gold == 950 && GameObject.Find("CityUI/Onekey/Speedup") != null));
        Click("CityUI/Onekey/Speedup");
        Click("SpendDiamondsDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => game.City().Camps[11].Status == camp_status.FULL && Player.Diamond == Me.Diamond));
        Assert.True(RecruitSystem.BarrackManager.Instance.Get(11).Full());
        Assert.Equal(99, Me.Diamond);
    }

    [Fact] // Research started from the war academy's screens, then finished for diamonds from its menu
    public void ResearchThenSpeedUp()
    {
        // The academy's "research ready" bubble opens its screens.
        Tap(2);
        Click("research_1");
        Assert.Equal("icon_gold_small", GameObject.Find("ScienceUp(Clone)/Up/Cost/Icon").GetComponent<UISprite>().spriteName);
        Click("ScienceUp(Clone)/Up");
        Assert.True(RunUntil(() => Me.Gold == 600));
        Assert.NotNull(ScienceSys.Instance().Researching(1));
        Assert.Equal(600, Player.Gold);

        Tap(2);
        Click("MenuPanel(Clone)/Btn2");
        Click("SpendDiamondsDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => game.City().Research[1].Level == 2));
        Assert.Equal(2, ScienceSys.Instance().Level(1));
        Assert.Null(ScienceSys.Instance().Researching(1));
        Assert.Equal(Me.Diamond, Player.Diamond);
        Assert.Equal(Me.Experience, Player.Experience);
    }

    [Fact] // A research bought outright, and one that finishes on the city's tick
    public void ResearchAtOnceAndOnTheTick()
    {
        ScienceSys.CreateDlg();
        Frames(2);
        Click("research_2");
        Click("ScienceUp(Clone)/Finish");
        Click("SpendDiamondsDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => game.City().Research[2].Level == 2));
        Assert.Equal(Me.Diamond, Player.Diamond);

        ScienceSys.CreateDlg();
        Frames(2);
        Click("research_1");
        Click("ScienceUp(Clone)/Up");
        Assert.True(RunUntil(() => ScienceSys.Instance().Researching(1) != null && Me.Gold == 600));
        Later(121);
        Assert.True(RunUntil(() => ScienceSys.Instance().Level(1) == 2 && game.City().Research[1].Level == 2));
    }

    [Fact] // A finished lumber yard completes a to-do task by notification; its award is taken from the list
    public void ToDoTaskCompletesAndPays()
    {
        BuildingConstruct.RequestConstruct(5, new HoneyComb.Vector2i(-1, -1));
        Assert.True(RunUntil(() => Me.Wood == 900));
        Later(31);
        Assert.True(RunUntil(() => TodoSystem.TodoManager.Instance.IsDone(1)));
        // The award list opens by itself on the notification.
        Assert.Equal("1", Text("CityUI/Todo/Joker/Count"));
        Click("CityUI/Todo/AwardWindow/Content/Table/AwardItem(Clone)");
        Assert.True(RunUntil(() => Me.Diamond == 110 && Player.Diamond == 110));
        Assert.Equal(TodoSystem.TodoState.INVALID, TodoSystem.TodoManager.Instance.Get(1).state);
    }

    [Fact] // The task list opens from its button; when a guide step closes it, the award list comes up 0.8 s later
    public void ClosedTaskListBringsUpTheAwards()
    {
        Click("CityUI/Todo/Tasks");
        Assert.True(GameObject.Find("CityUI/Todo/TaskWindow").activeSelf);
        var todo = UnityEngine.Object.FindObjectOfType<TodoSystem.TodoWindow>();
        todo.HideWindow(); // as the guide's steps close it
        Assert.True(RunUntil(() => todo.award_show));
        Assert.False(todo.task_window.activeSelf);
        Assert.NotEmpty(todo.award_table.GetChildList());

        // Asked for while the city's UI is hidden, the list comes up when it shows, and not again once closed.
        todo.HideAwardWindow();
        todo.gameObject.SetActive(false);
        todo.ShowAwardWindow();
        todo.gameObject.SetActive(true);
        Assert.True(todo.award_show);
        todo.HideAwardWindow();
        todo.gameObject.SetActive(false);
        todo.gameObject.SetActive(true);
        Assert.False(todo.award_show);
    }

    [Fact] // A castle level is an achievement star: banner, badge, then its award from the window
    public void AchievementStarIsClaimed()
    {
        BuildingAtOnce.UpgradeAtOnce(1);
        Assert.True(RunUntil(() => DataManager.Instance().mAchievement.newsAchievementCount == 1));
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<AchievementNotifyBehavior>());
        Assert.Equal("1", Text("CityUI/Achievement/Button/Count"));
        int diamonds = Me.Diamond;
        Click("CityUI/Achievement/Button");
        Frames(3);
        Click("AchievementPanel(Clone)/Content/List/Node/11/GetAward");
        Assert.True(RunUntil(() => Me.Diamond == diamonds + 5 && Player.Diamond == diamonds + 5));
        Assert.Equal(0, DataManager.Instance().mAchievement.newsAchievementCount);
    }

    [Fact] // The balloon lifts off and tours; its menu flies the camera with it, "city" restores the view; an upgrade lands it
    public void BalloonToursWithTheCameraAndLandsForItsUpgrade()
    {
        BuildingConstruct.RequestConstruct(31, new HoneyComb.Vector2i(-3, 0));
        Assert.True(RunUntil(() => BuildingManager.Instance.Contain(14) && Me.Wood == 900));
        Later(31);
        ReqiqiuSubBuilding balloon = null;
        Assert.True(RunUntil(() => (balloon = UnityEngine.Object.FindObjectOfType<ReqiqiuSubBuilding>()) != null
            && balloon.s == ReqiqiuSubBuilding.Status.Travelling));
        Assert.Equal(balloon.hover_height, balloon.transform.position.y, 3);

        Tap(14);
        Frames(15);
        Vector3 view = ViewController.Instance.target.position;
        Click("MenuPanel(Clone)/Btn3");
        Frames(30);
        Assert.Equal(balloon.transform.position, ViewController.Instance.target.position);
        Assert.False(GameObject.Find("GUI Camera").GetComponent<Camera>().enabled);
        Click("ReqiqiuMenu(Clone)/ToCity");
        Assert.Equal(view, ViewController.Instance.target.position);
        Assert.True(GameObject.Find("GUI Camera").GetComponent<Camera>().enabled);
        Assert.False(balloon.GetMenu().gameObject.activeSelf);

        BuildingUpgrade.RequestUpgrade(14);
        Assert.True(RunUntil(() => balloon.s == ReqiqiuSubBuilding.Status.Landing));
        Assert.True(Engine.RunUntil(() => balloon.s == ReqiqiuSubBuilding.Status.Stand, 30 * 120));
        Assert.True(Vector3.Distance(BuildingManager.Instance.Get(14).behavior.gameObject.transform.position + balloon.land_local_pos, balloon.transform.position) < 0.01f);
    }

    [Fact] // Two walls side by side are joined by one edge between their cells
    public void WallsSideBySideAreJoined()
    {
        BuildingConstruct.RequestConstruct(19, new HoneyComb.Vector2i(1, 0));
        Assert.True(RunUntil(() => BuildingManager.Instance.Contain(16) && Me.Wood == 980));
        Later(11);
        Assert.True(RunUntil(() => !BuildingManager.Instance.Get(16).Constructing()));
        Assert.Empty(WallEdgeManager.Instance.EdgeRoot.GetComponentsInChildren<WallEdge>());

        BuildingConstruct.RequestConstruct(19, new HoneyComb.Vector2i(0, 1));
        Assert.True(RunUntil(() => BuildingManager.Instance.Contain(17) && WallEdgeManager.Instance.EdgeRoot.GetComponentsInChildren<WallEdge>().Length > 0));
        Frames(3);
        WallEdge edge = WallEdgeManager.Instance.EdgeRoot.GetComponentsInChildren<WallEdge>().Single();
        Vector3 a = HoneyComb.HexCoordinates.HexToWorld(new HoneyComb.Vector3i(1, 0, -1)).XZToWorld();
        Vector3 b = HoneyComb.HexCoordinates.HexToWorld(new HoneyComb.Vector3i(0, 1, -1)).XZToWorld();
        Assert.Equal((a + b) / 2, edge.transform.position);
        Assert.Equal("chengqiang_edge", edge.name.Substring(0, 15));
    }

    [Fact] // A won resource island's boat brings its gold: it sails in and parks with its panel; the collect pays and it sails off
    public void CarrierBoatBringsTheIslandsGold()
    {
        game.World().Islands[10328].Ext_id = 1; // a gold mine (res_point type 1)
        game.EmptyIsland(10328);
        DataManager.Instance().GetResCarriers();
        Later(1800);
        CarrierProduct boat = null;
        Assert.True(RunUntil(() => (boat = UnityEngine.Object.FindObjectOfType<CarrierProduct>()) != null && boat.ArriveShowPanel, 30));
        Assert.Equal(resource_type.GOLD, boat.mResType);
        Frames(3);
        Click(boat.name + "/ProductRes/ProductRes");
        Assert.True(RunUntil(() => Me.Gold == 1060 && Player.Gold == 1060));
        Assert.True(RunUntil(() => !boat.gameObject.activeInHierarchy));
    }

    [Fact] // The city stands on the map template of battlefield.json (ground, birth places, fixed rocks); a broken map is refused
    public void CityStandsOnTheBattlefieldTemplate()
    {
        TemplateTerrain map = TemplateTerrain.PvPTemplate();
        Assert.Equal(new Vector3(22, 147, 0), map.camera_euler);
        Assert.Equal(map.grids.Count, ConstructionBaseTerrainHub.Instance().base_terrain.Count);
        ConstructionBaseTerrainHub.Instance().InstantiateBaseTerrain(map.grids); // rebuilt: the old tiles go
        Frames(1);
        Assert.Equal(map.grids.Count, ConstructionBaseTerrainHub.Instance().base_terrain_hub.childCount);
        Assert.Equal(map.birth_place.Select(p => "birth_place_" + p.x + "_" + p.y),
            GameObject.Find("BirthPlaces/Hub").GetComponentsInChildren<Transform>().Skip(1).Select(t => t.name));
        Assert.Equal(map.data.Count(o => o.o_id != 0), ConstructionManager.Instance.GetTemplateModels().Count);
        Assert.Throws<IOException>(() => TemplateTerrain.ReadJson("{\"data\": 5}"));
    }

    [Fact] // The caches follow the server: the player and its storage, the world's islands by kind (a won resource island is the player's), the fogs
    public void PlayerAndWorldCachesFollowTheServer()
    {
        Me.Gold = 1234;
        game.EmptyIsland(10328);
        DataManager.Instance().ClearWorldFog();
        DataManager.Instance().GetPlayer();
        DataManager.Instance().GetWorldData();
        DataManager.Instance().GetWorldFog();
        Assert.True(RunUntil(() => Player.Gold == 1234 && Player.GoldCapcity == 2500 && DataManager.Instance().fogs != null
            && DataManager.Instance().worldIslands[10328].type == Planet.BattleType.ResIslandOwn));
        Assert.Equal(Planet.BattleType.PVE, DataManager.Instance().worldIslands[10341].type);
        Assert.Equal(game.World().Fogs.OrderBy(f => f), DataManager.Instance().fogs);
    }

    [Fact] // The top bar counts up to a new amount with its storage bar; its tip tells the gold speed and the storage
    public void TopBarCountsUpAndTellsTheGoldSpeed()
    {
        PlayerRes bar = PlayerRes.Instance;
        Assert.Equal("1000", bar.mLableGold.text);
        bar.GoldUpdate(1000, 1500);
        Frames(3);
        Assert.InRange(int.Parse(bar.mLableGold.text), 1001, 1499);
        Assert.True(RunUntil(() => bar.mLableGold.text == "1500"));
        Assert.Equal(1500f / 2500, bar.mSilderGold.value, 3);
        Click(bar.name + "/Res/Gold/Add");
        Assert.Equal("Gold 600/h (city 600, 0 islands 0); storage 2500, protected 0", Text("tooltip/Container/Text"));
    }

    [Fact] // The server's clock, the exploring reward (asked for and pushed) and the daily reward are kept as the server tells them
    public void ServerClockAndRewardsAreKept()
    {
        game.ClockOffset += TimeSpan.FromHours(1);
        game.World().Explore.Diamonds = 7;
        DataManager.Instance().ResetDailyReward();
        DataManager.Instance().GetServerTime();
        DataManager.Instance().GetExploreReward();
        DataManager.Instance().GetDailyReward();
        Assert.True(RunUntil(() => DataManager.Instance().HasDailyReward() && DataManager.Instance().exploreReward.Diamonds == 7
            && Math.Abs((TimeUtil.Local2GMT() - game.Now).TotalSeconds) < 1));
        game.open_world_fog(2, new cost { Gold = 500 }); // more of the world to explore: a bigger find, pushed
        Assert.True(RunUntil(() => DataManager.Instance().exploreReward.Diamonds == 2 * GameServer.ExploreDiamondsPerFog));
    }
}
