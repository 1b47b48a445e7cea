/*
 * Runs a Dijkstra search from one unit's cell and caches, for each opposing unit, where the
 * searching unit could move to get close to it or to attack it. BeginSearch must come first. It
 * writes the unit, source, limit and current value into static helper fields that cost code reads
 * (HexMapAlgorithms.Search reads DataAssits.mSource and mUnitID), resets the pre-search data, lets
 * the caller adjust it, and then runs the search. Outside Once mode it then rebuilds four
 * dictionaries keyed by client ID, which the getters read; the dictionary indexer throws for an ID
 * the last rebuild did not cover.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using HoneyComb;
using PlaneHexMap;

public class GraphSearch
{
    private int unitID;
    public int iSource;
    private float fLimit;
    private float fCur;

    public Graph_SearchDijskra search;
    GraphSparse graph;
    /// <summary>
    /// Keyed by enemy client ID: the cheapest cell from which to attack that enemy, or -1 if none.
    /// </summary>
    Dictionary<int, int> mEnemyClosetFarIndexs = new Dictionary<int, int>();
    /// <summary>
    /// Keyed by enemy client ID: every cell in that enemy's attack region that GetClosetFarIndex
    /// accepted.
    /// </summary>
    Dictionary<int, List<int>> FarRegion = new Dictionary<int, List<int>>();
    /// <summary>
    /// Keyed by enemy client ID: the cheapest reachable cell close to that enemy, or -1.
    /// </summary>
    Dictionary<int, int> mEnemyClosetNearIndexs = new Dictionary<int, int>();
    /// <summary>
    /// Keyed by client ID of the other units on the searcher's own side: the cheapest reachable
    /// cell close to each.
    /// </summary>
    Dictionary<int, int> mHomeClosetNearIndexs = new Dictionary<int, int>();
    /// <summary>
    /// Uses Loop mode; PathFindDijskra.Search supplies the cost of each edge.
    /// </summary>
    public GraphSearch(GraphSparse graph)
    {
        this.graph = graph;
        Graph_SearchDijskra.EdgeCostHandler handler = PathFindDijskra.Search;
        search = new Graph_SearchDijskra(graph, handler, Graph_SearchDijskra.SearchMode.Loop);
    }

    public GraphSearch(GraphSparse graph, Graph_SearchDijskra.SearchMode mode)
    {
        this.graph = graph;
        Graph_SearchDijskra.EdgeCostHandler handler = PathFindDijskra.Search;
        search = new Graph_SearchDijskra(graph, handler, mode);   
    }

    public int GetClosetFarIndex(int unitID)
    {
        return mEnemyClosetFarIndexs[unitID];
    }

    public int GetEnemyClosetNearIndex(int unitID)
    {
        return mEnemyClosetNearIndexs[unitID];
    }

    public int GetHomeClosetNearIndex(int unitID)
    {
        return mHomeClosetNearIndexs[unitID];
    }

    public List<int> GetFarRegion(int unitID)
    {
        return FarRegion[unitID];
    }

    public Dictionary<int, List<int>> GetFarRegion()
    {
        return FarRegion;
    }

    public void BeginSearch(int unitID, int iSource, float fLimit, float fCur, OnVoidHandler<PreResearchStrategy> setPresearch = null)
    {
        this.unitID = unitID;
        this.iSource = iSource;
        this.fLimit = fLimit;
        this.fCur = fCur;
        //先给算法数据赋值
        DataAssits.UpdateEnemys(unitID);
        DataAssits.mUnitID = unitID;
        DataAssits.mSource = iSource;
        PathFindDijskraAssists.mLimit = fLimit;
        PathFindDijskraAssists.mCur = fCur;
        
        //初始化预搜索数据
        PathFindDijskraAssists.ResetPresearchData();
        // The callback sees the freshly reset pre-search object before the search runs, so any
        // settings it makes apply to this search.
        if (setPresearch != null)
        {
            setPresearch(PathFindDijskraAssists.preResearch);
        }
        // The static fields above must be set before this call, because cost code reads them while
        // the search runs.
        search.Search(iSource, fLimit, fCur);

        // Once mode keeps the previous caches untouched, so the getters may return data from an
        // earlier search.
        if (search.searchMode == Graph_SearchDijskra.SearchMode.Once)
        {
            return;
        }

        mEnemyClosetFarIndexs.Clear();
        mEnemyClosetNearIndexs.Clear();
        mHomeClosetNearIndexs.Clear();
        FarRegion.Clear();
        Vector3i source_vectori = WorldUtil.GetHexNode(iSource).position;
        ArmyUnit sourceArmy = HubDataUtil.Get_ArmyUnit(unitID);
        ComAttribute sourceCom = sourceArmy.GetAttribute<ComAttribute>();
        FightAttribute sourceFight = sourceArmy.GetAttribute<FightAttribute>();
        // The isAI flag is negated, so this loop covers the opposite side.
        foreach (KeyValuePair<int, ArmyUnit> one in HubDataUtil.Get_DictArmyUnits(!sourceArmy.GetAttribute<ComAttribute>().isAI))
        {
            ArmyUnit enemyArmy = one.Value;
            ComAttribute enemyCom = enemyArmy.GetAttribute<ComAttribute>();
            FightAttribute enemyFight = enemyArmy.GetAttribute<FightAttribute>();

            mEnemyClosetNearIndexs[enemyCom.clientID] = GetClosetNearIndex(iSource, enemyCom.curPosIdx, sourceFight.armyType, sourceFight.minAttackRan, sourceFight.maxAttackRan);
            List<int> tmpFarRegion = new List<int>();
            // Each enemy gets a fresh list, which GetClosetFarIndex fills with the cells it
            // accepts.
            mEnemyClosetFarIndexs[enemyCom.clientID] = GetClosetFarIndex(tmpFarRegion, iSource, enemyCom.curPosIdx, sourceFight.armyType, sourceFight.minAttackRan, sourceFight.maxAttackRan);
            FarRegion[enemyCom.clientID] = tmpFarRegion;
            
        }
        foreach (KeyValuePair<int, ArmyUnit> one in HubDataUtil.Get_DictArmyUnits(sourceArmy.GetAttribute<ComAttribute>().isAI))
        {
            ArmyUnit homeArmy = one.Value;
            // A reference comparison skips the searching unit itself.
            if (sourceArmy == homeArmy)
            {
                continue;
            }
            ComAttribute homeCom = homeArmy.GetAttribute<ComAttribute>();
            FightAttribute homeFight = homeArmy.GetAttribute<FightAttribute>();
            mHomeClosetNearIndexs[homeCom.clientID] = GetClosetNearIndex(iSource, homeCom.curPosIdx, sourceFight.armyType, sourceFight.minAttackRan, sourceFight.maxAttackRan);
        }
    }

    /// <summary>
    /// identityIndex is the searching unit's cell and iSource is the other unit's cell. Returns -1
    /// when no army stands on identityIndex, or when nothing qualifies by the time tmpMinRan passes
    /// 8.
    /// </summary>
    private int GetClosetNearIndex(int identityIndex, int iSource, CArmyType armyType, int minRan, int maxRan)
    {
        ArmyUnit attack_army = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(WorldUtil.GetHexNode(identityIndex)));
        if (attack_army == null)
            return -1;
        FightAttribute attack_fight = attack_army.GetAttribute<FightAttribute>();
        //look for home army nearby enemy
        int tmpMinRan = 1;
        while (true)
        {

            // Both range bounds equal tmpMinRan, which grows by one after each pass that finds
            // nothing.
            List<int> nearRegion = WorldAttackUtil.GetRegionAttackByIndex(iSource, tmpMinRan, tmpMinRan);
            float tmpCost = float.MaxValue;
            float tmpNonPowerKegCost = float.MaxValue;
            int closetIndex = -1;
            int closetNonPowerKegIndex = -1;
            foreach (int ind in nearRegion)
            {
                // The searcher's own cell falls in this region, so it is returned at once.
                if (ind == identityIndex)
                {
                    return ind;
                }
                if (!search.HasPathToTarget(ind)) {
                    continue;
                }
                ArmyUnit neighbor_army = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(WorldUtil.GetHexNode(ind)));
                // Skips cells held by a unit on the same side as the searcher.
                if (attack_army != null && neighbor_army != null && attack_army.GetAttribute<ComAttribute>().isAI == neighbor_army.GetAttribute<ComAttribute>().isAI)
                {
                    continue;
                }
                float tmpIndCost = search.GetCostToTarget(ind);
                WorldPowerKeg powerKeg = WorldPowerKegUtil.GetPowerKeg(WorldUtil.GetHexNode(ind));
                // A visible power-keg cell is only a fallback, and only when it can be reached
                // within the unit's full action limit.
                if (powerKeg != null && powerKeg.isVisible)
                {
                    if (tmpIndCost <= attack_fight.limitActionVal && tmpNonPowerKegCost > tmpIndCost)
                    {
                        tmpNonPowerKegCost = tmpIndCost;
                        closetNonPowerKegIndex = ind;
                    }
                }
                else if (tmpCost > tmpIndCost)
                {
                    tmpCost = tmpIndCost;
                    closetIndex = ind;
                }
            }
            // Example: ordinary cells at cost 3 and 2 plus a keg cell at cost 1 give the cost-2
            // cell. The keg cell is taken only when no ordinary cell qualified in this pass.
            if (closetIndex == -1 && closetNonPowerKegIndex != -1)
            {
                tmpCost = tmpNonPowerKegCost;
                closetIndex = closetNonPowerKegIndex;
            }
            if (closetIndex == -1)
            {
                ++tmpMinRan;
                if (tmpMinRan > 8)
                {
                    break;
                }
                continue;
            }

            return closetIndex;
        }
        return -1;
    }

    /// <summary>
    /// iSource is the enemy's cell and identityIndex is the searcher's. Picks the cheapest free,
    /// non-obstacle cell in the attack region around the enemy, and adds every accepted cell to
    /// farRegion.
    /// </summary>
    private int GetClosetFarIndex(List<int> farRegion, int identityIndex, int iSource, CArmyType armyType, int minRan, int maxRan)
    {
        List<int> real_attacking_region = GetRealAttackRegion(iSource, armyType, minRan, maxRan);
        int index = -1;
        float cost = float.MaxValue;
        for (int i = 0; i < real_attacking_region.Count; ++i)
        {
            int t = real_attacking_region[i];
            HexNode neighbor_node = WorldUtil.GetHexNode(t);
            // When the searcher is already inside the region its cell wins: cost drops to 0, and
            // no later cell can replace it because a replacement needs a positive cost below 0.
            if (neighbor_node.Index() == identityIndex) {
                farRegion.Add(neighbor_node.Index());
                cost = 0;
                index = t;
                continue;
            }
            if (WorldArmyUtil.HasArmy(neighbor_node) || HexMapAlgorithms.isObstacle(neighbor_node.terrainType()))
            {
                continue;
            }
            float tmpCost = search.GetCostToTarget(t);
            // A cell whose cost is not above zero is neither chosen nor listed.
            if (tmpCost > 0 && tmpCost < cost)
            {
                cost = tmpCost;
                index = t;
            }
            if (tmpCost > 0) {
                farRegion.Add(neighbor_node.Index());
            }
        }
        return index;
    }

    /// <summary>
    /// Nuche units use the ballista range calculation; all other types use the general attack
    /// region between minRan and maxRan.
    /// </summary>
    private List<int> GetRealAttackRegion(int iSource, CArmyType armyType, int minRan, int maxRan)
    {
        if (armyType == CArmyType.Nuche)
        {
            return BallistaCalUtil.GetAttackRange(iSource, minRan, maxRan);
        }
        else
        {
            return WorldAttackUtil.GetRegionAttackByIndex(iSource, (float)minRan, (float)maxRan);
        }
    }
    public bool HasPathToTarget(int iTarget)
    {
        return search.HasPathToTarget(iTarget);
    }
    public List<int> GetPathToTarget(int iTarget, out float fCost)
    {
        // The cost and the path both come from the last search.
        fCost = search.GetCostToTarget(iTarget);
        return search.GetPathToTarget(iTarget);
    }

    /// <summary>
    /// Returns -1 without a path and 0 when the current action points cover the cost; otherwise it
    /// returns how many full refills of limitActionVal are needed. forAttack adds 1 to the cost,
    /// and the unit used is the one from the last BeginSearch.
    /// </summary>
    public int GetRoundCount(int iTarget, bool forAttack)
    {
        if (false == HasPathToTarget(iTarget))
        {
            return -1;
        }
        float fCost = search.GetCostToTarget(iTarget) + (forAttack ? 1 : 0);
        ArmyUnit armyUnit = HubDataUtil.Get_ArmyUnit(this.unitID);
        FightAttribute att = armyUnit.GetAttribute<FightAttribute>();
        float curActionVal = att.curActionVal;
        float limit = att.limitActionVal;
        int round = 0;
        if (curActionVal < fCost)
        {
            float cost = fCost - curActionVal;
            // Ceiling of the shortfall divided by the limit. With cost 8, current 3 and limit 4
            // the shortfall is 5, giving floor 1 plus 1 for the remainder, so 2 rounds; a
            // shortfall of 8 gives exactly 2.
            round = Mathf.FloorToInt(cost / att.limitActionVal) + ((cost % att.limitActionVal == 0) ? 0 : 1);
        }
        return round;
    }
}
