using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PlaneHexMap;

public class MarkTargetByAttackWorth : Action
{
    
    public bool isNeedToJudgeAboutMoving = false;
    public override void OnStart()
    {
        base.OnStart();       
    }
    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();
        // Only checks the cache: no target (0) gives Failure, and any target ID gives Success.
        return AIGlobalCache.GetGlobalAttackTargetVal() == 0 ? TaskStatus.Failure : TaskStatus.Success;
    }
}
