using System;
using System.Collections;
using System.Linq;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// FLOW jobs (BAT-1..BAT-39, BAT-61..BAT-63 and the owners RPL/AI/HUD rest on): battles as the game runs them, from a
// logged-in game in the city against the stand-in server in this process.
[Collection("Engine")]
public class BattleFlowTests : GameHarness
{
    public BattleFlowTests()
    {
        Guide.GuideManager.Close();
        DevicePlayer().GuideMainStep = (int)GuideStep.GUIDE_STEP_EPITAXIS_BASE;
        ToTheCity();
    }

    [Fact] // BAT-14: one listener per instance, the higher priority first, removal by instance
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
    }

    [Fact] // RPL-6, RPL-4, RPL-5, AI-1..AI-5, BAT-33: a day after the account began, raiders attack the city; the battle is computed in the background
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

    [Fact] // RPL-8: a saved report reads back into the same rounds, commands and result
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
