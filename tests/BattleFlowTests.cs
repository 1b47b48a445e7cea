using System;
using System.Collections;
using System.Linq;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// FLOW jobs: battles as the game runs them, from a
// logged-in game in the city against the stand-in server in this process.
[Collection("Engine")]
public class BattleFlowTests : BattleHarness
{
    [Fact] // An island attack
    // from the world to its result: taps select, move and attack, the enemy plays its half, retreat loses, finish_battle
    // reports it and the result screen's tap returns to the world
    public void IslandBattleIsPlayedByTapsToItsResultAndBackToTheWorld()
    {
        PlayerState me = game.Players.Single();
        int gold = me.Gold;
        StartBattle();
        Assert.Equal(gold - game.AttackCost(me), me.Gold);
        Assert.Equal(3, Units(HubDataCenter.Instance().DefCamp).Count);
        // Once the allies have played, the player's turn shows its menu.
        Assert.NotNull(GameObject.Find("BottomRightMenu/NextRound"));
        ArmyUnit mine = Units(HubDataCenter.Instance().AtkCamp).Single(u => Fight(u).belongType == BelongType.Mine);

        // Select the troop, then tap a free hex beside it: it walks there and spends action.
        Touch(mine.behavior.transform.position);
        Assert.Equal(mine.GetAttribute<ComAttribute>().clientID, HubDataUtil.Get_CurArmyUnitID());
        PlaneHexMap.HexNode free = PlaneHexMap.World.GetInstance().hexes.Values.First(n => HoneyComb.HexDistances.Distance(n.position,
            Node(Cell(mine)).position) == 1 && !PlaneHexMap.WorldArmyUtil.HasArmy(n) && Camera.main.WorldToScreenPoint(n.terrainObject.position).y > 0);
        float action = Fight(mine).curActionVal;
        Touch(free.terrainObject.position);
        Assert.True(RunUntil(() => Cell(mine) == free.Index() && Idle()));
        Assert.True(Fight(mine).curActionVal < action);

        // Rounds go by (next round, asked to confirm while troops may still act; the enemy's half) until a troop of
        // the player's reaches an enemy: a tap on the troop, then on the enemy, strikes it.
        bool struck = false;
        for (int round = 1; !struck && round < 6 && BattleController.Instance().isActive; round++)
        {
            foreach (ArmyUnit m in Units(HubDataCenter.Instance().AtkCamp).Where(u => !Fight(u).isSuccorUnit))
                foreach (ArmyUnit foe in Units(HubDataCenter.Instance().DefCamp))
                {
                    if (struck || Fight(m).curActionVal <= 0)
                        continue;
                    int life = foe.GetAttribute<ComAttribute>().lifeValue;
                    float before = Fight(m).curActionVal;
                    Touch(m.behavior.transform.position);
                    Touch(foe.behavior.transform.position);
                    // A made attack spends the troop's action at once; its blow lands when it is played.
                    struck = Fight(m).curActionVal < before;
                    if (struck)
                        Assert.True(RunUntil(() => Idle() && foe.GetAttribute<ComAttribute>().lifeValue < life));
                }
            if (struck)
                break;
            Engine.Command("click BottomRightMenu/NextRound");
            Engine.RunFrames(2);
            if (GameObject.Find("ConfirmDialog(Clone)/Content/Ok") != null)
                Engine.Command("click ConfirmDialog(Clone)/Content/Ok");
            Assert.True(RunUntil(() => BattleController.Instance().isEnemyOperation || !BattleController.Instance().isActive));
            Assert.True(RunUntil(() => (roundReady == round + 1 && Idle()) || !BattleController.Instance().isActive, 60));
        }
        Assert.True(struck, "no troop reached an enemy");
        Assert.True(BattleReport.Instance().GetRoundCount() >= 1);

        // Retreat: the troops march back off the map, the battle is lost and reported, and the result screen shows.
        Engine.Command("click TopRightMenu/Retreat");
        Engine.RunFrames(2);
        Engine.Command("click ConfirmDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => BattleResultShow.bServerFinishback && UnityEngine.Object.FindObjectOfType<BattleResultShow>() != null, 60));
        battle_result sent = game.Battles().Results.Single();
        Assert.Equal(0, sent.Is_attacker_won);
        Assert.Equal(PlaneHexMap.WorldBattle.GetInstance().battleData.battleID, sent.Battle_id);
        Assert.Equal(ResultCode.Lositive, BattleReport.Instance().Result().resultCode);
        BattleResultShow result = UnityEngine.Object.FindObjectOfType<BattleResultShow>();
        Engine.Command("click " + result.name + "/Mask");
        Assert.True(RunUntil(() => Loaded(WorldSceneHandler.sceneName), 30));
    }

    [Fact] // A tap on a hex taken or out of reach moves nothing; step back (confirmed) undoes a move,
    // its action and cell, up to battle_conf's three steps a battle
    public void MovesAreCheckedAndUndoneByStepBackUpToTheLimit()
    {
        StartBattle();
        ArmyUnit mine = Units(HubDataCenter.Instance().AtkCamp).Single(u => Fight(u).belongType == BelongType.Mine);
        int home = Cell(mine);
        float action = Fight(mine).curActionVal;
        var hexes = PlaneHexMap.World.GetInstance().hexes.Values.Where(n => Camera.main.WorldToScreenPoint(n.terrainObject.position).y > 0).ToList();
        Func<int, PlaneHexMap.HexNode> free = d => hexes.First(n => HoneyComb.HexDistances.Distance(n.position, Node(home).position) == d
            && !PlaneHexMap.WorldArmyUtil.HasArmy(n) && !PlaneHexMap.WorldBuildingUtil.HasBuilding(n));

        foreach (PlaneHexMap.HexNode refused in new[] { free((int)action + 3), Node(Cell(Units(HubDataCenter.Instance().AtkCamp).Single(u => u != mine))) })
        {
            Touch(mine.behavior.transform.position);
            Touch(refused.terrainObject.position);
            Assert.True(RunUntil(Idle));
            Assert.Equal(home, Cell(mine));
        }
        Assert.Equal(action, Fight(mine).curActionVal);

        for (int step = 1; step <= BattleConf.backTrackStepLimit + 1; step++)
        {
            Touch(mine.behavior.transform.position);
            Touch(free(1).terrainObject.position);
            Assert.True(RunUntil(() => Cell(mine) != home && Idle()));
            Engine.Command("click BottomLeftMenu/StepBack");
            Engine.RunFrames(2);
            bool asked = GameObject.Find("ConfirmDialog(Clone)/Content/Ok") != null;
            Assert.Equal(step <= BattleConf.backTrackStepLimit, asked);
            if (!asked)
                break;
            Engine.Command("click ConfirmDialog(Clone)/Content/Ok");
            Assert.True(RunUntil(() => Cell(mine) == home && Idle()));
            Assert.Equal(action, Fight(mine).curActionVal);
            Assert.Equal(step, BattleController.Instance().backTracker.backTrackStepCounter);
        }
        Assert.NotEqual(home, Cell(mine));
    }

    [Fact] // An enemy out of reach is not attacked (no action spent, nothing queued); a retreat sends
    // each troop back to the hex it landed on, the game playing them off (auto play) at double speed
    public void AttackOutOfReachIsRefusedAndRetreatSendsTheTroopsHome()
    {
        StartBattle();
        ArmyUnit mine = Units(HubDataCenter.Instance().AtkCamp).Single(u => Fight(u).belongType == BelongType.Mine);
        float action = Fight(mine).curActionVal;
        ArmyUnit foe = Units(HubDataCenter.Instance().DefCamp).OrderBy(u => HoneyComb.HexDistances.Distance(Node(Cell(u)).position, Node(Cell(mine)).position)).First();
        Assert.True(HoneyComb.HexDistances.Distance(Node(Cell(foe)).position, Node(Cell(mine)).position) > action + Fight(mine).maxAttackRan);
        Touch(mine.behavior.transform.position);
        Touch(foe.behavior.transform.position);
        Assert.False(XCommandBuilder.Instance().MakeAttack(mine.GetAttribute<ComAttribute>().clientID, foe.GetAttribute<ComAttribute>().clientID));
        Assert.Equal(action, Fight(mine).curActionVal);
        Assert.True(Idle());
        Assert.Empty(BattleController.Instance().commandScheduler.GetListCommands());

        var troops = Units(HubDataCenter.Instance().AtkCamp);
        Engine.Command("click TopRightMenu/Retreat");
        Engine.RunFrames(2);
        Engine.Command("click ConfirmDialog(Clone)/Content/Ok");
        Engine.RunFrames(2);
        Assert.True(AIController.Instance().isRetreating);
        Assert.True(RunUntil(() => Time.timeScale == 2f && BattleController.Instance().autoPlay));
        Assert.All(troops, u => Assert.Equal(u.GetAttribute<ComAttribute>().originalPosIdx, Fight(u).retreatTargetIdx));
    }

    [Fact] // Two troops of the player's side by side (two full camps): the selected one's Swap button, then a
    // tap on the other, exchanges their cells
    public void SwapExchangesTwoTroopsSideBySide()
    {
        SecondCamp();
        StartBattle();
        var mine = Units(HubDataCenter.Instance().AtkCamp).Where(u => Fight(u).belongType == BelongType.Mine).ToList();
        int first = Cell(mine[0]), second = Cell(mine[1]);
        float action = Fight(mine[0]).curActionVal, action2 = Fight(mine[1]).curActionVal;
        Assert.Equal(1, HoneyComb.HexDistances.Distance(Node(first).position, Node(second).position));
        Touch(mine[0].behavior.transform.position);
        Assert.True(RunUntil(() => GameObject.Find("BottomLeftMenu/Swap") != null));
        Engine.Command("click BottomLeftMenu/Swap");
        Engine.RunFrames(2);
        Touch(mine[1].behavior.transform.position);
        Assert.True(RunUntil(() => Cell(mine[0]) == second && Cell(mine[1]) == first && Idle()));
        Assert.True(Fight(mine[0]).curActionVal < action && Fight(mine[1]).curActionVal < action2);
    }

    // Start on the scouting of the PvP island (a raider's castle) with the row's troops landed; the camera's opening move
    // (BCameraTransController.AdjustView2) has played once the battle no longer loads.
    private void StartPvP()
    {
        Scout(() => "WorldBuildPvP(Clone)/OpPanel/Button#1");
        Engine.Command("click InvesBotRightMenu/BtnAttack");
        Assert.True(RunUntil(() => IBtInitializer.IsNormal() && Loaded(BattleSceneHandler.sceneName) && BattleController.Instance().isActive
            && !BCameraTransController.IsLoading(), 30), "the battle did not open");
    }

    private static bool OnScreen(ArmyUnit u)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(u.behavior.transform.position);
        return p.z > 0 && p.x >= 0 && p.x <= Screen.width && p.y >= 0 && p.y <= Screen.height;
    }

    [Fact] // A PvP castle's battle opens with the camera looking at the first troop landed, the castle and every
    // landed troop on the screen
    public void PvPBattleOpensWithTheCastleAndTheLandedTroopsOnTheScreen()
    {
        SecondCamp();
        FullCamp();
        StartPvP();
        var landed = Units(HubDataCenter.Instance().AtkCamp);
        Assert.Equal(3, landed.Count);   // the two barracks' troops and the ally
        Assert.True(OnScreen(HubDataUtil.Get_CityArmyUnit()), "the castle is off the screen");
        Assert.All(landed, u => Assert.True(OnScreen(u), "a troop is off the screen"));
    }

    [Fact] // With both barracks empty the ally alone attacks a PvP castle: the battle opens on it, plays
    // its rounds (the raider's defence camp puts out its troop beside the ally at a round's start) and Retreat loses it
    public void PvPBattleOfTheAllyAloneOpensOnIt()
    {
        StartPvP();
        ArmyUnit ally = Units(HubDataCenter.Instance().AtkCamp).Single();
        Assert.True(Fight(ally).isSuccorUnit);
        Assert.True(OnScreen(ally));

        Assert.True(RunUntil(() => BattleController.Instance().RoundIndex == 1 && BattleController.Instance().isMyOperation && Idle(), 30), "the first round did not start");
        Engine.Command("click BottomRightMenu/NextRound");
        Engine.RunFrames(2);
        if (GameObject.Find("ConfirmDialog(Clone)/Content/Ok") != null)
            Engine.Command("click ConfirmDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => BattleController.Instance().RoundIndex == 2 && BattleController.Instance().isMyOperation && Idle(), 60), "the second round did not start");
        Assert.Contains(Units(HubDataCenter.Instance().DefCamp), u => u.behavior.adapter != null && Fight(u).belongType == BelongType.Unknown);   // the camp's troop
        Engine.Command("click TopRightMenu/Retreat");
        Engine.RunFrames(2);
        Engine.Command("click ConfirmDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(() => BattleResultShow.bServerFinishback && UnityEngine.Object.FindObjectOfType<BattleResultShow>() != null, 60), "the retreat did not end");
        Assert.Equal(ResultCode.Lositive, BattleReport.Instance().Result().resultCode);
    }

    [Fact] // Start refused by the server leaves the player scouting: the island got a new occupant meanwhile (the
    // warning), the gold was spent elsewhere and no diamonds cover the shortfall (the tip); with diamonds they pay it
    public void AttackStartRefusedByTheServer()
    {
        Scout();
        PlayerState me = game.Players.Single(p => p.Account == SystemInfo.deviceUniqueIdentifier);
        island_data island = game.World().Islands[PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Island_id];
        int gold = me.Gold, diamonds = DataManager.Instance().Player.Diamond;
        island.Level_player_id++;
        Engine.Command("click InvesBotRightMenu/BtnAttack");
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectOfType<WarningWindow>()?.GetComponentsInChildren<UILabel>().Any(l => l.text == "Error:4") == true));
        Assert.Equal(gold, me.Gold);
        Engine.Command("click WarningDialog/Content/Ok");

        island.Level_player_id--;
        me.Gold = me.Diamond = 0;
        Engine.Command("click InvesBotRightMenu/BtnAttack");
        Assert.True(RunUntil(() => Tips().Contains(I2.Loc.ScriptLocalization.Get("Exception/ATTACK_NOT_AVAILABLE"))));
        Assert.True(IBtInitializer.IsInvesigation());

        me.Diamond = 5;
        Engine.Command("click InvesBotRightMenu/BtnAttack");
        Assert.True(RunUntil(() => IBtInitializer.IsNormal() && BattleController.Instance().isActive, 30));
        Assert.Equal(4, me.Diamond);
        Assert.Equal(diamonds - 1, DataManager.Instance().Player.Diamond);
    }

    [Fact] // One listener per instance, the higher priority first, removal by instance
    public void EventBusOrdersListenersAndRemovesThemByInstance()
    {
        var bus = new EventManager(true);
        string heard = "";
        Assert.True(bus.RegisterEvent(1004, 1, a => heard += "normal;"));
        Assert.False(bus.RegisterEvent(1004, 1, a => heard += "again;"));
        Assert.True(bus.RegisterEvent(1004, 2, a => heard += "high;", ListenerPriority.Priority_Hight));
        bus.OnEvent(new ZentafenEventArgs(BattleEvents.UIINITSTART));
        Assert.Equal("high;normal;", heard);

        bus.RemoveAllEventsOnListener(2);
        bus.OnEvent(new ZentafenEventArgs((int)BattleViewHandlerEvent.Load_Complete));
        Assert.Equal("high;normal;normal;", heard);

        // A listener that removes itself while it hears the event does not keep the next one from hearing it
        Assert.True(bus.RegisterEvent(1004, 3, a => { heard += "once;"; bus.RemoveListenerOnEvent(1004, 3); }, ListenerPriority.Priority_Hight));
        bus.OnEvent(new ZentafenEventArgs(BattleEvents.UIINITSTART));
        Assert.Equal("high;normal;normal;once;normal;", heard);
    }

    [Fact] // A day after the account began, raiders attack the city; the battle is computed in the background
    public void CastleAttackedBattleIsPlayedInTheBackgroundAndReported()
    {
        PlayerState me = game.Players.Single();
        Assert.Single(AbBattleMocker.Instance().plan_list);
        me.CreatedAt -= TimeSpan.FromHours(GameServer.MockAttackHours + 1);
        AbBattleMocker.Instance().GetMockBattleData();
        Assert.True(RunUntil(() => AbBattleMocker.Instance().data_list.Count == 1));

        bool done = false;
        AbBattleController.Instance().DoBackgroundBattle(() => done = true);
        Assert.True(RunUntil(() => done, 30), "the background battle did not end");

        Assert.True(game.Battles().MockSettled);
        battle_result sent = game.Battles().Results.Single();
        Assert.Equal(GameServer.MockBattleId(me), sent.Battle_id);
        ResultCode result = BattleReport.Instance().Result().resultCode;
        Assert.NotEqual(ResultCode.Unknown, result);
        Assert.Equal(result == ResultCode.Win ? 1 : 0, sent.Is_attacker_won);
        Assert.True(BattleReport.Instance().GetRoundCount() > 0);
        // Each round starts with the round-ready command, and the defenders (the AI's side) play too.
        Assert.All(BattleReport.Instance().RoundsList(), r => Assert.Equal(CommandType.RoundReady_Command, r.lstAttackerCommands[0].type));
        Assert.Contains(BattleReport.Instance().RoundsList(), r => r.lstDefencerCommands.Count > 0);
        Assert.Empty(AbBattleMocker.Instance().data_list);
    }

    [Fact] // A saved report reads back into the same rounds, commands and result
    public void ReportRoundTripsThroughItsJson()
    {
        string story = new GameConfigs.OtherConfigurationReader().GetConfigText(ConfigTableName.Start_GreatWar);
        ReportParserUtil.SetData(story);
        new ReportDataImporter().DoImport();
        Assert.Equal(ResultCode.Win, BattleReport.Instance().Result().resultCode);
        Assert.Equal(4, BattleReport.Instance().GetRoundCount());
        Assert.Equal("Hero", BattleReport.Instance().GetJoinParter(true)._name);
        var rounds = LitJson.JsonMapper.ToObject(story)["lr"];
        var again = LitJson.JsonMapper.ToObject(BattleReport.Instance().ToJson())["lr"];
        Assert.Equal(rounds.ToJson(), again.ToJson());
    }
}
