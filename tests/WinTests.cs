using System;
using System.Linq;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// WIN jobs: a battle won to its result and rewards, troops merged by a drag, and a defence camp's generated army.
[Collection("Engine")]
public class WinTests : BattleHarness
{
    static string Screen(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        return Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y);
    }

    [Fact] // On an island held by a castle alone (level 9300), auto play wears the castle down
    // (it fires back); its fall flies the island's loot, then the win goes to the server, which pays it, and the result screen
    // shows the win and its rewards
    public void CastleFallsTheLootFliesAndTheWinIsPaid()
    {
        StartBattle(101, 9300);
        island_data island = game.World().Islands[PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Island_id];
        int pk = game.Players.Single().Pk + island.Pk;
        Engine.Command("click TopRightMenu/Auto");
        Assert.True(RunUntil(() => GameObject.Find("BTMotionActor") != null, 120));
        Assert.Null(UnityEngine.Object.FindObjectOfType<BattleResultShow>());
        Assert.True(RunUntil(() => BattleResultShow.bServerFinishback && UnityEngine.Object.FindObjectOfType<BattleResultShow>() != null, 60));

        Assert.Equal(1, game.Battles().Results.Single().Is_attacker_won);
        Assert.Equal(pk, game.Players.Single().Pk);
        Assert.Equal(0, island.Level_player_id);
        Assert.True(RunUntil(() => DataManager.Instance().Player.Pk == pk));
        BattleResultShow result = UnityEngine.Object.FindObjectOfType<BattleResultShow>();
        Assert.True(result.objWinBackground.activeSelf);
        // The medals, gold, wood and stone the island held.
        Assert.Equal(4, result.lstGirds.GetComponentsInChildren<WinItem>().Length);
    }

    [Fact] // With the merge tactics researched, a troop dragged off and let go elsewhere snaps back; dragged onto
    // its twin beside it, it merges: the twin doubles its life and has no action left, the dragged troop leaves
    public void ATroopDraggedOntoItsTwinMergesAndElsewhereSnapsBack()
    {
        game.City().Research[23] = new research_data { Research_type = 23, Level = 1, Finish_time = new datetime() };
        SecondCamp();
        StartBattle();
        var mine = Units(HubDataCenter.Instance().AtkCamp).Where(u => Fight(u).belongType == BelongType.Mine).ToList();
        Vector3 home = mine[0].behavior.transform.position, twin = mine[1].behavior.transform.position;
        int life = mine[1].GetAttribute<ComAttribute>().lifeValue;
        bool merged = false;
        BattleController.Instance().eventSys.RegisterEvent((int)Game_Event.EVENT_ARMY_MERGE, GetHashCode(), a => merged = true);
        Touch(home);

        foreach (Vector3 drop in new[] { home + (home - twin), twin })
        {
            Engine.Command("down " + Screen(home));
            Engine.RunFrames(3);
            Engine.Command("move " + Screen((home + drop) / 2));
            Engine.RunFrames(3);
            Assert.NotEqual(home, mine[0].behavior.transform.position);
            Engine.Command("move " + Screen(drop));
            Engine.RunFrames(3);
            Engine.Command("up");
            Engine.RunFrames(3);
            Assert.True(RunUntil(Idle));
            Assert.Equal(drop == twin, merged);
            if (!merged)
                Assert.Equal(home, mine[0].behavior.transform.position);
        }
        Assert.True(RunUntil(() => merged && mine[0].IsDestroied()));
        Assert.Equal(2 * life, mine[1].GetAttribute<ComAttribute>().lifeValue);
        Assert.Equal(0, Fight(mine[1]).curActionVal);
        Assert.Single(Fight(mine[1]).lstMergeDatas);
        Touch(twin); // the next tap ends the drag mode (the view moves again)
        Assert.Null(ViewController.GlobalTouchFilter != null && ViewController.GlobalTouchFilter() ? "filtered" : null);
    }

    [Fact] // When raiders attack a city with a defence camp (building type 29), the camp sends its troop out as a new
    // army on a free hex near it at the round's start
    public void DefenceCampSendsOutItsTroopInTheCastleAttack()
    {
        PlayerState me = game.Players.Single();
        GameServer.CityState city = game.City();
        city.Buildings[13] = new GameServer.CityBuilding { Id = 2901, Finish = DateTime.Now };
        city.Objects[13] = new editor_object { Object_id = 200002901, Instance_id = 13, Grid_x = 3, Grid_y = -2 };
        city.Garrisons[13] = 501;
        me.CreatedAt -= TimeSpan.FromHours(GameServer.MockAttackHours + 1);
        AbBattleMocker.Instance().GetMockBattleData();
        Assert.True(RunUntil(() => AbBattleMocker.Instance().data_list.Count == 1));

        bool done = false, seen = false;
        AbBattleController.Instance().DoBackgroundBattle(() => done = true);
        Assert.True(RunUntil(() => (seen |= HubDataCenter.Instance().DefCamp.Get_DictArmyUnits().Values.Any(u => u.GetAttribute<ComAttribute>().objID == 100000501)) && done, 30));
        Assert.Equal(CommandType.GenArmy_Command, BattleReport.Instance().RoundsList()[0].lstDefencerCommands[0].type);
    }
}
