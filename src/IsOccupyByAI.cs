/*
 * Behavior-tree condition that looks up the army on the cached move-target cell. If that army is
 * flagged as AI, it stores the army's ID as the shared attack target, along with a new random
 * value from IRandomUtil.Range(0, 1f), and succeeds. It fails when there is no target cell, no
 * army on the cell, or the army is not AI.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PlaneHexMap;
public class IsOccupyByAI : Conditional
{
    //被AI占领
    public override void OnStart()
    {
        base.OnStart();
    }
    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();

        int idx = AIGlobalCache.GetGlobalMoveTargetIdxVal();

        if(idx!=-1)
        {
            PlaneHexMap.HexNode node = WorldUtil.GetHexNode(idx);
            // An army ID of 0 means the cell holds no army, so only occupied cells go on to the
            // unit lookup.
            if (node != null && WorldArmyUtil.GetArmyID(node) != 0)
            {
                ArmyUnit targetUnit = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(node));

                if(targetUnit.GetAttribute<ComAttribute>().isAI)
                {
                    float randomValue = IRandomUtil.Range(0, 1f);
                    AIGlobalCache.SetGlobalAttackRandomVal(randomValue);
                    AIGlobalCache.SetGlobalAttackTargetVal(WorldArmyUtil.GetArmyID(node));
                    return TaskStatus.Success;

                }
            }
        }
        return TaskStatus.Failure;
    }
}
