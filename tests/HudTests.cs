using System.Linq;
using HoneyComb;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// HUD jobs: the battle's screens as a player past the tutorial meets them, through typed device
// commands (`click`, `touch`, `down`/`move`/`up`) against the stand-in server in this process.
[Collection("Engine")]
public class HudTests : GameHarness
{
    private PlayerState me;

    // The player, with one full camp (army 103: type 1 at level 3), scouts the boss island 10341 from the world.
    private void Scout()
    {
        me = DevicePlayer();
        attack_camp camp = game.City().Camps[11];
        camp.Status = camp_status.FULL;
        camp.Army_id = 103;
        ToTheCity();
        Do("click CityUI/ToWorld");
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName) && WorldPlanetUtil.Instance() != null, 30), "the world was not reached");
        Engine.RunFrames(2);
        Do("click WorldBuildBoss(Clone)/OpPanel/Button");
        Do("click " + WorldPlanetUtil.OperDlg.name + "/Attack");
        Assert.True(RunUntil(() => Loaded(BattleSceneHandler.sceneName) && Menu("InvesTopLeftMenu").activeSelf, 30), "no scouting screen");
    }

    private static void Do(string command, int frames = 3)
    {
        Engine.Command(command);
        RunUntil(() => Engine.PendingCommands == 0);
        Engine.RunFrames(frames);
    }

    private static GameObject Menu(string name) => GameObject.Find("BattleUI").transform.Find(name).gameObject;

    // The normal battle's menus are in, the scouting ones out (the scene's prefab has both on until the UI starts).
    private static bool Fighting()
    {
        GameObject ui = GameObject.Find("BattleUI");
        return ui != null && ui.transform.Find("TopLeftMenu").gameObject.activeSelf && !ui.transform.Find("InvesTopLeftMenu").gameObject.activeSelf;
    }

    private static string Text(string path) => GameObject.Find(path).GetComponent<UILabel>().text;

    // Where the battle camera shows a hex (or a unit), as `where` prints it.
    private static string At(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return (int)p.x + " " + (int)p.y;
    }

    private static string At(Vector3i hex) => At(HexCoordinates.HexToWorld3D(hex));

    private static Vector3i HexOf(ArmyUnit unit) => HexCoordinates.GetHexCoordAt(unit.behavior.transform.position);

    [Fact] // The scouting screen shows the island, the cost and the recommended
    // troops; a tap on a defender shows its panel, a tap on a spawn hex places the army, a drag moves it, and Start
    // pays and slides the battle's menus in
    public void ScoutingScreenDeploysAndStarts()
    {
        Scout();
        island_data boss = game.World().Islands[10341];
        Assert.Equal("Storm king", Text("BattleUI/InvesTopLeftMenu/Name/Label"));
        Assert.Equal(boss.Level.ToString(), Text("BattleUI/InvesTopLeftMenu/Name/Level"));
        Assert.Equal(boss.Gold.ToString(), Text("BattleUI/InvesTopLeftMenu/Gold/Count"));
        Assert.Equal(game.AttackCost(me).ToString(), Text("BattleUI/InvesBotRightMenu/BtnAttack/Anchor1/GoldNum"));
        Assert.All(new[] { "TopLeftMenu", "TopRightMenu", "VisitTopLeftMenu", "ReportExitMenu" }, m => Assert.False(Menu(m).activeSelf));

        Assert.Equal("Recommended", Text("BattleUI/RecoUnits/Recommend/Label"));
        Do("click BattleUI/RecoUnits/Recommend", 30);
        Transform table = GameObject.Find("BattleUI/RecoUnits/Items/Table").transform;
        // The island's stronghold level 2 allows the barracks' level 2: the types it trains, each researched to level 3
        // there; the player's own type 1 is at level 3 already.
        RecommandUnitItem[] items = table.GetComponentsInChildren<RecommandUnitItem>();
        Assert.True(items.Length > 1);
        Assert.All(items, i => Assert.Equal("Lv3", i._labelLevel.text));
        Assert.Equal(items.Select((i, n) => n == 0), items.Select(i => i._iconReachTo.gameObject.activeSelf));

        ArmyUnit defender = HubDataUtil.Get_DictArmyUnits(true).Values.First();
        Do("touch " + At(defender.behavior.transform.position));
        InvesArmyInfoPanel panel = Object.FindObjectOfType<InvesArmyInfoPanel>();
        Assert.Equal(defender.GetAttribute<ComAttribute>().szName, panel.labelName.text);
        Assert.Equal(defender.GetAttribute<ComAttribute>().lifeValue.ToString(), panel.labelBloodVal.text);

        Vector3i[] spawns = PlaneHexMap.WorldBattle.GetInstance().spawns.Keys.ToArray();
        Do("touch " + At(spawns[0]));   // the first tap only puts the defender's panel away
        Do("touch " + At(spawns[0]));
        ArmyUnit mine = HubDataUtil.Get_DictArmyUnits(false).Values.Single();
        Assert.Equal(spawns[0], HexOf(mine));

        // A drag starts a little way from the press (NGUI's threshold), still over the unit.
        Vector3 from = Camera.main.WorldToScreenPoint(HexCoordinates.HexToWorld3D(spawns[0]));
        Vector3 to = Camera.main.WorldToScreenPoint(HexCoordinates.HexToWorld3D(spawns[1]));
        Vector3 step = from + (to - from).normalized * 45;
        Do("down " + (int)from.x + " " + (int)from.y);
        Do("move " + (int)step.x + " " + (int)step.y);
        Do("move " + (int)to.x + " " + (int)to.y);
        Do("up");
        Assert.Equal(spawns[1], HexOf(mine));

        int gold = me.Gold;
        Do("click BattleUI/InvesBotRightMenu/BtnAttack");
        Assert.True(RunUntil(Fighting, 30), "the battle's menus did not come");
        Assert.Equal(gold - game.AttackCost(me), me.Gold);
        Assert.Equal("Storm king", Text("BattleUI/TopLeftMenu/Name"));
    }

    [Fact] // In the battle the round shows, the bottom list holds the army, its life bar shows
    // over it, the info button opens its popup (the arrow turns to the second page), and auto/manual switch over
    public void BattleMenusShowTheArmyAndItsInfo()
    {
        Scout();
        Do("touch " + At(PlaneHexMap.WorldBattle.GetInstance().spawns.Keys.First()));
        Do("click BattleUI/InvesBotRightMenu/BtnAttack");
        Assert.True(RunUntil(() => Fighting() && Text("BattleUI/TopCenterMenu/Round") == "Round 1", 30), "the first round did not come");
        ArmyUnit mine = HubDataUtil.Get_DictArmyUnits(false).Values.Single();
        int id = mine.GetAttribute<ComAttribute>().clientID;
        Assert.Equal(id, GameObject.Find("BattleUI/BottomMenu/Grids/Unit1").GetComponent<UnitGridItem>().unitID);
        Assert.Equal(0, GameObject.Find("BattleUI/BottomMenu/Grids/Unit2").GetComponent<UnitGridItem>().unitID);

        // Over the troop, its life bar, full and green.
        LifeBar bar = Object.FindObjectsOfType<LifeBar>().Single();
        Assert.Equal(mine.GetAttribute<ComAttribute>().lifeValue, bar.curBlood);
        Assert.Equal("hp_green1", bar.spriteBar.spriteName);

        Do("click BattleUI/BottomMenu/Grids/Unit1");
        Assert.Equal(id, HubDataUtil.Get_CurArmyUnitID());
        Assert.Equal("selectedFrame", GameObject.Find("BattleUI/BottomMenu/Grids/Unit1/Background").GetComponent<UISprite>().spriteName);

        Do("click BattleUI/UnitInfoMenu/Info");
        ComAttribute com = mine.GetAttribute<ComAttribute>();
        FightAttribute fight = mine.GetAttribute<FightAttribute>();
        Assert.True(ArmyInfoWindow.bShow);
        Assert.Equal(com.lifeValue + "/" + com.maxLifeValue, ArmyInfoWindow.unitInfoWindow.labelHP.text);
        Assert.Equal(fight.minAttackVal + "~" + fight.maxAttackVal, ArmyInfoWindow.unitInfoWindow.labelAttackDamage.text);
        Do("click ArmyDetailWindow001/Arrow");
        Assert.True(ArmyInfoWindow.unitInfoWindow.tranValues2.gameObject.activeSelf);
        Assert.False(ArmyInfoWindow.unitInfoWindow.tranValues1.gameObject.activeSelf);
        // The second page names the troop's rage skill (its research starts at level 1); More tells what it does.
        Assert.Equal("Swordsmen fury Lv.1", ArmyInfoWindow.unitInfoWindow.labelAngerGasTech.text);
        Do("click ArmyDetailWindow001/More");
        Assert.Equal("With full rage the next attack hits harder.", Object.FindObjectOfType<EditorTooltip>().tipText.text);

        // Auto play: the manual button takes the auto button's place, the tip says so and the popup goes.
        Do("click BattleUI/TopRightMenu/Auto");
        Assert.True(BattleController.Instance().autoPlay);
        Assert.True(GameObject.Find("BattleUI/TopRightMenu/Manual").activeSelf);
        Assert.Equal("Auto battle on", Text("BattleUI/TopCenterMenu/AutoTip/Label"));
        Assert.False(ArmyInfoWindow.IsVisibleNow());
        Do("click BattleUI/TopRightMenu/Manual");
        Assert.False(BattleController.Instance().autoPlay);
    }

    [Fact] // Visiting a ranked player's castle shows only the visit menus (the player's level, name and
    // cups); a tap on a building shows its panel, and Back returns to the city
    public void VisitShowsTheCastleAndGoesBack()
    {
        game.login(game.ProtocolVersion, "champion", "");
        PlayerState champion = game.Players.Single(p => p.Account == "champion");
        champion.Pk = 90;
        DevicePlayer();
        ToTheCity();
        Do("click CitySocial/Rank");
        Assert.True(RunUntil(() => RankWindowSP.dlgRank != null && RankWindowSP.dlgRank.tableList.GetChildList().Count == 2));
        Do("click RankWindow/Content/Scroll/Table/0/Visit");
        Assert.True(RunUntil(() => IBtInitializer.IsVisited() && Loaded(BattleSceneHandler.sceneName) && !Menu("TopLeftMenu").activeSelf, 30));
        Assert.Equal(champion.Name, Text("BattleUI/VisitTopLeftMenu/Name"));
        Assert.Equal(champion.Level.ToString(), Text("BattleUI/VisitTopLeftMenu/Level"));
        Assert.Equal("90", Text("BattleUI/VisitTopLeftMenu/Medal"));
        Assert.All(new[] { "InvesTopLeftMenu", "TopRightMenu", "ReportExitMenu" }, m => Assert.False(Menu(m).activeSelf));

        Do("click RankWindow/Content/Close", 30);   // the ranking stays open over the castle until closed
        ArmyUnit building = HubDataUtil.Get_DictBuildingUnits(false).Values.First();
        Do("touch " + At(building.behavior.transform.position));
        Assert.Equal(building.GetAttribute<ComAttribute>().szName, Object.FindObjectOfType<InvesArmyInfoPanel>().labelName.text);

        Do("click BattleUI/VisitBotRightMenu/Back");
        Assert.True(RunUntil(() => Loaded(MajorCitySceneHandler.sceneName), 30), "the city did not come back");
    }

    [Fact] // Taps are ignored while the camera moves in, whose end starts the battle; a move's
    // tap marks its hex, the mark put back after its 0.9 s; Next round plays the enemy's turn banner, then its callback
    // starts the enemy's half, and the player's banner comes before round 2; a troop at full rage strikes: time slows,
    // the kill shot portrait slides in, and time is restored once it has played
    public void TurnBannersKillShotAndSlowMotionShow()
    {
        Scout();
        Vector3i landing = PlaneHexMap.WorldBattle.GetInstance().spawns.Keys.OrderBy(h => HubDataUtil.Get_DictArmyUnits(true).Values.Min(f => HexDistances.Distance(h, HexOf(f)))).First();
        Do("touch " + At(landing));
        Do("click BattleUI/InvesBotRightMenu/BtnAttack");
        // While the camera moves in, a tap on the troop picks nothing; the move's end starts the first round and leaves
        // the view free within the island's bounds.
        Assert.True(RunUntil(() => Fighting() && BCameraTransController.IsLoading(), 30), "the battle did not come");
        ArmyUnit mine = HubDataUtil.Get_DictArmyUnits(false).Values.Single();
        Do("touch " + At(mine.behavior.transform.position), 1);
        Assert.Equal(0, HubDataUtil.Get_CurArmyUnitID());
        Assert.True(RunUntil(() => !BCameraTransController.IsLoading()));
        Assert.Equal(1, BattleController.Instance().RoundIndex);
        Assert.True(ViewController.Instance.enabled);
        Assert.Equal(9f, ViewController.Instance.restrictRadius);
        Assert.True(RunUntil(BattleHarness.Idle));
        Assert.Equal(mine.GetAttribute<ComAttribute>().clientID, HubDataUtil.Get_CurArmyUnitID());   // the only troop is picked

        Vector3i foe = HubDataUtil.Get_DictArmyUnits(true).Values.Select(HexOf).OrderBy(h => HexDistances.Distance(landing, h)).First();
        Vector3i step = PlaneHexMap.World.GetInstance().hexes.Values.Where(n => !PlaneHexMap.WorldArmyUtil.HasArmy(n)).Select(n => n.position)
            .First(h => HexDistances.Distance(h, landing) == 1 && HexDistances.Distance(h, foe) < HexDistances.Distance(landing, foe));
        Do("touch " + At(step), 1);
        Transform mark = PoolManager.Pools["Global"].transform.Find("mudidi001");
        Assert.True(mark.gameObject.activeSelf);
        float marked = Time.time;
        Assert.True(RunUntil(() => !mark.gameObject.activeSelf));
        Assert.InRange(Time.time - marked, 0.85f, 1f);
        Assert.True(RunUntil(() => HexOf(mine) == step && BattleHarness.Idle()));

        Do("click BattleUI/BottomRightMenu/NextRound");
        Do("click ConfirmDialog(Clone)/Content/Ok");   // the troop could still act
        Assert.True(RunUntil(InterludeAnimation.IsActiveNow));
        Assert.Equal("enemy_turn_en", InterludeAnimation.Instance().textTure.mainTexture.name);
        Assert.True(RunUntil(() => !InterludeAnimation.IsActiveNow()));
        Assert.True(BattleController.Instance().isEnemyOperation && AIController.Instance().isRunning);
        Assert.True(RunUntil(() => InterludeAnimation.IsActiveNow() && BattleController.Instance().isMyOperation, 60));
        Assert.Equal("my_turn_en", InterludeAnimation.Instance().textTure.mainTexture.name);
        Assert.True(RunUntil(() => BattleController.Instance().RoundIndex == 2 && BattleHarness.Idle(), 30));

        // The enemy has come up to the troop; at full rage its attack is a strike (type 1 slows time to 0.3).
        ArmyUnit target = HubDataUtil.Get_DictArmyUnits(true).Values.OrderBy(f => HexDistances.Distance(HexOf(f), HexOf(mine))).First();
        mine.GetAttribute<FightAttribute>().nuqiVal = mine.behavior.GetAttribute<FightAttribute>().nuqiVal = 1f;
        Do("touch " + At(target.behavior.transform.position), 1);
        KillShotAnimatior shot = null;
        Assert.True(RunUntil(() => (shot = Object.FindObjectOfType<KillShotAnimatior>()) != null && shot.spriteTexture.gameObject.activeSelf));
        Assert.Equal(0.3f, Time.timeScale);
        Assert.True(RunUntil(() => Mathf.Abs(shot.transform.localPosition.x + shot.widget.width * 0.85f) < 0.01f));
        Assert.True(RunUntil(() => !shot.spriteTexture.gameObject.activeSelf));
        Assert.Equal(1f, Time.timeScale);
    }
}
