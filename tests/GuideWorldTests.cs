using System;
using System.Linq;
using Guide;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The tutorial's world-map steps after the balloon is built (task 201900), as the player meets them.
[Collection("Engine")]
public class GuideWorldTests : GameHarness
{
    private static GuideManager Manager => Singleton<GuideManager>.Instance;

    // The step's tap once it points at its object.
    private static void Tap(uint step, string name = null)
    {
        Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == step && GameObject.Find(name ?? Manager.GetCurGuide().Name) != null), "step " + step);
        Engine.RunFrames(30);
        Engine.Command("click " + (name ?? Manager.GetCurGuide().Name));
        Engine.Frame();
    }

    [Fact] // With the balloon built (201802) and the barracks full, the fog step opens a radar fog, the
           // to-do and chest steps take their taps, the next fog is picked for the player, and the island step on tile 363
           // opens the first battle with the player's own troops (2006), whose landing step points at a spawn per troop
           // and whose start step at the scouting's start button; the two troops win it
    public void BalloonTaskOpensTheFogsAndLeadsIntoTheOwnTroopsBattle()
    {
        Server.PlayerState player = DevicePlayer(201800, 201804);
        DateTime now = game.Now;
        game.construct_building(14, -3, 0, new datetime { Year = now.Year, Month = now.Month, Day = now.Day, Hour = now.Hour, Minute = now.Minute, Second = now.Second },
            new cost { Wood = 100, Stone = 50 });
        game.City().Buildings[14].Finish = now;
        // The barracks the tutorial filled (200504, 200507), with level 3 troops: the battle's rolls are seeded by the clock,
        // and the tutorial's level 1 troops lose it on auto about once in eight.
        foreach (int hole in new[] { 11, 12 })
        {
            game.City().Camps[hole].Army_id = 103;
            game.City().Camps[hole].Status = camp_status.FULL;
        }
        ToTheCity();

        Tap(9801);
        Tap(201901);
        Tap(201902);
        Assert.True(RunUntil(() => game.World().Fogs.Contains(2)));
        Tap(9801);
        Tap(201911, "CutsceneMask");
        Tap(201912);
        Tap(9801);
        Tap(201921, "CutsceneMask");
        int diamonds = player.Diamond;
        Tap(201922);
        Assert.True(RunUntil(() => player.GuideSubStep == 201922));
        Assert.True(player.Diamond > diamonds);
        Tap(201931, "CutsceneMask");
        Tap(201941, "CutsceneMask");
        Tap(201951);
        Assert.Equal(3, WorldPlanetUtil.lastSelectFogID);
        Tap(201952);
        Tap(201953, "CutsceneMask");

        AttackTheIsland(player);

        // The two troops and the ally win it on auto play; the win ends the battle step and the task's last story step follows.
        Engine.Command("click TopRightMenu/Auto");
        Assert.True(RunUntil(() => player.GuideSubStep == 201969, 120));
        Assert.Equal(1, game.Battles().Results.Single().Is_attacker_won);
        Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == 201971, 60));
    }

    // The island step on tile 363 opens level 2006 with the player's own troops; the landing step points at a spawn per
    // troop, the start step at the scouting's start button, which starts the battle.
    private void AttackTheIsland(Server.PlayerState player)
    {
        Tap(201961);
        Assert.True(RunUntil(() => WorldPlanetUtil.OperDlg != null));
        Assert.Equal(363, WorldPlanetUtil.OperDlg.GetComponent<PlanetOp>().IslandID);
        Engine.RunFrames(2);
        Engine.Command("click " + WorldPlanetUtil.OperDlg.name + "/Attack");
        Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == 201963 && GameObject.Find("GuideSpawn") != null, 60));
        Assert.Equal(2006, PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id);
        int troops = UnityEngine.Object.FindObjectOfType<EmBattle>().armys.Count;
        for (int i = 0; i < troops; i++)
            Tap(201963);
        Assert.True(RunUntil(() => player.GuideSubStep == 201963));
        Assert.Equal(troops, HubDataUtil.Get_DictArmyUnits(false).Count);
        Tap(201964);   // the scouting's start button, which the step names
        Assert.True(RunUntil(() => player.GuideSubStep == 201964 && !IBtInitializer.IsInvesigation()));
        Assert.True(RunUntil(() => BattleController.Instance().RoundIndex == 1 && BattleController.Instance().isMyOperation && BattleHarness.Idle(), 30));
    }

    [Fact] // A player back in the task once both its fogs are open and its chest taken (back only after its refresh)
           // begins it again at its head; the fog steps, with no tip left to point at, pass with their Open, the chest step
           // with no chest passes too, and the task goes on in the city and on to its second fog step; level 2006 lost (each
           // round ended untouched) begins the task again, and the barracks keep their troops for it
    public void TaskBegunAgainOnceItsFogsAreOpenAndItsChestTakenPassesThoseSteps()
    {
        Server.PlayerState player = DevicePlayer(201900, 201953);
        game.World().Fogs.UnionWith(new[] { 2, 3 });
        game.open_treasure_case(10296);
        foreach (int hole in new[] { 11, 12 })
        {
            game.City().Camps[hole].Army_id = 101;
            game.City().Camps[hole].Status = camp_status.FULL;
        }
        ToTheCity();

        Tap(9801);
        Tap(9801);
        Tap(201911, "CutsceneMask");
        Tap(201912);
        Tap(9801);
        Tap(201921, "CutsceneMask");
        Tap(201931, "CutsceneMask");
        Tap(201941, "CutsceneMask");
        Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == 201953));

        Tap(201953, "CutsceneMask");
        AttackTheIsland(player);
        for (int round = 1; !BattleResultShow.bServerFinishback; round++)
        {
            Assert.True(round < 20 && RunUntil(() => BattleResultShow.bServerFinishback || BattleController.Instance().isMyOperation
                && BattleHarness.Idle() && GameObject.Find("BottomRightMenu/NextRound") != null, 60));
            if (BattleResultShow.bServerFinishback)
                break;
            Engine.Command("click BottomRightMenu/NextRound");
            RunUntil(() => !BattleController.Instance().isMyOperation || GameObject.Find("ConfirmDialog(Clone)") != null, 5);
            if (GameObject.Find("ConfirmDialog(Clone)") != null)
                Engine.Command("click ConfirmDialog(Clone)/Content/Ok");
            RunUntil(() => !BattleController.Instance().isMyOperation, 5);
        }
        Assert.Equal(0, game.Battles().Results.Single().Is_attacker_won);
        Assert.NotEmpty(game.Battles().Results.Single().Attacker_loses.Own_forces);
        Assert.True(RunUntil(() => Manager.GetCurGuide()?.ID == 201901));
        Assert.All(new[] { 11, 12 }, hole => Assert.Equal(camp_status.FULL, game.City().Camps[hole].Status));
    }
}
