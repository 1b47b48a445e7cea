/*
 * Chooses, among candidate cells for attacking the cached attack target, the cell with the highest
 * strategy worth, and writes it to the shared move-target cache. The target ID is read once in
 * OnStart, and the task succeeds on every update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PlaneHexMap;

public class MarkTargetIdxByStrategyWorth : Action
{

    //战略
    int TargetID;
    public override void OnStart()
    {
        base.OnStart();
        TargetID = AIGlobalCache.GetGlobalAttackTargetVal();
    }

    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();
        int attackIdx = -1;
        // 0 means no attack target is cached; the move target is then reset to -1.
        if (TargetID != 0)
        {
            ArmyUnit att = HubDataUtil.Get_ArmyUnit(this.transform.GetComponent<UnitController>().unitID);

            if (att != null && att.GetAttribute<FightAttribute>().belongType != BelongType.FightFacility)
            {
                if (!att.IsDestroied())
                {
                    ArmyUnit targetUnit = HubDataUtil.Get_ArmyUnit(TargetID);
                    GraphSearch searchList = AIController.Instance().AlgorithmSearch(att);
                PlaneHexMap.HexNode findNode = AICaculatorHelper.GetHighestStrategyWorthValueNode(att, WorldAttackUtil.GetAttackCandidateNodes(att, targetUnit, searchList));

                attackIdx = findNode != null ? findNode.Index() : -1;
                 
                }
            }
        }
        AIGlobalCache.SetGlobalMoveTargetIdxVal(attackIdx);
        return TaskStatus.Success;
    }
}
