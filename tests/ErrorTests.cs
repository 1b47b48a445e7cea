using System;
using System.Diagnostics;
using System.Linq;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// ERRORS: faults the logs showed on the jobs' paths, checked where a player meets them.
[Collection("Engine")]
public class ErrorTests : GameHarness
{
    [Fact] // A castle attack settled in the background at the start fetches the player anew; the city
    // waits for it, so its top bar shows the player's resources and level (frames run at once, before the server answers)
    public void CastleAttackSettledAtTheStartLeavesTheTopBarRight()
    {
        PlayerState me = DevicePlayer();
        me.CreatedAt -= TimeSpan.FromHours(GameServer.MockAttackHours + 1);
        Boot();
        var clock = Stopwatch.StartNew();
        while (!Loaded(MajorCitySceneHandler.sceneName) && clock.Elapsed.TotalSeconds < 60)
            Engine.Frame();
        Assert.True(game.Battles().Reports.ContainsKey(GameServer.MockBattleId(me)));
        Assert.Equal(me.Gold.ToString(), PlayerRes.Instance.mLableGold.text);
        Assert.Equal(me.Level.ToString(), PlayerRes.Instance.mLevel.text);
    }
}

[Collection("Engine")]
public class BattleErrorTests : BattleHarness
{
    [Fact] // In auto play a fallen soldier plays its death (the hit effect, its last hurts on the life bar) and sinks
    public void AFallenSoldierSinks()
    {
        StartBattle();
        Engine.Command("click TopRightMenu/Auto");
        Assert.True(RunUntil(() => UnityEngine.Object.FindObjectsOfType<SoldierController>().Any(s => s.transform.position.y < -0.5f), 60));
    }

    [Fact] // The arrow tower (level 9400) given back to the pool by the scouting view comes to the battle without its old behaviour
    public void APooledTowerCarriesOneBehaviour()
    {
        StartBattle(101, 9400);
        Assert.All(HubDataCenter.Instance().DefCamp.Get_DictArmyUnits().Values, u => Assert.Single(u.behavior.GetComponents<BaseBehavior>()));
    }
}
