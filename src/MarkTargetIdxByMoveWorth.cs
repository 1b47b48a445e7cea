/*
 * Picks the cell with the highest move worth in the unit's movement region and writes it to the
 * shared move-target cache. The region comes from WorldMoveUtil for the unit's current cell and
 * action value, and the unit's isAI flag is passed into the scoring. The cache gets -1 if the unit
 * is missing, destroyed, or a FightFacility, if no node is found, or if the best node is the
 * current cell.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using PlaneHexMap;
public class MarkTargetIdxByMoveWorth : Action
{
    //移动
    public override void OnStart()
    {
        base.OnStart();
    }

    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();
     

        int idx = -1;

        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(this.transform.GetComponent<UnitController>().unitID);
        if (unit != null)
        {
            if (!unit.IsDestroied())
            {

                ComAttribute att = unit.GetAttribute<ComAttribute>();


                FightAttribute fightAtt = unit.GetAttribute<FightAttribute>();
                if (fightAtt.belongType != BelongType.FightFacility)
                {

                    GraphSearch searchList = AIController.Instance().AlgorithmSearch(unit);
                    List<int> idxs = WorldMoveUtil.GetRegionMoveInludeEnemy(att.clientID, att.curPosIdx, fightAtt.curActionVal);
                    PlaneHexMap.HexNode findNode = AICaculatorHelper.GetHightestMoveWorthValueNode(unit, idxs, att.isAI, searchList);

                    // Staying put counts as no move: when the best node is the current cell, -1 is
                    // cached, so IsAccTargetValid fails.
                    if (findNode != null && findNode.Index() != att.curPosIdx)
                        idx = findNode.Index();
                    else
                        idx = -1;
                }
            }
        }

        AIGlobalCache.SetGlobalMoveTargetIdxVal(idx);

        return TaskStatus.Success;
    }

    
}
