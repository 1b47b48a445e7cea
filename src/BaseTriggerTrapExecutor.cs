/*
 * Base for trap-trigger executors; OnFinishTriggerCallback runs the finish callback, then
 * deactivates the executor and notifies the scheduler with the actor ID.
 */
using UnityEngine;

public class BaseTriggerTrapExecutor:CmdExecutor
{
    public BaseTriggerTrapExecutor(ZentafenCommand command):base(command)
    {
    }
    protected virtual void OnFinishTriggerCallback()
    {
        ExecuteFinishCallback();
        InActiveExecutor();
        ExecuteFinishNotifyCommandScheduler(command.actorID);
    }
}
