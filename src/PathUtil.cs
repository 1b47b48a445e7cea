/*
 * Answers movement questions for units on the hex map: range checks, building a path from a unit's
 * cell to a target, turning cell indices into map coordinates, and picking a step cell for AI
 * moves. Paths come from a GraphSearch and then pass through OptimizePath. That method counts
 * visible power kegs on the path and reruns a search on World's searchAear with zero-value
 * preprocessing around them, keeping the new path and cost only if the target stays reachable.
 * MakePath queries World's shared search without starting one itself.
 */
using HoneyComb;
using PlaneHexMap;
using System.Collections.Generic;
using UnityEngine;

public class PathUtil
{
    public static bool IsPointInMovingRange(int unitID, int srcIdx, int targetGridIndex, float actionValue)
    {
        bool ret = false;
        ret = WorldMoveUtil.TargetInMove(unitID, srcIdx, targetGridIndex, actionValue);

        return ret;
    }

    public static bool IsPointInAttackRange(int unitID, int srcIdx, int targetGridIndex, int attackRange)
    {
        bool ret = false;
        ret = WorldAttackUtil.TargetAllowAttack(unitID, srcIdx, targetGridIndex, 0.0f, attackRange);
        return ret;
    }


    /// <summary>
    /// dCost 路径实际消耗值
    /// </summary>
    /// <param name="target"></param>
    /// <param name="srcIndex"></param>
    /// <param name="targetGridIndex"></param>
    /// <param name="dCost"></param>
    /// <returns></returns>
    public static List<int> MakePath(int unitID, int targetGridIndex, ref float dCost, bool bIgnoreStartPos = true)
    {

        // Returns null when the unit is missing or the target lies beyond its current action
        // value. dCost is reset to 0 only once the unit is found.
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(unitID);
        if (unit != null)
        {
            dCost = 0f;
            ComAttribute com = unit.GetAttribute<ComAttribute>();
            FightAttribute fight = unit.GetAttribute<FightAttribute>();
            if (IsPointInMovingRange(com.clientID, com.curPosIdx, targetGridIndex, fight.curActionVal))
            {
                
                // No search is started here, so the result depends on the search last run on
                // World's shared GraphSearch.
                GraphSearch search = World.GetInstance().search;
                if (!search.HasPathToTarget(targetGridIndex))
                {
                    // When the start is kept, an unreachable target yields just the current cell
                    // instead of null.
                    if (!bIgnoreStartPos)
                    {
                        return new List<int>() { com.curPosIdx };
                    }
                    return null;
                }

                List<int> path = search.GetPathToTarget(targetGridIndex, out dCost);
                OptimizePath(ref path, com.clientID, com.curPosIdx, targetGridIndex, fight.limitActionVal, fight.curActionVal, ref dCost);
                if (bIgnoreStartPos)
                {
                    // The first element is taken to be the start cell and is dropped.
                    path.RemoveAt(0);
                }
                return path;
            }
        }
        return null;
    }

    /// <summary>
    /// 路径优化
    /// </summary>
    /// <param name="path"></param>
    /// <param name="unitID"></param>
    /// <param name="source"></param>
    /// <param name="target"></param>
    /// <param name="limit"></param>
    /// <param name="cur"></param>
    /// <param name="cost"></param>
    private static void OptimizePath(ref List<int> path
        , int unitID, int source, int target, float limit, float cur, ref float cost)
    {
        List<int> fixPath = path;

        // Only cells whose power keg exists and is visible are counted. A path with none leaves
        // path and cost unchanged.
        int pCount = 0;
        for (int i = 0; i < fixPath.Count; i++)
        {
            WorldPowerKeg keg = WorldPowerKegUtil.GetPowerKeg(WorldUtil.GetHexNode(fixPath[i]));
            if (keg != null)
            {
                if (keg.isVisible)
                {
                    pCount++;
                }
            }
        }

        float newCost = 0f;
        List<int> newPath = OptimizePathSearch(fixPath, unitID, source, target, limit, cur, pCount, out newCost);
        if (newPath != null)
        {
            path = newPath;
            cost = newCost;
        }
    }

    /// <summary>
    /// 优化补给站位置，安排补给站到路径行动力消耗为0的点
    /// </summary>
    /// <param name="p"></param>
    /// <param name="?"></param>
    private static List<int> OptimizePathSearch(List<int> p, int unitID, int source
        , int target, float limit, float cur, int pCount, out float cost)
    {
        cost = 0f;
        // With no kegs left there is nothing to optimize, and null tells OptimizePath to keep the
        // original path.
        if (pCount == 0)
        {
            return null;
        }

        GraphSearch search = World.GetInstance().searchAear;
        // BeginSearch reruns searchAear from the unit's source cell with its limit and current
        // action values, and hands this delegate a strategy to preprocess.
        search.BeginSearch(unitID, source, limit, cur, delegate(PreResearchStrategy strategy)
        {
            int end = p.Count - 1;
            int tempVal = pCount;
            // Walking backwards from the target end, only the first pCount visible kegs have their
            // neighbors preprocessed with value 0.0f toward the keg cell. For example, with three
            // visible kegs and pCount 2, the keg nearest the start is left out.
            for (int i = end; i >= 0; i--)
            {

                if (WorldPowerKegUtil.IsPowerKegVisible(WorldUtil.GetHexNode(p[i])) && tempVal > 0)
                {
                    tempVal--;
                    List<HexNode> nearNode = WorldUtil.GetNeighborNodes(p[i]);
                    for (int j = 0; j < nearNode.Count; j++)
                    {
                        strategy.Preprocess(nearNode[j].Index(), p[i], 0.0f);
                    }
                }
            }
        });

        if (search.HasPathToTarget(target))
        {
            return search.GetPathToTarget(target, out cost);
        }
        else
        {
            // If the target became unreachable, the search is retried with one keg fewer, dropping
            // the one closest to the start. After pCount retries the count reaches 0, and null
            // ends the recursion.
            return OptimizePathSearch(p, unitID, source, target, limit, cur, pCount - 1, out cost);
        }
    }

    /// <summary>
    /// 路径转换，跟进路径顶点得到大地图路径
    /// </summary>
    /// <param name="lPath"></param>
    /// <returns></returns>
    public static List<Vector2> CovertPath(List<int> lPath)
    {
        // A null path maps to null; otherwise each cell index becomes its map position, in order.
        if (lPath == null)
        {
            return null;
        }

        List<Vector2> res = new List<Vector2>();
        for (int i = 0; i < lPath.Count; i++)
        {
            int idx = lPath[i];
            res.Add(WorldCoordUtil.IdToWorld(idx));
        }
        return res;
    }

    /// <summary>
    /// 得到可以移动但是不在攻击范围内的格子
    /// </summary>
    /// <param name="unidID"></param>
    /// <param name="srcIdx"></param>
    /// <param name="targetIdx"></param>
    /// <param name="actionValue"></param>
    /// <param name="attackRange"></param>
    /// <returns></returns>
    public static int GetStepNodeInMoveArrangeAndOutofAttackArrangeByIndex(int unidID, int srcIdx, int targetIdx, float actionValue, int attackRange)
    {
        int idx = -1;
        // Returns -1 unless, from srcIdx, the target is within moving range and outside attack
        // range.
        if (IsPointInMovingRange(unidID, srcIdx, targetIdx, actionValue) && !IsPointInAttackRange(unidID, srcIdx, targetIdx, attackRange))
        {
            float cost = 0f;
            // The AI controller supplies a search for this unit, and the target must be reachable
            // in it before a path is built and optimized.
            GraphSearch c = AIController.Instance().AlgorithmSearch(HubDataUtil.Get_ArmyUnit(unidID));
            if (c.HasPathToTarget(targetIdx))
            {
                List<int> path = c.GetPathToTarget(targetIdx, out cost);
                ArmyUnit unit = HubDataUtil.Get_ArmyUnit(unidID);
                ComAttribute com = unit.GetAttribute<ComAttribute>();
                FightAttribute fight = unit.GetAttribute<FightAttribute>();
                OptimizePath(ref path, unidID, com.curPosIdx, targetIdx, fight.limitActionVal, fight.curActionVal, ref cost);
                // GetTarget receives the optimized path, the action value and a test that is true
                // where a cell holds an army. Its result is returned as the chosen cell.
                idx = c.search.GetTarget(path, actionValue, delegate(int id)
                {
                    return WorldArmyUtil.HasArmy(WorldUtil.GetHexNode(id));
                });
            }

        }
        return idx;
    }

    /// <summary>
    /// 射手在行动力范围内离得最近的格子，或者行动力内可移动范围包包含目标单位所在的格子
    /// </summary>
    /// <param name="unidID"></param>
    /// <param name="srcIdx"></param>
    /// <param name="targetIdx"></param>
    /// <param name="actionValue"></param>
    /// <param name="attackRange"></param>
    /// <returns></returns>
    public static int GetPathNodeInMoveRangeCloseToBuildingByRemote(int unidID, int srcIdx, int targetIdx, float actionValue, int attackRange)
    {
        int ret = -1;
        float cost = 0f;
        // Follows the same path-then-GetTarget steps as the method above, but without the range
        // checks.
        GraphSearch c = AIController.Instance().AlgorithmSearch(HubDataUtil.Get_ArmyUnit(unidID));
        if (c.HasPathToTarget(targetIdx))
        {
            List<int> path = c.GetPathToTarget(targetIdx, out cost);
            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(unidID);
            FightAttribute fight = unit.GetAttribute<FightAttribute>();
            ComAttribute com = unit.GetAttribute<ComAttribute>();
            OptimizePath(ref path, unidID, com.curPosIdx, targetIdx, fight.limitActionVal, fight.curActionVal, ref cost);
            ret = c.search.GetTarget(path, actionValue, delegate(int id)
            {
                return WorldArmyUtil.HasArmy(WorldUtil.GetHexNode(id));
            });

        }
        return ret;
    }

    public static int GetStepNodeInMoveArrangeAndOutofAttackArrangeByIndexRemote(int unidID, int srcIdx, int targetIdx, float actionValue, int attackRange)
    {
        GraphSearch c = World.GetInstance().search;
        int node = WorldPathUtil.GetRemoteCloseToTargetPath(unidID, srcIdx, targetIdx, actionValue, c);
        if (node != -1)
        {
            // The remote candidate cell is kept only if the attack region of attackRange around it
            // contains the target; otherwise -1 is returned.
            List<int> list = WorldAttackUtil.GetRegionAttackByIndex(node, attackRange);
            if (!list.Contains(targetIdx))
            {
                node = -1;
            }
        }
        return node;
    }
}
