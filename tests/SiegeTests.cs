using System.Linq;
using Server;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Siege carts (catapult, ballista) brought from a second full camp into the island battle, aimed through their operate panel;
// the enemy's carts at full rage (level 9950).
[Collection("Engine")]
public class SiegeTests : BattleHarness
{
    // The battle with a cart of the given army id beside the sword men; the cart is selected and steps to a free hex
    // beside it from which `aim` holds (what a player does to bring the enemy into range); its turn's panel shows.
    ArmyUnit CartStepsTo(int armyId, System.Func<PlaneHexMap.HexNode, bool> aim)
    {
        SecondCamp(armyId);
        StartBattle();
        ArmyUnit cart = Units(HubDataCenter.Instance().AtkCamp).Single(u => Fight(u).armyType == (CArmyType)(armyId / 100));
        Touch(cart.behavior.transform.position);
        PlaneHexMap.HexNode to = PlaneHexMap.World.GetInstance().hexes.Values.First(n => !PlaneHexMap.WorldArmyUtil.HasArmy(n)
            && HoneyComb.HexDistances.Distance(n.position, Node(Cell(cart)).position) == 1 && aim(n));
        Touch(to.terrainObject.position);
        Assert.True(RunUntil(() => Cell(cart) == to.Index() && Idle()));
        Touch(cart.behavior.transform.position);
        Assert.NotNull(GameObject.Find("ArmyOperatePanel(Clone)/Attack"));
        return cart;
    }

    static System.Collections.Generic.List<ArmyUnit> Foes() => Units(HubDataCenter.Instance().DefCamp);
    static int Life(ArmyUnit u) => u.GetAttribute<ComAttribute>().lifeValue;

    [Fact] // The catapult's panel readies the throw; its stone dragged onto an enemy in range throws at it and
    // two of its neighbours, the hit enemies lose life, the cart is spent (its crew stops) and its panel no longer shows
    public void CatapultThrowsAtAnEnemyAndItsNeighbours()
    {
        ArmyUnit cart = CartStepsTo(701, n => Foes().Any(f => Catapult.IsInAttackRange(n.Index(), Cell(f), 2, 4)
            && WorldUtil.GetNeighborNodes(Cell(f)).Any(PlaneHexMap.WorldArmyUtil.HasArmy)));
        Engine.Command("click ArmyOperatePanel/Attack");
        Assert.True(RunUntil(() => ((CatapultBehavior)cart.behavior).isErectforAttack() && !Catapult.IsViewAdustingNow()));
        ArmyUnit target = Foes().First(f => Catapult.IsInAttackRange(Cell(cart), Cell(f), 2, 4));
        var life = Foes().ToDictionary(f => f, Life);
        UnityEngine.Random.InitState(3); // the two neighbours are picked at random: this seed picks the enemy beside it
        Vector3 p0 = Camera.main.WorldToScreenPoint(cart.behavior.transform.position), p1 = Camera.main.WorldToScreenPoint(target.behavior.transform.position);
        Engine.Command("down " + (int)p0.x + " " + (int)p0.y);
        Engine.Command("move " + (int)p1.x + " " + (int)p1.y);
        Engine.Command("up");
        Engine.RunFrames(3);
        Assert.True(RunUntil(Idle));

        var thrown = BattleReport.Instance().RoundsList().SelectMany(r => r.lstAttackerCommands).OfType<CatapultAttackCommand>().Single();
        Assert.Equal(Cell(target), thrown.lstAtomAttack[0].idx);
        Assert.Equal(3, thrown.lstAtomAttack.Count);
        Assert.All(thrown.lstAtomAttack.Skip(1), a => Assert.Contains(WorldUtil.GetNeighborNodes(Cell(target)), n => n.Index() == a.idx));
        var hit = thrown.lstAtomAttack.Where(a => a.type == editor_object_type.ARMY).Select(a => Foes().Single(f => f.GetAttribute<ComAttribute>().clientID == a.clientID)).ToList();
        Assert.True(hit.Count == 2 && hit[0] == target);
        Assert.All(hit, f => Assert.True(Life(f) < life[f]));
        Assert.All(Foes().Except(hit), f => Assert.Equal(life[f], Life(f)));

        Assert.Equal(0f, Fight(cart).curActionVal);
        Assert.True(cart.behavior.IsDeplete());
        Assert.All(cart.behavior.director3D.lstLiveSoldiers, s => Assert.Equal(0f, s.trans.GetComponent<Animator>().speed));
        Touch(cart.behavior.transform.position);
        Assert.Null(GameObject.Find("ArmyOperatePanel(Clone)/Attack"));
    }

    [Fact] // A throw queued for a catapult already removed from the battle is dropped, so the queue empties
    public void AThrowOfARemovedCatapultIsDropped()
    {
        SecondCamp(701);
        StartBattle();
        ArmyUnit cart = Units(HubDataCenter.Instance().AtkCamp).Single(u => Fight(u).armyType == CArmyType.Toushiche);
        int id = cart.GetAttribute<ComAttribute>().clientID;
        cart.Destroy(0f);
        BattleController.Instance().AddCommand(new CatapultAttackCommand(id, 1f, Vector3.zero, new System.Collections.Generic.List<AtomAttack>()));
        Assert.True(RunUntil(Idle));
    }

    [Fact] // The ballista's panel readies it; pressed on its hex and drawn back away from an enemy on a hex
    // line, its release shoots along that line: every cell of the line is in the command, the enemy on it loses life,
    // the command reads back from its record as made
    public void BallistaDrawnBackShootsAlongAHexLine()
    {
        ArmyUnit cart = CartStepsTo(601, n => Enumerable.Range(0, 6).Any(d => OnLine(n.position, d) > 0));
        Engine.Command("click ArmyOperatePanel/Attack");
        Engine.RunFrames(2);
        Assert.IsType<Ballista2>(TouchManager.Instance.GetTouchHandler());
        HoneyComb.Vector3i at = Node(Cell(cart)).position;
        int dir = Enumerable.Range(0, 6).First(d => OnLine(at, d) > 0);
        ArmyUnit target = Foes().Single(f => Cell(f) == WorldUtil.GetHexNode(at + HoneyComb.HexNeighbors.neighbours[dir] * OnLine(at, dir)).Index());
        int life = Life(target);

        // Drawn back a full pull (one unit) from the cart, opposite the enemy.
        Vector3 from = cart.behavior.transform.position;
        Vector3 back = from - (WorldUtil.GetHexNode(at + HoneyComb.HexNeighbors.neighbours[dir]).terrainObject.position - Node(Cell(cart)).terrainObject.position).normalized;
        Vector3 p0 = Camera.main.WorldToScreenPoint(from), p1 = Camera.main.WorldToScreenPoint(back);
        Engine.Command("down " + (int)p0.x + " " + (int)p0.y);
        for (int i = 1; i <= 4; i++)
        {
            Vector3 p = Vector3.Lerp(p0, p1, i / 4f);
            Engine.Command("move " + (int)p.x + " " + (int)p.y);
        }
        Engine.Command("up");
        Assert.True(RunUntil(() => Engine.PendingCommands == 0 && Fight(cart).curActionVal == 0 && Idle()));

        var shot = BattleReport.Instance().RoundsList().SelectMany(r => r.lstAttackerCommands).OfType<Ballista2AttackCommand>().Single();
        Assert.Equal(Enumerable.Range(1, 4).Select(i => WorldUtil.GetHexNode(at + HoneyComb.HexNeighbors.neighbours[dir] * i).Index()),
            shot.lstAtomTarget.Select(a => a.idx));
        Assert.True(Life(target) < life);
        Assert.Equal(life - Life(target), -shot.lstAtomTarget.Single(a => a.type == editor_object_type.ARMY).hurtVal);
        var read = new Ballista2AttackCommand(LitJson.JsonMapper.ToObject(shot.Serialize().ToJson()));
        Assert.Equal(shot.lockAttackDir, read.lockAttackDir);
        Assert.Equal(shot.lstAtomTarget.Select(a => a.idx + ":" + a.hurtVal + ":" + a.defNexPosIdx), read.lstAtomTarget.Select(a => a.idx + ":" + a.hurtVal + ":" + a.defNexPosIdx));
    }

    ArmyUnit mine, ally;

    // Level 9950's enemy carts, a catapult and a ballista whose rage rows (anger 9950, 9951) carry the catapult buff (type 7,
    // started at full rage) and the action-down buff (type 3, put on before a shot at full rage), play the enemy's half at
    // full rage: it is filled through the game's rage path (UpdateNuqiVal). With `beside`, the troop first steps beside the
    // ally (on the ballista's line, behind it). The enemy's commands until the half (or `until`) is over.
    System.Collections.Generic.List<ICommand> CartsAtFullRage(bool beside, System.Func<bool> until = null)
    {
        StartBattle(101, 9950);
        mine = Units(HubDataCenter.Instance().AtkCamp).Single(u => Fight(u).belongType == BelongType.Mine);
        ally = Units(HubDataCenter.Instance().AtkCamp).Single(u => u != mine);
        if (beside)
        {
            PlaneHexMap.HexNode to = WorldUtil.GetNeighborNodes(Cell(ally)).Where(n => !PlaneHexMap.WorldArmyUtil.HasArmy(n))
                .OrderBy(n => HoneyComb.HexDistances.Distance(n.position, Node(Cell(mine)).position)).First();
            Touch(mine.behavior.transform.position);
            Touch(to.terrainObject.position);
            Assert.True(RunUntil(() => Cell(mine) == to.Index() && Idle()));
        }
        foreach (ArmyUnit f in Foes())
            f.UpdateNuqiVal(1f);
        Engine.Command("click BattleUI/BottomRightMenu/NextRound");
        Engine.RunFrames(3);
        Engine.Command("click ConfirmDialog(Clone)/Content/Ok");
        Assert.True(RunUntil(until ?? (() => BattleController.Instance().RoundIndex == 2 && Idle()), 60));
        return Enemy();
    }

    static System.Collections.Generic.List<ICommand> Enemy() => BattleReport.Instance().RoundsList().SelectMany(r => r.lstDefencerCommands).ToList();

    [Fact] // The enemy catapult at full rage (its catapult buff on) throws at a troop and every
    // hex around it, so the troop beside it is hurt too; the ballista's first hit stays put, the hex behind it being held
    public void AtFullRageTheCatapultHitsAllAroundItsTarget()
    {
        var commands = CartsAtFullRage(true);
        var thrown = commands.OfType<CatapultAttackCommand>().Single();
        int target = thrown.lstAtomAttack[0].idx;
        Assert.Equal(new[] { target }.Concat(WorldUtil.GetNeighborNodes(target).Select(n => n.Index())), thrown.lstAtomAttack.Select(a => a.idx));
        var hit = thrown.lstAtomAttack.Where(a => a.type == editor_object_type.ARMY).ToList();
        Assert.Equal(new[] { mine, ally }.Select(u => u.GetAttribute<ComAttribute>().clientID).OrderBy(i => i), hit.Select(a => a.clientID).OrderBy(i => i));
        Assert.All(hit, a => Assert.True(a.hurtVal < 0));
        Assert.Equal(-1, commands.OfType<Ballista2AttackCommand>().Single().lstAtomTarget.First(a => a.type == editor_object_type.ARMY).defNexPosIdx);
    }

    [Fact] // The enemy ballista at full rage (its type-3 buff put on before the shot) knocks the first
    // troop on its line one hex on along the line, the next hex being free: in the logic and on the view (once the shot played)
    public void AtFullRageTheBallistaKnocksTheFirstTroopBack()
    {
        var shot = CartsAtFullRage(false, () => Enemy().OfType<Ballista2AttackCommand>().Any() && !BattleController.Instance().commandScheduler.IsBusyNow())
            .OfType<Ballista2AttackCommand>().Single();
        Assert.Contains(shot.dictBuffs[shot.actorID], b => b.id == 20);
        var line = shot.lstAtomTarget;
        int first = line.FindIndex(a => a.type == editor_object_type.ARMY);
        Assert.Equal(line[first + 1].idx, line[first].defNexPosIdx);
        ArmyUnit knocked = HubDataUtil.Get_ArmyUnit(line[first].clientID);
        Assert.Equal(line[first].defNexPosIdx, Cell(knocked));
        Vector2 at = WorldCoordUtil.IdToWorld(Cell(knocked));
        Assert.True(Mathf.Abs(knocked.behavior.transform.position.x - at.x) < 0.01f && Mathf.Abs(knocked.behavior.transform.position.z - at.y) < 0.01f);
    }

    // The first cell (1..4) of the hex line from `from` in direction `dir` that holds an enemy, or 0.
    static int OnLine(HoneyComb.Vector3i from, int dir)
    {
        for (int i = 1; i <= 4; i++)
        {
            PlaneHexMap.HexNode n = WorldUtil.GetHexNode(from + HoneyComb.HexNeighbors.neighbours[dir] * i);
            if (n == null)
                return 0;
            if (Foes().Any(f => Cell(f) == n.Index()))
                return i;
        }
        return 0;
    }
}
