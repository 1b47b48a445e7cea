using System.Linq;
using Server;
using UnityEngine;
using Xunit;

// ASSIST jobs: siege assist attacks in a normal island battle. The world's island of level 9500 (Shield bay), whose map (Pve/9500) has a
// lone enemy sword troop two hexes from the landing, away from the ally's way to the castle.
[Collection("Engine")]
public class AssistTests : BattleHarness
{
    static PlaneHexMap.HexNode Hex(int x, int y) => PlaneHexMap.World.GetInstance().hexes[new HoneyComb.Vector3i(x, y, -x - y)];

    [Fact] // With the surround tactics researched, a troop moved beside the enemy assists the next troop's
    // attack on it: the command names it, it walks in showing the siege tip, its soldiers strike, it walks back to its cell and
    // can be picked again; the enemy loses the command's hurt (the assister's part included) and the assister gains its rage;
    // The battle's report, as an upload sends it, carries that rage and is read back with it
    public void ATroopBesideTheEnemyAssistsTheAttackOnIt()
    {
        game.City().Research[21] = new research_data { Research_type = 21, Level = 1, Finish_time = new datetime() };
        SecondCamp();
        StartBattle(101, 9500);
        var mine = Units(HubDataCenter.Instance().AtkCamp).Where(u => Fight(u).belongType == BelongType.Mine).OrderByDescending(u => Node(Cell(u)).position.x).ToList();
        ArmyUnit assister = mine[0], foe = Units(HubDataCenter.Instance().DefCamp).Single(u => Cell(u) == Hex(3, -3).Index());
        Touch(assister.behavior.transform.position);
        Touch(Hex(2, -2).terrainObject.position);
        Assert.True(RunUntil(() => Cell(assister) == Hex(2, -2).Index() && Idle()));

        Vector3 home = assister.behavior.transform.position;
        int life = foe.GetAttribute<ComAttribute>().lifeValue;
        float rage = Fight(assister).nuqiVal;
        Touch(mine[1].behavior.transform.position);
        Touch(foe.behavior.transform.position);
        AttackCommand attack = (AttackCommand)BattleController.Instance().commandScheduler.GetListCommands().Single();
        Assert.Equal(new[] { assister.GetAttribute<ComAttribute>().clientID }, attack.assistersList);
        bool tip = false, struck = false;
        float nearest = Vector3.Distance(home, foe.behavior.transform.position);
        Assert.True(RunUntil(() =>
        {
            tip |= assister.behavior.adapter.GetArmyMounter().objAssistSiegeAttackTip.activeSelf;
            struck |= assister.behavior.director3D.lstNoReadyforDeathSoldiers.Any(s => s.stateMachine.currentState is SAttackState);
            nearest = Mathf.Min(nearest, Vector3.Distance(assister.behavior.transform.position, foe.behavior.transform.position));
            return Idle();
        }));
        Assert.True(tip && struck && nearest < Vector3.Distance(home, foe.behavior.transform.position));
        Assert.False(assister.behavior.adapter.GetArmyMounter().objAssistSiegeAttackTip.activeSelf);
        Assert.Equal(home, assister.behavior.transform.position);
        Assert.Equal(life + attack.defHurtValue, foe.GetAttribute<ComAttribute>().lifeValue);
        Assert.Equal(rage + attack.lstAssistNuqiVals.Single(), Fight(assister).nuqiVal);
        Touch(assister.behavior.transform.position); // done playing, it can be picked again
        Assert.Equal(attack.assistersList.Single(), HubDataUtil.Get_CurArmyUnitID());

        ReportParserUtil.SetData(BattleReport.Instance().ToJson());
        new ReportDataImporter().DoImport();
        Assert.Equal(attack.lstAssistNuqiVals, BattleReport.Instance().RoundsList()[0].lstAttackerCommands.OfType<AttackCommand>().Single().lstAssistNuqiVals);
    }
}
