/*
 * Carries out a swap command, in which two units exchange places. Each unit moves one step to its
 * target index through its own Unit3DMoveExecutor. Both moves report to one handler, which counts
 * down _activeCounter. When the counter reaches zero, the handler deactivates the executor and
 * tells the command scheduler that the actor is done.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 玩家之间发动交换命令
/// </summary>
public class SwapUnit3DExcutor : BaseSwapExecutor
{
	public SwapUnit3DExcutor(ZentafenCommand command)
        : base(command)
	{
	
	}
	
	protected override void _Execute ()
	{
		base._Execute ();
		
		SwapCommand cmd = command as SwapCommand;
		
		ArmyUnit armyUnitX = HubDataUtil.Get_ArmyUnit(cmd.actorID);
		ArmyUnit armyUnitY = HubDataUtil.Get_ArmyUnit(cmd.swapID);
		
		// The actor moves to targetIdx0 and the swap partner to targetIdx1.
		Unit3DMoveExecutor executorX = new Unit3DMoveExecutor(armyUnitX.behavior, null, new List<int>(){cmd.targetIdx0}, null, 0.0f, 0.0f);
		Unit3DMoveExecutor executorZ = new Unit3DMoveExecutor(armyUnitY.behavior, null, new List<int>(){cmd.targetIdx1}, null, 0.0f, 0.0f);
		
		executorX.SetFinishCallback(_EWaittingforFinishHandler);
		executorZ.SetFinishCallback(_EWaittingforFinishHandler);
		
		executorX.Execute();
		executorZ.Execute();
	}
	
	void _EWaittingforFinishHandler(ExecuteArgs args)
	{
		_activeCounter--;
		if(_activeCounter > 0)
		{
			return;
		}
		
		InActiveExecutor();
		ExecuteFinishNotifyCommandScheduler(command.actorID);
	}
}
