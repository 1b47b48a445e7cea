using System.Linq;
using Server;
using UnityEngine.StandIn;
using Xunit;

// On an island held by a castle, an arrow tower and a wall (level 9400): troops attack them by taps, the tower fires.
// Level 9401 is that island with a cannon tower (building 1301) in the arrow tower's place and the castle moved out of reach.
[Collection("Engine")]
public class TowerTests : BattleHarness
{
    static int Life(ArmyUnit u) => u.GetAttribute<ComAttribute>().lifeValue;
    static ArmyUnit Foe(CArmyType type) => Units(HubDataCenter.Instance().DefCamp).Single(u => Fight(u).armyType == type);

    ArmyUnit Start(int army, int level = 9400)
    {
        StartBattle(army, level);
        return Units(HubDataCenter.Instance().AtkCamp).First(u => Fight(u).belongType == BelongType.Mine);
    }

    // The player's troop strikes a facility by taps; true once the blow has played.
    static bool Strike(ArmyUnit mine, ArmyUnit foe)
    {
        int life = Life(foe);
        Touch(mine.behavior.transform.position);
        Touch(foe.behavior.transform.position);
        return RunUntil(() => Life(foe) < life && Idle());
    }

    [Fact] // A sword troop walks up to the arrow tower and strikes it (the tower fires back once); its action
    // spent, the half ends by itself and on the enemy's half the tower fires at a troop of the player's; next round it strikes the wall
    public void TroopStrikesTheTowerWhichFiresBackAndOnItsTurnThenTheWall()
    {
        ArmyUnit mine = Start(101), tower = Foe(CArmyType.Gongjianta), wall = Foe(CArmyType.CityWall);
        int life = Life(mine);
        Assert.True(Strike(mine, tower));
        AttackCommand blow = BattleReport.Instance().RoundsList()[0].lstAttackerCommands.OfType<AttackCommand>().Last();
        Assert.Equal(life + blow.selfHurtValue, Life(mine));
        Assert.True(blow.selfHurtValue < 0);

        var lives = Units(HubDataCenter.Instance().AtkCamp).ToDictionary(u => u.GetAttribute<ComAttribute>().clientID, Life);
        Assert.True(RunUntil(() => roundReady == 2 && Idle(), 60));
        AttackCommand shot = BattleReport.Instance().RoundsList()[0].lstDefencerCommands.OfType<AttackCommand>()
            .Single(c => c.actorID == tower.GetAttribute<ComAttribute>().clientID);
        Assert.True(shot.defHurtValue < 0);
        Assert.True(Life(HubDataUtil.Get_ArmyUnit(shot.defencerID)) < lives[shot.defencerID]);
        Assert.True(Strike(mine, wall));
    }

    [Fact] // Archers shoot the tower (a ranged attack on a facility: no return fire)
    public void ArchersShootTheTower()
    {
        ArmyUnit mine = Start(201), tower = Foe(CArmyType.Gongjianta);
        int life = Life(mine);
        Assert.True(Strike(mine, tower));
        Assert.Equal(life, Life(mine));
    }

    [Fact] // The ally (a defence troop) stands on the one hex before the cannon tower; a tap on the tower by the troop behind
    // it finds no hex to strike from: no attack, nothing thrown
    public void TapOnATowerWhoseWayIsBlockedMakesNoAttack()
    {
        SecondCamp();
        Start(101, 9401);
        System.Func<int, int, int> hex = (x, y) => PlaneHexMap.World.GetInstance().hexes[new HoneyComb.Vector3i(x, y, -x - y)].Index();
        ArmyUnit tower = Foe(CArmyType.Paota), mine = Units(HubDataCenter.Instance().AtkCamp).Single(u => Cell(u) == hex(0, -3));
        Assert.Equal(BelongType.Succor, Fight(Units(HubDataCenter.Instance().AtkCamp).Single(u => Cell(u) == hex(0, -2))).belongType);

        var log = new System.IO.StringWriter();
        System.IO.TextWriter was = System.Console.Error;
        System.Console.SetError(log);
        try
        {
            Touch(mine.behavior.transform.position);
            Touch(tower.behavior.transform.position);
            Engine.RunFrames(10);
        }
        finally { System.Console.SetError(was); }
        Assert.DoesNotContain("Exception", log.ToString());
        Assert.Empty(BattleReport.Instance().RoundsList()[0].lstAttackerCommands.OfType<AttackCommand>());
        Assert.Equal(hex(0, -3), Cell(mine));
    }

    [Fact] // A cannon tower (its fight row splashes all around its target) two hexes from two troops of the player's
    // side by side; the player ends the half, the tower's shell hits one, the splash the troops beside it, each loses its hurt,
    // a ground mark plays on every hex shelled and the next half begins
    public void CannonTowerSplashesTheTroopBesideItsTarget()
    {
        SecondCamp();
        Start(101, 9401);
        int tower = Foe(CArmyType.Paota).GetAttribute<ComAttribute>().clientID;
        var lives = Units(HubDataCenter.Instance().AtkCamp).ToDictionary(u => u.GetAttribute<ComAttribute>().clientID, Life);
        Engine.Command("click BottomRightMenu/NextRound");
        Engine.RunFrames(2);
        Engine.Command("click ConfirmDialog(Clone)/Content/Ok"); // troops that could still act: the player confirms
        var marks = new System.Collections.Generic.HashSet<string>(); // the shells' ground marks (pool instances) seen at once
        Assert.True(RunUntil(() =>
        {
            foreach (UnityEngine.Transform t in Scene.GetPool().group)
                if (t.gameObject.activeSelf && t.name.StartsWith("tsc_dimianshouji_Pre"))
                    marks.Add(t.name);
            return roundReady == 2 && Idle();
        }, 60));
        AttackCommand shot = BattleReport.Instance().RoundsList()[0].lstDefencerCommands.OfType<AttackCommand>().Single(c => c.actorID == tower);
        var splash = shot.aoeData.lstAoeitems.Where(i => i.unitID != 0).ToList();
        Assert.Contains(splash, i => Fight(HubDataUtil.Get_ArmyUnit(i.unitID)).belongType == BelongType.Mine);
        var hurts = splash.ToDictionary(i => i.unitID, i => i.hurtVal);
        hurts.Add(shot.defencerID, shot.defHurtValue);
        Assert.All(hurts, h => Assert.True(h.Value < 0 && lives[h.Key] + h.Value == Life(HubDataUtil.Get_ArmyUnit(h.Key))));
        Assert.Equal(shot.aoeData.lstAoeitems.Count + 1, marks.Count);
    }
}
