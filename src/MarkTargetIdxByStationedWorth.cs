/*
 * Picks the cell with the highest stationing worth in the unit's movement region and writes it to
 * the shared move-target cache, or -1 otherwise. The search runs in OnStart, so it happens once
 * each time the task starts, and OnUpdate only reports Success.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;
using PlaneHexMap;

public class MarkTargetIdxByStationedWorth : Action
{
    //停靠
    public override void OnStart()
    {
        base.OnStart();

        SearchStationedWorthTargetIdx();
    }

    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();
        return TaskStatus.Success;
    }





     void SearchStationedWorthTargetIdx()
	{

		int targetIdx = -1;

        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(this.transform.GetComponent<UnitController>().unitID);

        if (unit != null)
        {

            if (!unit.IsDestroied())
            {


                FightAttribute fightAtt = unit.GetAttribute<FightAttribute>();
                if (fightAtt.belongType != BelongType.FightFacility)
                {
                    ComAttribute att = unit.GetAttribute<ComAttribute>();



                    GraphSearch searchList = AIController.Instance().AlgorithmSearch(unit);

                    List<int> idxs = WorldMoveUtil.GetRegionMove(att.clientID, att.curPosIdx, fightAtt.curActionVal);

                    PlaneHexMap.HexNode findNode = AICaculatorHelper.GetHightestStationWorthValueNode(unit, idxs, searchList);

                    // Unlike the move-worth task, this task may choose the current cell.
                    targetIdx = findNode != null ? findNode.Index() : -1;
                }
            }
        }

        AIGlobalCache.SetGlobalMoveTargetIdxVal(targetIdx);
	}
}
