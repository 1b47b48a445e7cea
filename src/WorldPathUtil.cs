/*
 * Path-finding helpers that move an army unit across the hex graph within its action points. The
 * base GetPathToTarget, with explicit limits, writes the unit, source, target and limits into
 * static fields of DataAssits and PathFindAStarAssists. It then runs a Graph_SearchAStar whose
 * edge costs come from PathFindAStar.Search and returns the node-index path with its total cost.
 * The other path methods build on it: one reads limits from the unit on the source hex, one drops
 * the last node to stop beside the target, and GetTarget walks a path for the furthest free node
 * within a cost limit. ApproachToTarget and GetRemoteCloseToTargetPath use a GraphSearch passed in
 * by the caller.
 */
using System.Collections.Generic;
using HoneyComb;
using PlaneHexMap;
using UnityEngine;

public class WorldPathUtil
{
    // 接近到目标行动值以内的最近地块

    public static int ApproachToTarget (int unitID, int iSource, int iTarget, GraphSearch search=null)
    {
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit (unitID);
        if (unit == null) {
            throw new System.Exception ("ApproachToTarget Invalid unitID:" + unitID);
        }
         
        // The target unit is found through the army ID recorded at the iTarget hex. If no unit is
        // found for it, the method throws.
        ArmyUnit target = HubDataUtil.Get_ArmyUnit (WorldArmyUtil.GetArmyID (WorldUtil.GetHexNode (iTarget)));
        if (target == null) {
            throw new System.Exception ("ApproachToTarget Invalid target ID:" + iTarget);
        }
         
        FightAttribute unit_fight_att = unit.GetAttribute <FightAttribute>();

            
        // -1 from the search means there is no candidate, and it is returned unchanged.
        int ret = search.GetHomeClosetNearIndex (target.GetAttribute<ComAttribute>().clientID);

        if(ret!=-1)
        {
            // Cuts the path to the candidate down to the furthest node within the unit's current
            // action value. The predicate treats any hex holding an army as occupied.
            ret = search.search.GetTarget (search.search.GetPathToTarget(ret),unit_fight_att.curActionVal, delegate (int id) {
                return WorldArmyUtil.HasArmy(WorldUtil.GetHexNode (id));
            });
        }

        return ret;
    }

    // fCost用来输出消耗

    public static List <int> GetPathToTarget (int unitID, int iSource, int iTarget, ref float fCost)
    {
        // fCost stays 0 on each early return, so those cases give an empty path with zero cost.
        fCost = 0;
        List <int> path = new List <int> ();
        
        HexNode s_node = WorldUtil.GetHexNode (iSource);
        HexNode t_node = WorldUtil.GetHexNode (iTarget);
        if (s_node == null || t_node == null) {
            return path;
        }
         
        ArmyUnit s_unit = HubDataUtil.Get_ArmyUnit (WorldArmyUtil.GetArmyID (s_node));
        if (s_unit == null) {
            return path;
        }
        
        FightAttribute unit_fight_att = s_unit.GetAttribute <FightAttribute>();
        // The limit and current action values come from the unit on the source hex, not from a
        // lookup of unitID.
        path = WorldPathUtil.GetPathToTarget (unitID, iSource, iTarget, unit_fight_att.limitActionVal, unit_fight_att.curActionVal, ref fCost);
        return path;
    }

    // 寻找行动范围内最大可以走到的cost 

    public static List <int> GetCloseToTargetPath (int unitID, int iSource, int iTarget, ref float fCost)
    {
        return GetCloseToTargetPath_TryTwice (unitID, iSource, iTarget, ref fCost);
    }

    protected static List <int> GetCloseToTargetPath_TryTwice (int unitID, int iSource, int iTarget, ref float fCost)
    {
        fCost = 0;
        List <int> path = GetCloseToTargetPath_Imp (unitID, iSource, iTarget, ref fCost);

        ArmyUnit unit = HubDataUtil.Get_ArmyUnit (unitID);
        int testObstacle = -1;
        FightAttribute unit_fight_att = unit.GetAttribute <FightAttribute>();
            
        // GetTarget leaves the index of the last node it examined in testObstacle. If no reachable
        // node is found, that index goes into PathFindAStarAssists.testObstacle for a second
        // search.
        int target = GetTarget (path, unit_fight_att.curActionVal, ref testObstacle);
        if(target == -1)
        {
            PathFindAStarAssists.testObstacle = testObstacle;
            path = GetCloseToTargetPath_Imp (unitID, iSource, iTarget, ref fCost);
            // Reset so the value set for the retry does not carry into later searches.
            PathFindAStarAssists.testObstacle = -1;
            target = GetTarget(path, unit_fight_att.curActionVal, ref testObstacle);
        }
        return path;
    }

    public static List <int> GetCloseToTargetPath_Imp (int unitID, int iSource, int iTarget, ref float fCost)
    {
        fCost = 0;
    
        List <int> path = new List <int>();

        HexNode s_node = WorldUtil.GetHexNode(iSource);
        HexNode t_node = WorldUtil.GetHexNode(iTarget);

        if (s_node == null || t_node == null)
        {
            return path;
        }

        path = GetPathToTarget(unitID, iSource, iTarget, ref fCost);

        // A path of 0 or 1 nodes is returned as is, since dropping its last node would leave it
        // empty.
        if (path.Count==0 || path.Count==1)
        {
            return path;
        }

        // remove the last node
        path.RemoveAt(path.Count - 1);
        
        // The path now ends one node before the target. For example, [5, 8, 12] becomes [5, 8],
        // and fCost is then read from node 8.
        HexNode last_hexNode = WorldUtil.GetHexNode (path[path.Count - 1]);

        if(last_hexNode == null)
        {
            return path;
        }

        // Replaces the A* total with this node's own cost() value.
        fCost = last_hexNode.cost();

        return path;
    }
    
    // 寻找距离内的最大值

    public static int GetTarget (List < int > path, float dLimit)
    {
        if (path.Count == 0) {
            return -1;
        }
        
        int ret = -1;

        HexNode hn1 = null;
        hn1 = WorldUtil.GetHexNode(path[0]);
        if(hn1==null)
        {
            return -1;
        }
        
        HexNode hn2 = null;
        // Walks consecutive pairs, and ret remembers the latest node with no army. When dLimit
        // falls in [hn1.cost, hn2.cost), hn1 is the furthest reachable node: it is returned if
        // free, otherwise the last free node before it. For example, with costs 0, 2, 4 and a
        // limit of 3, the walk stops at the pair (2, 4) and returns the second node if it has no
        // army.
        for (int i = 0, j = 1; i < path.Count && j < path.Count; i++, j++) {
            
            hn1 = WorldUtil.GetHexNode (path[i]);
            hn2 = WorldUtil.GetHexNode (path[j]);
         
            if (hn1 == null || hn2 == null) {
                return -1;
            }
            if (WorldArmyUtil.GetArmyID (hn1) == 0) {
                ret = hn1.Index ();
            }
            if (dLimit >= hn1.cost() && dLimit < hn2.cost())
            { 
                if (WorldArmyUtil.GetArmyID (hn1) > 0) {
                    return ret;
                }
                return hn1.Index ();
            }

        }
        // When the limit covers the whole path, the final node is returned if it is free;
        // otherwise the last free node seen is returned.
        if(hn2!=null && WorldArmyUtil.GetArmyID (hn2) == 0)
        {
            return path[path.Count - 1];
        }
        
        return ret;
    }
    
    // 寻找距离内的最大值

    public static int GetTarget (List < int > path, float dLimit, ref int lastIndex)
    {
        if (path.Count == 0) {
            return -1;
        }
        
        int ret = -1;

        HexNode hn1 = null;
        hn1 = WorldUtil.GetHexNode(path[0]);
        if(hn1==null)
        {
            return -1;
        }
        
        HexNode hn2 = null;
        for (int i = 0, j = 1; i < path.Count && j < path.Count; i++, j++) {
            
            hn1 = WorldUtil.GetHexNode (path[i]);
            hn2 = WorldUtil.GetHexNode (path[j]);
            // Updated on each step to the first node of the current pair, so after the call it
            // holds the last node examined.
            lastIndex = hn1.Index();
            
            if (hn1 == null || hn2 == null) {
                return -1;
            }
            if (WorldArmyUtil.GetArmyID (hn1) == 0) {
                ret = hn1.Index ();
            }
            if (dLimit >= hn1.cost() && dLimit < hn2.cost())
            { 
                if (WorldArmyUtil.GetArmyID (hn1) > 0) {
                    return ret;
                }
                return hn1.Index ();
            }
            
        }
        if(hn2!=null && WorldArmyUtil.GetArmyID (hn2) == 0)
        {
            return path[path.Count - 1];
        }
        
        return ret;
    }

    // 攻击单位专用：寻找行动范围内最大可以走到的cost 

    public static int GetRemoteCloseToTargetPath (int unitID, int iSource, int iTarget, float fCost, GraphSearch search=null)
    {
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit (unitID);
        FightAttribute unit_fight_att = unit.GetAttribute <FightAttribute>();

        // Handles only remote attackers whose isErectUnit is false. Every other unit gets -1.
        if (unit_fight_att.GetAttackType () == AttackType.AttackType_Remote && unit_fight_att.isErectUnit == false)
        {
        ArmyUnit target = HubDataUtil.Get_ArmyUnit (WorldArmyUtil.GetArmyID (WorldUtil.GetHexNode (iTarget)));
        if (target == null) {
            throw new System.Exception ("GetRemoteCloseToTargetPath Invalid target ID:" + iTarget);
        }

        // 设第一个寻找路径的start点和limit范围

        search.BeginSearch(unitID, iSource, unit_fight_att.limitActionVal, unit_fight_att.curActionVal, null);
        // BeginSearch seeds the search from the source with the unit's limits. The candidate for
        // the target's client ID is then cut down to the current action value, the same way
        // ApproachToTarget does it.
        int p_iCandicate = search.GetClosetFarIndex (target.GetAttribute<ComAttribute>().clientID);
            
        if(p_iCandicate!=-1)
        {
            p_iCandicate = search.search.GetTarget (search.search.GetPathToTarget(p_iCandicate), unit_fight_att.curActionVal, delegate (int id) {
                return WorldArmyUtil.HasArmy(WorldUtil.GetHexNode (id));
            });
        }

        return p_iCandicate;
        }

        return -1;
    }


    // 提供行动单位id, 计算两个节点的路径;fLimit行动力限制,fCur可行动力限制

    public static List <int> GetPathToTarget
    (int unitID, 
     int iSource, 
     int iTarget, 
     float fLimit, 
     float fCur,
     ref float dCost) 
    {
        // These inputs are kept in static fields instead of being passed to the search, and each
        // call overwrites the values left by the previous one.
        PlaneHexMap.DataAssits.UpdateEnemys(unitID);
        PlaneHexMap.DataAssits.mUnitID = unitID;
        PlaneHexMap.DataAssits.mSource = iSource;
        PlaneHexMap.PathFindAStarAssists.mTarget = iTarget;
        PlaneHexMap.PathFindAStarAssists.mLimit = fLimit;
        PlaneHexMap.PathFindAStarAssists.mCur = fCur;

        Graph_SearchAStar.EdgeCostHandler func = new Graph_SearchAStar.EdgeCostHandler (PathFindAStar.Search);
        Graph_SearchAStar search = new Graph_SearchAStar(World.GetInstance ().graph, func, iSource, iTarget);

        List < int > path = new List <int>();

        // When no path is found, the result is an empty list and dCost keeps the value it came in
        // with.
        if (!search.Found()) {

            return path;
        }

        path = search.GetPathToTarget();

        dCost = search.GetCostToTarget();
        return path;

    }
}
