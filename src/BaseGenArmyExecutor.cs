/*
 * Runs a command only when none of its related units is active in ActivityAssistScheduler, and
 * marks the executor active when it proceeds; Execute just defers to the base class.
 */
using UnityEngine;

public class BaseGenArmyExecutor : CmdExecutor
{
    public BaseGenArmyExecutor(ZentafenCommand command) : base(command)
    {
    }
    protected override bool IsCanExecute()
    {
        if (false == ActivityAssistScheduler.Instance().IsActive(command.GetRelations()))
        {
            ActiveExecutor();
            return true;
        }
        return false;
    }

    public override bool Execute()
    {
        return base.Execute();
    }
}
