/*
 * Drives the battle rules directly, the way the battle calls them. Each case builds a small hex
 * map with World.CreateGraph from a disc of cube coordinates, places units made as the battle
 * makes them, then calls the search, movement, attack, fog, damage, buff, AoE, mover and
 * command-serialization code and checks worked values. Because xUnit makes a new instance per
 * case, the constructor runs before each one: it loads the tables once per process, prepares a PvE
 * BattleData, and empties the hub, the battle's army and keg collections and the pre-battle data.
 * Dispose empties the hub again. Most state here lives in static singletons such as World,
 * WorldBattle, HubDataCenter and BattleConf, so the shared "Engine" collection keeps these cases
 * from running in parallel with others that touch them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HoneyComb;
using PlaneHexMap;
using UnityEngine.StandIn;
using Xunit;

// RULES jobs: the battle rules driven the way the battle drives them,
// on a small hex map with the shipped tables.
[Collection("Engine")]
public class RulesTests : GameHarness
{
    // A plain ground tile: terrain object of template 5|0101|000 (TRAVERSE, ground 101, no landform).
    private static readonly int Plain = ObjectUtil.GetObjectId(editor_object_type.TERRAIN, 50101000);
    /// <summary>
    /// Reads the singleton on every access, so the helpers and assertions always see the graph the
    /// latest CreateGraph built.
    /// </summary>
    private static World world => World.GetInstance();

    public RulesTests()
    {
        // Tables load only while GeneralTables is null, so later cases reuse the same rows. A row
        // changed in place stays changed for every later case unless it is restored, as the AoE
        // case does in its finally block.
        if (GameConfigSource.GeneralTables == null)
            GameConfigSource.LoadConfigs();
        // Sets up the calculator's tables, which the damage and action-cost checks read.
        CaculatorConf.InitCreateConf();
        // A PvE battle on an ordinary level, as WorldBattle is prepared before the battle scene loads.
        var island = new Planet.WorldIslandData { data = new island_data { Level_player_id = 1001 }, type = Planet.BattleType.PVE };
        // The battle data is prepared first. The clears that follow remove units, armies and kegs
        // that an earlier case in the process left behind.
        WorldBattle.GetInstance().PrepareBattleData(new BattleData(1, island, new attacker_forces()));
        HubDataUtil.Destroy_All();
        WorldBattle.GetInstance().armys.Clear();
        WorldBattle.GetInstance().powerKegs.Clear();
        // Resets the static pre-battle tactics and additions, so a parse or release starts from
        // nothing.
        BattlePrevData.Destroy();
    }

    /// <summary>
    /// Hub units created during a case are dropped before the harness tears down, so the next
    /// case's camps start empty.
    /// </summary>
    public override void Dispose()
    {
        HubDataUtil.Destroy_All();
        base.Dispose();
    }

    // The hexes within radius of the centre, as the map files list them.
    private static List<Vector2i> Disc(int radius) =>
        HexNeighbors.GetRange(Vector3i.zero, radius).Select(h => h.ToVector2i()).ToList();

    /// <summary>
    /// Treats (x, y) as the first two cube coordinates and derives z as -x-y, which keeps x+y+z at
    /// 0. For example, Idx(1, -1) is the cube hex (1, -1, 0) and Idx(0, 3) is (0, 3, -3).
    /// </summary>
    private static int Idx(int x, int y) => WorldUtil.GetIndex(new Vector3i(x, y, -x - y));

    /// <summary>
    /// The node is looked up in the current graph, so this only works after CreateGraph. It changes
    /// the terrain in place for the rest of the case.
    /// </summary>
    private static void Terrain(int x, int y, terrain_type t) => WorldUtil.GetHexNode(Idx(x, y)).setTerrainType(t);

    // A unit as the battle creates it: attributes from the army/fight tables, registered in its camp
    // and on its hex.
    private static ArmyUnit Unit(CArmyType type, int x, int y, bool isAI)
    {
        // Both sides are given BelongType.Mine here; the camp is chosen by isAI below. The object
        // id comes from the army table entry for the type, and the position is the hex index.
        var data = new SUnitData(0, ObjectUtil.GetObjectId(editor_object_type.ARMY, ArmyUtil.GetArmyID(type)), Idx(x, y), BelongType.Mine, isAI);
        data.GeneralClientID(0);
        var factory = new FighttingUnitFactory();
        var unit = new ArmyUnit();
        // The ComAttribute goes in before the FightAttribute. Both are built by the same factory
        // from the same unit data.
        unit.AddAttribute(factory.CreateComAttribute(data));
        unit.AddAttribute(factory.CreateFightAttribute(data, new ZentafenUnitData()));
        (isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp).Add_ArmyUnit(unit);
        // Registers the client id on the hex node, so occupancy-aware code sees the unit there.
        // The move-region case relies on this to keep the enemy's hex out of the region.
        HubDataUtil.SetArmyUnitInHexNode(data.clientID, data.idx);
        return unit;
    }

    [Fact]
    public void BattleGraphIsBuiltFromCubeCoordinates()
    {
        // A radius-2 disc holds 1 + 6 + 12 = 19 hexes. The farthest two are opposite corners, 2 +
        // 2 = 4 apart.
        world.CreateGraph(Disc(2), Plain);

        Assert.Equal(19, world.hexes.Count);
        Assert.Equal(4, world.maxDistanceBetweenAnyTwoHexes);
        HexNode centre = world.hexes[Vector3i.zero];
        Assert.Equal(terrain_type.TRAVERSE, centre.terrainType());
        for (int i = 0; i < 6; i++)
        {
            // Edge direction i from the centre must lead to HexNeighbors.neighbours[i], so
            // NodeEdgeDir order and the neighbour table share one order.
            HexEdge edge = world.graph.GetHexEdge(centre.Index(), (NodeEdgeDir)i);
            Assert.Equal(world.hexes[HexNeighbors.neighbours[i]].Index(), edge.To());
        }
        // Cube (2, 0, -2) is a corner of the disc. Only (1, 0, -1), (2, -1, -1) and (1, 1, -2) of
        // its six neighbours lie inside, so it has 3 edges.
        Assert.Equal(3, world.graph.Edges(Idx(2, 0)).Count);
        foreach (HexNode node in world.hexes.Values)
        {
            Assert.True(world.rect.Contains(node.GetWorldPos()));
            // Converting hex to world and back must return the same hex for every node. The world
            // position must also fall inside the map's rect.
            Assert.Equal(node.position, HexCoordinates.GetHexCoordAt(HexCoordinates.HexToWorld3D(node.position)));
        }
    }

    [Fact]
    public void SeededRandomRepeatsItsSequenceWithinRange()
    {
        IRandomUtil.Init(42);
        // The same seed, 42, must give the same 50 draws.
        var first = Enumerable.Range(0, 50).Select(_ => IRandomUtil.Range(0f, 3f)).ToList();
        IRandomUtil.Init(42);
        var again = Enumerable.Range(0, 50).Select(_ => IRandomUtil.Range(0f, 3f)).ToList();

        Assert.Equal(first, again);
        // The float range never returns its upper bound 3, and the integer range 2..5 stops at 4.
        // The check for a value above 1 guards against draws stuck near the bottom of the range.
        Assert.All(first, v => Assert.InRange(v, 0f, 2.9999f));
        Assert.Contains(first, v => v > 1f);
        Assert.InRange(IRandomUtil.RangeI(2, 5), 2, 4);
    }

    [Fact]
    public void GraphKeepsReverseEdgesAndAStarFindsTheLine()
    {
        // A line of five nodes. Adding each i→i+1 edge also makes i+1→i present, as the next
        // assertion shows.
        var graph = new GraphSparse(false);
        for (int i = 0; i < 5; i++)
            graph.AddNode(new GraphNode(i));
        for (int i = 0; i < 4; i++)
            graph.AddEdge(new GraphEdge(i, i + 1));
        Assert.True(graph.isEdgePresent(3, 2));

        // The edge-cost delegate returns 1 per edge, so the four edges from 0 to 4 cost 4f in
        // total.
        var astar = new Graph_SearchAStar(graph, (ref GraphEdge e, ref GraphSparse g, float cur) => 1f, 0, 4);
        Assert.True(astar.Found());
        Assert.Equal(new List<int> { 0, 1, 2, 3, 4 }, astar.GetPathToTarget());
        Assert.Equal(4f, astar.GetCostToTarget());

        // Removing node 2 also drops the edges that touch it. That cuts the only line, so a new A*
        // search from 0 to 4 finds nothing.
        graph.RemoveNode(2);
        Assert.False(graph.isNodePresent(2));
        Assert.False(graph.isEdgePresent(1, 2));
        Assert.False(new Graph_SearchAStar(graph, (ref GraphEdge e, ref GraphSparse g, float cur) => 1f, 0, 4).Found());
    }

    [Fact]
    public void AreaSearchKeepsTheCheapestRouteThoughItTakesMoreRings()
    {
        // 0-1 costs 5; 0-2-1 costs 1+1; 1-3 costs 1.
        var graph = new GraphSparse(false);
        for (int i = 0; i < 4; i++)
            graph.AddNode(new GraphNode(i));
        graph.AddEdge(new GraphEdge(0, 1));
        graph.AddEdge(new GraphEdge(0, 2));
        graph.AddEdge(new GraphEdge(2, 1));
        graph.AddEdge(new GraphEdge(1, 3));
        // Prices edges by the sum of their ends. Only 0–1 sums to 1 and costs 5; 0–2 (sum 2), 2–1
        // (sum 3) and 1–3 (sum 4) cost 1 each.
        Func<GraphEdge, float> price = e => e.From() + e.To() == 1 ? 5f : 1f;

        var area = new Graph_SearchArea(graph, (ref GraphEdge e, ref GraphSparse g, float cur) => price(e), 0, 5);
        Assert.Equal(new List<int> { 0, 1, 2, 3 }, area.GetSearchAear());
        // Each node stores its cost. Node 1 holds 2 (0→2→1) rather than the direct 5, and node 3
        // holds 2 + 1 = 3, both within the limit of 5.
        Assert.Equal(2f, graph.GetNode(1).cost());
        Assert.Equal(3f, graph.GetNode(3).cost());

        var tree = new Graph_SearchHexTree(graph, (ref GraphEdge e, ref GraphSparse g, float cur) => price(e), 0, 5);
        // BeginSearch must run before GetSearchAear fills the list. With the same prices and
        // limit, the tree search reaches the same four nodes.
        tree.BeginSearch();
        var reached = new List<int>();
        tree.GetSearchAear(reached);
        Assert.Equal(new List<int> { 0, 1, 2, 3 }, reached);
    }

    [Fact] // A hex's terrain gives its colour from the diffuse texture and its height from the height texture
    public void HexSamplesItsTerrainTextures()
    {
        // Builds a 2×2 texture of one colour, so any sample point reads the same red value
        // whatever the filtering.
        Func<float, UnityEngine.Texture2D> flat = r => { var tex = new UnityEngine.Texture2D(2, 2); tex.SetPixels(Enumerable.Repeat(new UnityEngine.Color(r, 0, 0), 4).ToArray()); return tex; };
        var hex = new Hex { Position = new Vector3i(0, 0, 0), def = new HCTerrainDef { diffuse = flat(1f), height = flat(0.75f), mixer = flat(0f) } };
        Hex.Render render;
        Assert.True(hex.GetRender(UnityEngine.Vector2.zero, out render));
        Assert.Equal(1f, render.diffuse.r);
        // The height is not the raw 0.75 sample but that sample passed through Hex.CalcHeight.
        Assert.Equal(Hex.CalcHeight(0.75f), render.height);
    }

    [Fact]
    public void ReachSearchPricesTerrainAndRounds()
    {
        world.CreateGraph(Disc(3), Plain);
        // The mountain is impassable to this search, and the forest costs 2 to enter where a plain
        // costs 1.
        Terrain(1, 0, terrain_type.MOUNTAIN);
        Terrain(1, -1, terrain_type.FOREST);
        ArmyUnit unit = Unit(CArmyType.Roubo, 0, 0, false);

        world.search.BeginSearch(unit.GetAttribute<ComAttribute>().clientID, Idx(0, 0), 3, 3);
        Graph_SearchDijskra search = world.search.search;
        Assert.False(search.HasPathToTarget(Idx(1, 0)));
        // Reaching (2, -1) costs 2 + 1 = 3 through the forest, because (1, 0) is the only other
        // hex next to both ends and it is the mountain.
        Assert.Equal(2f, search.GetCostToTarget(Idx(1, -1)));
        Assert.Equal(3f, search.GetCostToTarget(Idx(2, -1)));
        Assert.Equal(3f, search.GetCostToTarget(Idx(0, 3)));
        // The forest and two plain steps fill the round; the last step starts the next one.
        Assert.Equal(4f, search.GetCostToTarget(Idx(3, -3)));
        // The target (0, 3) costs exactly 3, which is one full round. The flag decides whether
        // that is counted as round 0 or round 1.
        Assert.Equal(0, world.search.GetRoundCount(Idx(0, 3), false));
        Assert.Equal(1, world.search.GetRoundCount(Idx(0, 3), true));
        float cost;
        // The returned path starts with the unit's own hex.
        Assert.Equal(new List<int> { Idx(0, 0), Idx(1, -1), Idx(2, -1) }, world.search.GetPathToTarget(Idx(2, -1), out cost));
    }

    [Fact]
    public void AiSearchPicksTilesAroundEachEnemy()
    {
        world.CreateGraph(Disc(3), Plain);
        // The archer stands three hexes from the enemy at (3, 0).
        ArmyUnit archer = Unit(CArmyType.Gongjianshou, 0, 0, false);
        ArmyUnit enemy = Unit(CArmyType.Roubo, 3, 0, true);
        int enemyID = enemy.GetAttribute<ComAttribute>().clientID;

        world.search.BeginSearch(archer.GetAttribute<ComAttribute>().clientID, Idx(0, 0), 3, 3);
        // Range 1..2 around the enemy: the nearest free tile costs one step.
        int far = world.search.GetClosetFarIndex(enemyID);
        // For example, (1, 0) is one plain step from the archer and 2 from the enemy, so the best
        // far tile costs 1.
        Assert.Equal(1f, world.search.search.GetCostToTarget(far));
        Assert.Equal(2, WorldCoordUtil.GetDistance(far, Idx(3, 0)));
        Assert.Equal(1, WorldCoordUtil.GetDistance(world.search.GetEnemyClosetNearIndex(enemyID), Idx(3, 0)));
        Assert.Contains(enemyID, WorldAttackUtil.GetCanAttackEnemys(Idx(0, 0), world.search));
    }

    [Fact]
    public void MoveRegionStopsAtEnemiesAndObstacles()
    {
        world.CreateGraph(Disc(3), Plain);
        // The lake hex and the enemy's hex are both left out of the move region.
        Terrain(-1, 0, terrain_type.LAKE);
        ArmyUnit unit = Unit(CArmyType.Roubo, 0, 0, false);
        Unit(CArmyType.Roubo, 2, -1, true);
        int id = unit.GetAttribute<ComAttribute>().clientID;

        List<int> region = WorldMoveUtil.GetRegionMove(id, Idx(0, 0), 3);
        Assert.DoesNotContain(Idx(-1, 0), region);
        Assert.DoesNotContain(Idx(2, -1), region);
        // (-2, 3) is three plain steps away with no enemy next to it along the way, so the whole
        // action reaches it.
        Assert.Contains(Idx(-2, 3), region);
        // (1,0) and (2,0) both touch the enemy: sliding from one to the other spends all the action.
        Assert.Equal(1f, WorldUtil.GetHexNode(Idx(1, 0)).cost());
        Assert.Equal(3f, WorldUtil.GetHexNode(Idx(2, 0)).cost());
        // (3, 0) is three hexes away but can only be reached through (2, 0), which already costs
        // the full 3.
        Assert.DoesNotContain(Idx(3, 0), region);
        // (3, -1) is within three steps, but its only neighbours two steps from the start are (2,
        // 0), which costs 3, and the enemy's own hex. It cannot be reached.
        Assert.False(WorldMoveUtil.TargetAllowMove(id, Idx(0, 0), Idx(3, -1), 3));
        Assert.True(WorldMoveUtil.TargetInMove(id, Idx(0, 0), Idx(2, -1), 3));
        // The enemy's hex lies within the move range, but a unit is not allowed to move onto it.
        Assert.False(WorldMoveUtil.TargetAllowMove(id, Idx(0, 0), Idx(2, -1), 3));
    }

    [Fact]
    public void PathsAreMadeWithinTheActionLeft()
    {
        world.CreateGraph(Disc(3), Plain);
        Terrain(1, 0, terrain_type.MOUNTAIN);
        ArmyUnit unit = Unit(CArmyType.Roubo, 0, 0, false);
        int id = unit.GetAttribute<ComAttribute>().clientID;

        float cost = 0;
        // Goes around the mountain, for example (0, 0)→(1, -1)→(2, -1)→(2, 0). That is 3 plain
        // steps, and the 4 listed nodes include the start.
        List<int> path = WorldPathUtil.GetPathToTarget(id, Idx(0, 0), Idx(2, 0), ref cost);
        Assert.Equal(Idx(2, 0), path.Last());
        Assert.Equal(4, path.Count);
        Assert.Equal(3f, cost);
        Assert.DoesNotContain(Idx(1, 0), path);

        world.search.BeginSearch(id, Idx(0, 0), 3, 3);
        // Unlike WorldPathUtil, this path starts at the first step and leaves out the unit's hex.
        // It reads the search begun on the line above, so that search must run first.
        path = PathUtil.MakePath(id, Idx(0, 2), ref cost);
        Assert.Equal(new List<int> { Idx(0, 1), Idx(0, 2) }, path);
        // Round the mountain (3,0) is four steps away: out of this round's reach.
        Assert.Null(PathUtil.MakePath(id, Idx(3, 0), ref cost));
    }

    [Fact]
    public void RangesAreRingsAndOutlinesCloseRoundThem()
    {
        world.CreateGraph(Disc(3), Plain);

        // A radius of 1.5 yields 19 hexes, the size of a radius-2 disc (1 + 6 + 12).
        Assert.Equal(19, WorldRegionUtil.GetRegionLos(Idx(0, 0), 1.5f).Count);
        List<int> band = WorldAttackUtil.GetRegionAttackByIndex(Idx(0, 0), 1.5f, 3f);
        // The band from 1.5 to 3 holds rings 2 and 3: 12 + 18 hexes at distances 2 to 3.
        Assert.Equal(12 + 18, band.Count);
        Assert.All(band, i => Assert.InRange(WorldCoordUtil.GetDistance(Idx(0, 0), i), 2, 3));
        // The cube distance is the largest coordinate difference: |3 - (-3)| = 6.
        Assert.Equal(6, HexDistances.Distance(new Vector3i(-3, 0, 3), new Vector3i(3, 0, -3)));

        // The outline of the 7 hexes round the centre passes its 18 outer corners, each once.
        List<UnityEngine.Vector2> outline = WorldRegionUtil.GetLosRegionVertex(Vector3i.zero, 1);
        Assert.Equal(18, outline.Count);
        Assert.Equal(18, outline.Distinct().Count());
    }

    [Fact]
    public void FogOpensByVisionAndFollowsMoves()
    {
        world.CreateGraph(Disc(3), Plain);
        IBtInitializer.SetInitializerType(InitType.Normal);
        ISetter.Unload();
        // The fog system needs a frame to start before its fog is reset.
        var fog = new UnityEngine.GameObject("battle").AddComponent<PlaneFowSystem>();
        Engine.Frame();
        WorldFogUtil.ResetFog();
        ArmyUnit scout = Unit(CArmyType.Zhenchabing, 0, 0, false);
        ComAttribute ca = scout.GetAttribute<ComAttribute>();
        FightAttribute fa = scout.GetAttribute<FightAttribute>();

        ISetter.Setter().Set_ArmyUnitFieldsofViewOnBehavior(ca, fa, fa.curVision, true);
        Assert.True(WorldFogUtil.IsVisible(Idx(3, -3)));
        // The old hex goes into lastPosIdx before curPosIdx changes, so the next call can clear
        // the old view as well as open the new one.
        ca.lastPosIdx = ca.curPosIdx;
        ca.curPosIdx = Idx(-3, 0);
        fa.curVision = 1;
        ISetter.Setter().Set_ArmyUnitFieldsofViewOnBehavior(ca, fa, 4, true);
        // Losing sight of a hex leaves it explored.
        Assert.False(WorldFogUtil.IsVisible(Idx(3, -3)));
        Assert.True(WorldFogUtil.IsExplored(Idx(3, -3)));
        // From (-3, 0) with vision 1, (-2, 0) is one hex away and visible, while (-1, 0) is two
        // away and stays hidden.
        Assert.True(WorldFogUtil.IsVisible(Idx(-2, 0)));
        Assert.False(WorldFogUtil.IsVisible(Idx(-1, 0)));
    }

    [Fact]
    public void DamageFollowsRestraintTerrainAndCounterTables()
    {
        world.CreateGraph(Disc(2), Plain);
        ArmyUnit rider = Unit(CArmyType.Qibing, 0, 0, false);
        ArmyUnit footman = Unit(CArmyType.Roubo, 1, 0, true);
        FightAttribute rf = rider.GetAttribute<FightAttribute>(), ff = footman.GetAttribute<FightAttribute>();
        // Restraint works one way only: cavalry restrains melee, not the reverse.
        Assert.True(StrategyHelper.IsRestrain(rf, ff));
        Assert.False(StrategyHelper.IsRestrain(ff, rf));

        float hurt = 0, self = 0;
        CaculatorEx.CaculateHurtValue(rider, footman, 0.5f, ref hurt, ref self);
        // attack: random min..max x cavalry-over-melee 1.5 x cavalry attack factor 1.1 x plain ground 1
        Assert.InRange(hurt, rf.minAttackVal * 1.5f * 1.1f, rf.maxAttackVal * 1.5f * 1.1f);
        // counter: random min..max x 0.5 x defence factors of their own tables (0.5 and 0.3)
        Assert.InRange(self, ff.minAttackVal * 0.5f * 0.5f * 0.3f - 0.001f, ff.maxAttackVal * 0.5f * 0.5f * 0.3f);
        // An attack spends the footman's whole action and one less of the rider's.
        rf.curActionVal = ff.curActionVal = 3;
        Assert.Equal(3f, Caculator.CalAttackAction(footman));
        Assert.Equal(2f, Caculator.CalAttackAction(rider));

        // Moves take the table's step time, halved while the battle is sped up.
        BattleConf.InitCreateConf();
        Assert.Equal(0.3f, BattleConf.GetPerMoveTime());
        BattleConf.SetAcceActive(true);
        Assert.Equal(0.15f, BattleConf.GetPerMoveTime());
        // BattleConf is static. Speed-up is switched off again so later cases see the normal step
        // time.
        BattleConf.SetAcceActive(false);

        Terrain(1, 0, terrain_type.FOREST);
        // With both lives at 1, any hit would be fatal to either side. This sets up the rule that
        // the attacker keeps 1.
        footman.GetAttribute<ComAttribute>().lifeValue = 1;
        rider.GetAttribute<ComAttribute>().lifeValue = 1;
        CaculatorEx.CaculateHurtValue(rider, footman, 0.5f, ref hurt, ref self);
        // The forest under the defender adds a factor of 0.8 to the attacker's damage range.
        Assert.InRange(hurt, rf.minAttackVal * 1.5f * 1.1f * 0.8f, rf.maxAttackVal * 1.5f * 1.1f * 0.8f);
        // Both would die: the attacker is left with 1.
        Assert.Equal(0f, self);
    }

    [Fact]
    public void BuffsApplyTickAndExpire()
    {
        world.CreateGraph(Disc(2), Plain);
        ArmyUnit unit = Unit(CArmyType.Roubo, 0, 0, false);
        ArmyUnit target = Unit(CArmyType.Roubo, 1, 0, true);
        FightAttribute fa = unit.GetAttribute<FightAttribute>();
        unit.nuQiSkill = new NativeNuQiSkill(unit, 101);

        fa.nuqiVal = 0.5f;
        // At half rage (0.5) the rage skill adds no buff.
        unit.nuQiSkill.GeneralPrevBuffs(unit, target);
        Assert.Equal(0f, fa.attackFactorBuffVal);
        fa.nuqiVal = 1f;
        unit.nuQiSkill.GeneralPrevBuffs(unit, target);
        // At full rage (1) it adds 0.2 to the attack factor, compared to three decimal places.
        Assert.Equal(0.2f, fa.attackFactorBuffVal, 3);
        // The target's action drops by one and its current action follows the lower limit.
        Assert.Equal(2f, target.GetAttribute<FightAttribute>().limitActionVal);
        Assert.Equal(2f, target.GetAttribute<FightAttribute>().curActionVal);

        // A one-round buff lasts the round it came in and goes at the next.
        unit.nuQiSkill.Run();
        Assert.Equal(0.2f, fa.attackFactorBuffVal, 3);
        unit.nuQiSkill.Run();
        Assert.Equal(0f, fa.attackFactorBuffVal);
        Assert.Null(unit.nuQiSkill.GetBuffs());
        // A cell effect of round count -1 (buff 26) never counts down.
        var cells = new GlobalBuffs();
        cells.dictBuffs[Idx(0, 0)] = new List<Buff> { new Buff(26) };
        // Two Run calls would have expired any buff that counts down from one or two rounds. Buff
        // 26 must still be valid afterwards.
        cells.Run();
        cells.Run();
        Assert.True(cells.dictBuffs[Idx(0, 0)].Single().IsValid());

        // The clone keeps the base values and its own buffs once.
        fa.FlushLimitIncActionBuffVal(2);
        fa.curActionVal = fa.limitActionVal;
        FightAttribute copy = (FightAttribute)fa.Clone();
        Assert.Equal(fa.limitActionVal, copy.limitActionVal);
        Assert.Equal(fa.curActionVal, copy.curActionVal);
    }

    [Fact]
    public void TowersMarkTheirReloadAndTheFallenCastleEndsTheBattle()
    {
        world.CreateGraph(Disc(2), Plain);
        IBtInitializer.SetInitializerType(InitType.Normal);
        // The pool and the battle scene prefab are set up, and a frame is run, before any building
        // unit is created.
        Scene.GetPool();
        UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("Scenes/Battle"));
        Engine.Frame();
        // The castle and an arrow tower as WorldBattle loads the island's buildings.
        ArmyUnit castle = HubDataUtil.Create_ArmyUnit(new SUnitData(1, ObjectUtil.GetObjectId(editor_object_type.BUILDING, 101), Idx(0, 0), BelongType.StaticFacility, true));
        ArmyUnit tower = HubDataUtil.Create_ArmyUnit(new SUnitData(2, ObjectUtil.GetObjectId(editor_object_type.BUILDING, 1101), Idx(1, 0), BelongType.StaticFacility, true));
        Assert.IsType<CastleBehavior>(castle.behavior);
        Assert.IsType<ArcherTowerBehavior>(tower.behavior);
        // DoAdapter and the three frames after it give each building its scene objects.
        castle.DoAdapter();
        tower.DoAdapter();
        Engine.RunFrames(3);

        tower.behavior.SetVisible(true);
        // A reload of two rounds puts an attackerCD marker two levels below the tower. Its label
        // shows the localized loading text, and its tick text becomes ".." within 60 frames.
        tower.behavior.SetRoundsCDforAttack(2);
        Engine.RunUntil(() => UnityEngine.GameObject.Find("attackerCD") != null, 30);
        var cd = UnityEngine.GameObject.Find("attackerCD").GetComponentInChildren<TowerAttackCD>();
        Assert.Equal(tower.behavior.transform, cd.transform.parent.parent);
        Assert.Equal(I2.Loc.ScriptLocalization.Get("Tower/LoadingBullet"), cd.labelText.text);
        Assert.True(Engine.RunUntil(() => cd.labelTick.text == "..", 60));

        int result = 0;
        // The instance's hash code is the listener key, and the handler copies the finish event's
        // result.
        BattleController.Instance().eventSys.RegisterEvent((int)BEvent.BEvent_GameFinished, GetHashCode(), a => result = (int)a.argumets["result"]);
        // The report is started before the controller, so the battle has a report to finish into.
        BattleReport.Instance().InitStart(1);
        BattleController.Instance().Start(true);
        castle.behavior.Destroy(true, 0, true);
        // Destroying the castle stops the controller at once, before the finish event arrives.
        Assert.False(BattleController.Instance().isActive);
        Engine.RunUntil(() => result != 0, 600);
        Assert.Equal(1, result);
        // The destroyed castle sinks below y = -1.
        Assert.True(castle.behavior.transform.position.y < -1f);
    }

    [Fact]
    public void AnimationCommandFollowsTheRequestedState()
    {
        var model = new UnityEngine.GameObject("soldier");
        var animator = model.AddComponent<UnityEngine.Animator>();
        var fsm = model.AddComponent<ActionFSM>();
        Engine.Frame();
        // After one frame the animator's TransCommand is 1.
        Assert.Equal(1, animator.GetInteger("TransCommand"));

        fsm.DoActionState(ActionFSM.ActionState.Attack);
        Assert.Equal(3, animator.GetInteger("TransCommand"));
        // The run request with 0.5 delay leaves the animator on attack (3) for the next frame. At
        // 1/30 s per frame, 0.5 s is about 15 frames, inside the 30 allowed for it to switch to
        // run (2).
        fsm.DoActionState(ActionFSM.ActionState.Run, 0.5f);
        Engine.Frame();
        Assert.Equal(3, animator.GetInteger("TransCommand"));
        Engine.RunUntil(() => animator.GetInteger("TransCommand") == 2, 30);
        Assert.Equal(ActionFSM.ActionState.Run, fsm.state);

        // A state the animator already plays is not asked for again.
        animator.Play("Death");
        animator.SetInteger("TransCommand", 0);
        fsm.DoActionState(ActionFSM.ActionState.Death);
        Assert.Equal(0, animator.GetInteger("TransCommand"));
    }

    [Fact]
    public void ArchersCannotShootOverHigherGround()
    {
        world.CreateGraph(Disc(3), Plain);
        var range = new ArcherAttackRange();
        Assert.True(range.targetAllowAttack(Idx(0, 0), Idx(0, 2)));

        Terrain(0, 1, terrain_type.FOREST);
        Assert.False(range.targetAllowAttack(Idx(0, 0), Idx(0, 2)));
        // A forest on (0, 1) blocks a shot over it to (0, 2), but not a shot at the forest hex
        // itself.
        Assert.True(range.targetAllowAttack(Idx(0, 0), Idx(0, 1)));
        // From the forest's own height its barrier no longer blocks.
        Terrain(0, 0, terrain_type.FOREST);
        Assert.True(range.targetAllowAttack(Idx(0, 0), Idx(0, 2)));
        // The attack region never includes the archer's own hex.
        Assert.DoesNotContain(Idx(0, 0), range.getAttackRegion(Idx(0, 0)));
    }

    [Fact]
    public void UnitsStandUpWithSoldiersThatFollowTheirStates()
    {
        world.CreateGraph(Disc(2), Plain);
        IBtInitializer.SetInitializerType(InitType.Normal);
        Scene.GetPool();
        UnityEngine.Object.Instantiate(UnityEngine.Resources.Load<UnityEngine.GameObject>("Scenes/Battle"));
        Engine.Frame();
        var data = new SUnitData(0, ObjectUtil.GetObjectId(editor_object_type.ARMY, ArmyUtil.GetArmyID(CArmyType.Roubo)), Idx(0, 0), BelongType.Mine, false);
        ArmyUnit unit = HubDataUtil.Create_ArmyUnit(data);
        // A melee army unit gets a CommonBehavior.
        Assert.IsType<CommonBehavior>(unit.behavior);

        unit.DoAdapter();
        Engine.RunFrames(3);
        List<Soldier> soldiers = unit.behavior.director3D.lstAllSoldiers;
        // After DoAdapter and three frames, this unit stands up with 12 soldiers, each starting
        // idle.
        Assert.Equal(12, soldiers.Count);
        Soldier soldier = soldiers[0];
        Assert.Equal(SoldierState.IDLE, soldier.stateMachine.GetCurState());
        soldier.DoMoveState();
        Engine.Frame();
        // Moving sets the soldier animator's TransCommand to 2.
        Assert.Equal(2, soldier.trans.GetComponent<UnityEngine.Animator>().GetInteger("TransCommand"));
        soldier.DoDeathState();
        // A hurt that comes after death does not pull the soldier out of the death state.
        soldier.DoHurtState();
        Assert.Equal(SoldierState.DEATH, soldier.stateMachine.GetCurState());
        Assert.True(soldier.bRealforDeath);
    }

    [Fact] // Each command type's JSON ("oi", "e", "di" and its own keys, buffs and AoE included) reads back into the same command;
    // one without "di" reads back with no dependencies
    public void CommandsRoundTripThroughTheirJson()
    {
        world.CreateGraph(Disc(2), Plain);
        var atoms = new List<AtomAttack> { new AtomAttack(3, 4, Idx(1, 0), 1, editor_object_type.ARMY, -20, 0.1f, 0.2f) };
        var attack = new AttackCommand(1, 2, 0.25f, false) { aoeData = new AoeData() };
        attack.aoeData.Add(3, Idx(1, 0), -5, 0.1f);
        var commands = new List<ICommand>
        {
            new MoveCommand(1, Idx(0, 2), new List<int> { Idx(0, 1), Idx(0, 2) }, null, 2f, false), attack, new MergeCommand(1, 2, 30, 1f),
            new BallisaAttackCommand(1, atoms, new List<UnityEngine.Vector3> { UnityEngine.Vector3.forward }, 1f, 0.5f, 0.1f), new BackTrapCommand(1, Idx(0, 0), 1f),
            new RetrateBackCommand(1), new CatapultAttackCommand(1, 1f, new UnityEngine.Vector3(1, 0, 2), atoms),
            new Ballista2AttackCommand(1, UnityEngine.Vector3.forward, UnityEngine.Vector3.right, 1f, 0.5f), new RoundReadyCommand(0.1f, 0.01f),
            new BlazeCommand(1, 101, -20, 0.1f), new GenArmyCommand(1, 9, 100000101, 0, Idx(0, 1), true),
            new TraTriCommand(1, new TriData(7, 400000101, 5, 0, Idx(0, 1), -30, -30, 0), 1f),
            new DisTraTriCommand(1, 1f, new List<BTriData> { new BTriData(400000101, Idx(0, 1), 1, 1) }), new SwapCommand(1, 2, Idx(0, 0), Idx(1, 0), 1f, 1f),
        };
        // The attack depends on the move, so at least one command writes a non-empty dependency
        // list.
        commands[1].lstIdDepends.Add(commands[0].Id);
        foreach (ICommand command in commands)
        {
            string json = command.Serialize().ToJson();
            ICommand back = new ReportCmdConvert().Convert(LitJson.JsonMapper.ToObject(json));
            Assert.Equal(command.Id, back.Id);
            // The re-read command is written again and compared as text, so a field dropped by
            // either the writer or the reader shows up as a difference.
            Assert.Equal(json, back.Serialize().ToJson());
        }
        // The 14 samples must cover every CommandType. A new command type with no sample here
        // fails this check.
        Assert.Equal(Enum.GetValues(typeof(CommandType)).Length, commands.Select(c => c.type).Distinct().Count());
        Assert.Equal(new List<int> { 1 }, new ReportCmdConvert().Convert(commands[4].Serialize()).GetRelations()); // the troop knocked back
        // The attack's dependency on the move's id survives the round trip.
        Assert.Equal(new List<int> { commands[0].Id }, ((AttackCommand)new ReportCmdConvert().Convert(attack.Serialize())).lstIdDepends);
        LitJson.JsonData noDepends = commands[0].Serialize();
        ((System.Collections.IDictionary)noDepends).Remove("di"); // a save with no dependencies may lack "di"
        Assert.Empty(new ReportCmdConvert().Convert(noDepends).lstIdDepends);
    }

    [Fact] // An island level's battle takes the enemy's tactics from its level row and the player's from the server; the dump's
    // "m", "e", "a", "d" read back the same; the tutorial's battle carries its level's gold (plus the attack cost), wood and stone
    public void PreBattleDataComesFromTheLevelAndReadsBackFromTheDump()
    {
        var mine = new List<tactics_data> { new tactics_data { Tactics_type = (int)TacticType.Combined, Tactics_value = 1 } };
        var island = new Planet.WorldIslandData { data = new island_data { Level_player_id = 1001 }, type = Planet.BattleType.PVE };
        var pve = new pve_battle_data { Attacker_tactics = mine, Attacker_addition = new attacker_addition { Construction_damage = 25 } };
        // Releasing the args fills BattlePrevData's static tactics and additions from the level
        // row and the given PvE data.
        new BSHandlerArgs(new BattleData(1, island, new attacker_forces(), pve), InitType.Normal).ReleaseInitPrevData();
        Assert.Equal(new[] { TacticType.Donard, TacticType.Combined, TacticType.Garrison }, BattlePrevData.mEnemyTacticsData.Select(t => (TacticType)t.Tactics_type));
        Assert.False(BattlePrevData.ContainsTactics((int)TacticType.Donard, true));
        string tactics = BattlePrevData.TacticstoJsonData().ToJson(), additions = BattlePrevData.AdditionalToJsonData().ToJson();
        // The data is cleared before parsing, so the read-back starts empty and must rebuild the
        // same JSON by itself.
        BattlePrevData.Destroy();
        BattlePrevData.ParseTacticsJsonData(LitJson.JsonMapper.ToObject(tactics));
        BattlePrevData.ParseAdditionalJsonData(LitJson.JsonMapper.ToObject(additions));
        Assert.Equal(tactics, BattlePrevData.TacticstoJsonData().ToJson());
        Assert.Equal(25, BattlePrevData.mAttacker_addition.Construction_damage);
        // An attacker addition section the PvE data never filled is written as zeros.
        Assert.Contains("\"d\":{\"c\":0,\"t\":0}", additions);

        // The tutorial battle's resources are read with the player at level 2.
        DataManager.Instance().Player = new Player { Level = 2 };
        new NewbiewBSHanderArgs(601, 2001).GetArgs().ReleaseInitPrevData();
        island_data tutorial = WorldBattle.GetInstance().battleData.island.data;
        Assert.Equal(new[] { 100 + 40, 100, 0 }, new[] { tutorial.Gold, tutorial.Wood, tutorial.Stone });
    }

    [Fact] // The fight row's AoE picks ring slots counted from the attacker's side, a line behind the defender or random
    // neighbours; each enemy hit loses life and gains rage in AoeData, other cells are listed empty; rage AoE waits for full rage
    public void AoeHitsTheCellsItsFightRowNames()
    {
        world.CreateGraph(Disc(3), Plain);
        // The attacker stands at (1, 0) and the defender at (0, 0). The three other enemies sit
        // beside the attacker, behind the defender, and one further hex behind.
        ArmyUnit attacker = Unit(CArmyType.Roubo, 1, 0, false), defender = Unit(CArmyType.Roubo, 0, 0, true);
        ArmyUnit side = Unit(CArmyType.Roubo, 1, -1, true), back = Unit(CArmyType.Roubo, -1, 0, true), far = Unit(CArmyType.Roubo, -2, 0, true);
        var row = GameConfig.GeneralConfig[ConfigTableName.Fight][attacker.GetAttribute<FightAttribute>().fightID.ToString()];
        // Writes the AoE type, slots and trigger into the shared fight row, then runs General for
        // the attacker's hex. Every call sees the row as last written.
        Func<AoeT, string, int, AoeData> aoe = (type, ran, tri) =>
        {
            row[Fight_Temp.aoe_type] = ((int)type).ToString();
            row[Fight_Temp.aoe_ran] = ran;
            row[Fight_Temp.aoe_tri] = tri.ToString();
            return AoeGeneral.General(attacker, defender, Idx(1, 0), 0.5f);
        };
        try
        {
            // Slots 1 and 3 clockwise from the attacker's side: the enemy beside it and the one behind the defender.
            int life = side.GetAttribute<ComAttribute>().lifeValue;
            AoeData ring = aoe(AoeT.Anger_AssignSplat, "[1,3]", 0);
            Assert.Equal(new[] { side, back }.Select(u => u.GetAttribute<ComAttribute>().clientID), ring.lstAoeitems.Select(i => i.unitID));
            Assert.All(ring.lstAoeitems, i => Assert.True(i.hurtVal < 0 && i.nuqiVal > 0));
            // The AoE takes life at once, so the side unit's life drops by its item's hurtVal.
            Assert.Equal(life + ring.lstAoeitems[0].hurtVal, side.GetAttribute<ComAttribute>().lifeValue);
            // Two cells in a line from the defender, slot 3 (away from the attacker).
            Assert.Equal(new[] { Idx(-1, 0), Idx(-2, 0) }, aoe(AoeT.Anger_AssignBunch, "[3,2]", 0).lstAoeitems.Select(i => i.idxPos));
            AoeData random = aoe(AoeT.Normal_RanSplat, "[4]", 0);
            Assert.Equal(4, random.lstAoeitems.Count);
            // "[4]" picks four random hexes, each one step from the defender.
            Assert.All(random.lstAoeitems, i => Assert.Equal(1, HexDistances.Distance(WorldUtil.GetHexNode(i.idxPos).position, Vector3i.zero)));
            // The attacker's rage is never raised here, so a rage-triggered AoE yields null.
            Assert.Null(aoe(AoeT.Anger_AssignSplat, "[1,3]", 1));
        }
        finally
        {
            // The finally block writes "0", "[]" and "0" back into the row, which stays shared for
            // the rest of the process.
            row[Fight_Temp.aoe_type] = "0";
            row[Fight_Temp.aoe_ran] = "[]";
            row[Fight_Temp.aoe_tri] = "0";
        }
    }

    [Fact] // A unit's mover goes through its path nodes at 3 units a second times the scale, then calls its finish once
    public void MoverFollowsItsPathAtItsSpeedAndFinishesOnce()
    {
        var mover = new UnityEngine.GameObject("unit").AddComponent<UnitController>();
        int finished = 0, nodes = 0;
        // Counts the final finish and each path-node arrival separately.
        mover.SetMovingFinishedCallback(a => finished++);
        mover.SetPathNodeMovingFinishedCallback(a => nodes++);
        mover.InitSet(new List<UnityEngine.Vector3> { new UnityEngine.Vector3(3, 0, 0), new UnityEngine.Vector3(3, 0, 3) }, new UnityEngine.Vector3(-10000f, -10000f, -10000f), true);
        mover.DoStart(2f);
        Engine.RunFrames(16); // a frame to start, then 15 frames of 1/30 s at 6 units a second
        // At 3 units the mover has reached the first node, but the second remains, so the finish
        // has not fired.
        Assert.Equal(3f, mover.transform.position.x, 3);
        Assert.Equal(0, finished);
        // Thirty more frames is one second, or 6 units at scale 2, more than the 3 left to (3, 0,
        // 3).
        Engine.RunFrames(30);
        Assert.Equal(new UnityEngine.Vector3(3, 0, 3), mover.transform.position);
        Assert.Equal(1, finished);
        // The node callback fires once per path node, and the finish fires only once.
        Assert.Equal(2, nodes);
    }
}
