/*
 * Runs a command through the base scheduler, which always succeeds. It then checks
 * AbScheduleCoroutine.IsAbnormalBattleFinished and either raises a command-finished event or
 * passes the returned value to AbnormalBattleFinishedNotify.
 */
using UnityEngine;
using System.Collections;
using Elements.Battle;

public class AbnormalExecuteScheduler : IExecuteScheduler
{
    protected bool _finished = false;
    public override bool Execute(ICommand command)
    {
        if(base.Execute(command))
        {
            int bonready = AbScheduleCoroutine.IsAbnormalBattleFinished();
            // A result of -1 takes the event path; any other value goes to the notify call
            // instead.
            if(bonready == -1)
                DoCommandExecuteFinished(command);
            else
                AbScheduleCoroutine.AbnormalBattleFinishedNotify(bonready);
            return true;
        }

        return true;
    }

    void DoCommandExecuteFinished(ICommand command)
    {
        if(command == null)
        {
            return;
        }
        
        Hashtable table = new Hashtable();
        table.Add("commandID", command.Id);
		table.Add("commandType", command.type);
		// The event carries the command's Id and type under "commandID" and "commandType", with
		// event code 1001.
		EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(1001,table));
    }
}
