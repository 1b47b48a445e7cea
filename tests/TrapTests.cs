using System.Linq;
using Server;
using UnityEngine;
using Xunit;

// TRAPS jobs: powder kegs and chests in a normal island battle. The world's island of level 9101 (Powder cove), whose map (Pve/9101) has a
// keg and a chest on the way from the landing, a keg under an enemy archer and a keg far off by the enemy's castle side.
[Collection("Engine")]
public class TrapTests : BattleHarness
{
    static readonly EvtObjectType Keg = EvtObjectType.EvtObj_Type_Bure;

    static PlaneHexMap.HexNode Hex(int x, int y) => PlaneHexMap.World.GetInstance().hexes[new HoneyComb.Vector3i(x, y, -x - y)];

    static void MoveTo(ArmyUnit unit, PlaneHexMap.HexNode to)
    {
        Touch(unit.behavior.transform.position);
        Touch(to.terrainObject.position);
        Assert.True(RunUntil(() => Cell(unit) == to.Index() && Idle()));
    }

    [Fact] // Each keg is one battle object; the enemy standing on a keg at the start is blown; a troop stepping
    // onto a keg loses the `trap` table's 15% of its life and the keg is gone; onto the chest, it heals 10% and the chest goes
    public void KegsHurtAndChestsHealTheTroopsThatStepOnThem()
    {
        StartBattle(101, 9101);
        BattleEventment events = BattleController.Instance().battleEventment;
        Assert.Equal(2, events.GetObjects(Keg).Count);
        ArmyUnit archer = Units(HubDataCenter.Instance().DefCamp).Single(u => Cell(u) == Hex(1, 2).Index());
        Assert.True(archer.GetAttribute<ComAttribute>().lifeValue < archer.GetAttribute<ComAttribute>().maxLifeValue);
        Assert.False(PlaneHexMap.WorldPowerKegUtil.HasPowerKeg(Hex(1, 2)));

        ArmyUnit mine = Units(HubDataCenter.Instance().AtkCamp).Single(u => Fight(u).belongType == BelongType.Mine);
        ComAttribute com = mine.GetAttribute<ComAttribute>();
        MoveTo(mine, Hex(0, -2));
        Assert.Equal(com.maxLifeValue - com.maxLifeValue * 15 / 100, com.lifeValue);
        Assert.False(PlaneHexMap.WorldPowerKegUtil.HasPowerKeg(Hex(0, -2)));
        Assert.Single(events.GetObjects(Keg));

        int hurt = com.lifeValue;
        MoveTo(mine, Hex(0, -1));
        Assert.Equal(hurt + com.maxLifeValue * 10 / 100, com.lifeValue);
        Assert.False(PlaneHexMap.WorldChestUtil.HasChest(Hex(0, -1)));
        Assert.Null(GameObject.Find("jijiubao"));
    }

    [Fact] // A huge keg (trap type 3; level 9900 is 9101 with one by the landing) blows the troop stepping on it (here
    // the ally, as it walks in its part of the first half) and hurts the player's troops beside it by as much, logic and view
    public void AHugeKegHurtsTheTroopsBesideItToo()
    {
        SecondCamp();
        StartBattle(101, 9900);
        TraTriCommand blast = BattleReport.Instance().RoundsList().SelectMany(r => r.lstAssisterCommands).OfType<TraTriCommand>().Single();
        Assert.Equal(Hex(0, -2).Index(), blast.data.mIdx);
        ArmyUnit ally = HubDataUtil.Get_ArmyUnit(blast.actorID);
        Assert.Equal(BelongType.Succor, Fight(ally).belongType);
        int hurt = ally.GetAttribute<ComAttribute>().maxLifeValue * 30 / 100;
        Assert.Equal(-hurt, (int)blast.data.GetRealInfluence());
        var mine = Units(HubDataCenter.Instance().AtkCamp).Where(u => Fight(u).belongType == BelongType.Mine).ToList();
        Assert.Equal(mine.Select(u => u.GetAttribute<ComAttribute>().clientID).OrderBy(i => i), blast.data.GetRelations().OrderBy(i => i));
        Assert.All(mine, u => Assert.Equal(u.GetAttribute<ComAttribute>().maxLifeValue - hurt, u.GetAttribute<ComAttribute>().lifeValue));
        Assert.All(mine, u => Assert.Equal(u.GetAttribute<ComAttribute>().lifeValue, u.behavior.GetAttribute<ComAttribute>().lifeValue));
        Assert.False(PlaneHexMap.WorldPowerKegUtil.HasPowerKeg(Hex(0, -2)));
    }

    [Fact] // A scout reveals the kegs in its sight when the battle starts; walking until it sees the far keg, it
    // discovers that one too and the keg shows, and its discovery names that keg alone
    public void AScoutDiscoversTheKegsItSees()
    {
        StartBattle(501, 9101);
        BattleEventment events = BattleController.Instance().battleEventment;
        BattleObject near = events.Object(Hex(0, -2).Index(), Keg), far = events.Object(Hex(-2, 4).Index(), Keg);
        Assert.True(near.isDiscovered && near.obj.activeSelf);
        Assert.False(far.isDiscovered);

        MoveTo(Units(HubDataCenter.Instance().AtkCamp).Single(u => Fight(u).armyType == CArmyType.Zhenchabing), Hex(-2, 1));
        Assert.True(far.isDiscovered && far.obj.activeSelf);
        Assert.Equal(new[] { Hex(-2, 4).Index() }, BattleReport.Instance().RoundsList().SelectMany(r => r.lstAttackerCommands)
            .OfType<DisTraTriCommand>().SelectMany(c => c.lstTridatas).Select(t => t.mIdx));
    }
}
