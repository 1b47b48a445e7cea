/*
 * Undoes a step by dispatching on the back-track command's subtype, Move or Swap, to a virtual
 * handler that subclasses fill in. Notify is a coroutine that waits one frame and then deactivates
 * the executor and reports to the command scheduler.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseBackTrackExecutor : CmdExecutor {

    protected Dictionary<CommandType, OnVoidHandler> _dictBackStepHandler = new Dictionary<CommandType, OnVoidHandler>();

    
    public BaseBackTrackExecutor(ZentafenCommand command)
        : base(command, 0.0f) 
    {
        _dictBackStepHandler[CommandType.Move_Command] = BackStepMoveHandler;
        _dictBackStepHandler[CommandType.Swap_Command] = BackStepSwapHandler;

    }
    public override bool Execute()
    {
        if (base.Execute())
        {
            BackTrapCommand cmd = command as BackTrapCommand;
            // A subtype with no registered handler does nothing, but Execute still returns true.
            if (_dictBackStepHandler.ContainsKey(cmd.data.subType))
            {
                _dictBackStepHandler[cmd.data.subType]();
            }
            return true;
        }
        return false;
    }

    protected virtual void BackStepMoveHandler()
    {

    }

    protected virtual void BackStepSwapHandler()
    { 
    
    }

    /// <summary>
    /// The non-null yield makes Unity wait one frame before the executor is deactivated and the
    /// scheduler is notified.
    /// </summary>
    protected IEnumerator Notify()
    {
        yield return 1;

        InActiveExecutor();
        ExecuteFinishNotifyCommandScheduler(command.actorID);
       
    }

}
