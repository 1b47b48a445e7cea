/*
 * Behavior-tree action that changes no state and reports Success on every update without calling
 * the base OnUpdate.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

public class SetNewbeMoveTargetIdx : Action
{
    public override void OnStart()
    {
        base.OnStart();
    }


    public override TaskStatus OnUpdate()
    {
       

        return TaskStatus.Success;
    }

    public override void OnEnd()
    {
        
        base.OnEnd();
    }
}
