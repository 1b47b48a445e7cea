/*
 * Behavior-tree condition that succeeds when AIGlobalCache holds a move-target cell index and
 * fails when that index is -1.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class IsAccTargetValid : Conditional
{
    //是否有效
    public override void OnStart()
    {
        base.OnStart();
    }
    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();

        int idx = AIGlobalCache.GetGlobalMoveTargetIdxVal();

        return idx == -1 ? TaskStatus.Failure : TaskStatus.Success;
    }
}
