/*
 * Swap executor: once the base executor accepts the command, UpdateData deducts each side's action
 * cost from the actor and the swap partner, then the virtual _Execute hook, empty here, runs for
 * subclasses.
 */
using UnityEngine;

public class BaseSwapExecutor : CmdExecutor
{
    protected int _activeCounter = 2;
    public BaseSwapExecutor(ZentafenCommand command):base(command)
    {
    }
    public override bool Execute()
    {
        if (base.Execute())
        {
            UpdateData();
            _Execute();
            return true;
        }
        return false;
    }

    protected void UpdateData()
    {
        SwapCommand cmd = (SwapCommand)this.command;
        ArmyUnit actor0 = HubDataUtil.Get_ArmyUnit(cmd.actorID);
        // Both units are dereferenced directly, so both must exist when this runs.
        actor0.behavior.UpdateAction(-cmd.actionVal0);
        ArmyUnit actor1 = HubDataUtil.Get_ArmyUnit(cmd.swapID);
        actor1.behavior.UpdateAction(-cmd.actionVal1);
    }

    protected virtual void _Execute()
    { }

}
