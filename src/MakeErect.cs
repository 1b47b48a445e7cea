/*
 * Behavior-tree action with no effect of its own that reports Success on every update.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class MakeErect : Action
{
    public override void OnStart()
    {
        base.OnStart();
    }
    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();
        return TaskStatus.Success;
    }
}
