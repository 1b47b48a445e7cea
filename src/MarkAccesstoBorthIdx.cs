/*
 * Computes a move target toward the unit's retreat cell (retreatTargetIdx) and writes it to the
 * shared move-target cache for later tasks. The cache receives -1 when the unit is missing, is
 * destroyed, or is marked isBuiling. GetTargetIdx handles three cases: the unit already stands on
 * the retreat cell, the cell is out of reach this turn, or the cell is in reach.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class MarkAccesstoBorthIdx : Action
{
    //可入港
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

                if (unit.GetAttribute<ComAttribute>().isBuiling == false)
                {
                    idx = GetTargetIdx(unit);

                }
            }
        }

        // The cache is written on every update, so a -1 here replaces any earlier target.
        AIGlobalCache.SetGlobalMoveTargetIdxVal(idx);
        return TaskStatus.Success;
    }

    private int GetTargetIdx (ArmyUnit unit)
    {

        int idx = -1;

        ComAttribute att = unit.GetAttribute<ComAttribute>();
        FightAttribute fightAtt = unit.GetAttribute<FightAttribute>();
        //获取撤退港口
        int BorthAccessID = fightAtt.retreatTargetIdx;
        // When the unit already stands on the retreat cell, that cell is returned directly.
        if (att.curPosIdx != fightAtt.retreatTargetIdx)
        {

            GraphSearch searchList = AIController.Instance().AlgorithmSearch(unit);



            // When the retreat cell is out of reach for curActionVal, GetTarget picks a cell along
            // the path to it. HasArmy on each cell is passed as the predicate.
            if (PathUtil.IsPointInMovingRange(att.clientID, att.curPosIdx, BorthAccessID, fightAtt.curActionVal) == false)
            {

                float dist = 0;

                idx = searchList.search.GetTarget(searchList.GetPathToTarget(BorthAccessID, out dist), fightAtt.curActionVal, (int id) => 
                {
                    return PlaneHexMap.WorldArmyUtil.HasArmy(WorldUtil.GetHexNode(id)); 
                });



            }
            else
            {

                PlaneHexMap.HexNode node = WorldUtil.GetHexNode(BorthAccessID);

                ArmyUnit targetUnit = HubDataUtil.Get_ArmyUnit(PlaneHexMap.WorldArmyUtil.GetArmyID(node));

                // If the retreat cell is in reach, it is chosen only when it is empty or held by
                // an AI army; a non-AI occupant leaves -1.
                if (targetUnit == null)
                {
                    idx = BorthAccessID;
                }

                if (targetUnit != null && targetUnit.GetAttribute<ComAttribute>().isAI == true)
                {
                    idx = BorthAccessID;
                }
            }
        }
        else
        {
            idx = BorthAccessID;
        }


        return idx;
    
    }
}
