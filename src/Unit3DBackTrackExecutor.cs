/*
 * Plays a trap-driven backward step for a unit, in one of two forms. The move form applies the new
 * action value and position at once, refreshes vision, move range and task text, and then starts a
 * Notify coroutine. The swap form updates both units' action and moves each unit to the other's
 * original index. In the swap form, a shared counter finishes the executor once both moves have
 * reported back.
 */
using UnityEngine;
using System.Collections.Generic;

public class Unit3DBackTrackExecutor : BaseBackTrackExecutor
{
	/// <summary>
	/// Starts at 2, one for each move executor started in BackStepSwapHandler; nothing resets it,
	/// so an instance handles one swap.
	/// </summary>
	private int _activeCounter = 2;
	
	public Unit3DBackTrackExecutor(ZentafenCommand command)
        : base(command)
	{
	
	}
	
	protected override void BackStepMoveHandler ()
	{
		base.BackStepMoveHandler ();
		
		BackTrapCommand bcmd = command as BackTrapCommand;
		
		ArmyUnit armyUnit = HubDataUtil.Get_ArmyUnit(command.actorID);
		ComAttribute attribute = armyUnit.behavior.GetAttribute<ComAttribute>();
		FightAttribute fig = armyUnit.behavior.GetAttribute<FightAttribute>();
		
		MoveBackStepData backStepData = bcmd.data as MoveBackStepData;
		armyUnit.behavior.UpdateAction(backStepData.actionVal);
		// The last position is saved from curPosIdx before UpdatePosition overwrites it.
		armyUnit.behavior.UpdateLastPosition(attribute.curPosIdx);
		armyUnit.behavior.UpdatePosition(backStepData.newPos);
		
		//显示视野范围
		ISetter.Setter().Set_ArmyUnitFieldsofViewOnBehavior(attribute, fig, fig.curVision, true, 0.0f);
		
		//开始移动
		armyUnit.behavior.adapter.UpdatePosition();
		
		armyUnit.behavior.ShowMoveRange();
        //显示军团任务
        ((FightUnitBehavior)armyUnit.behavior).ShowMounterTextOnTerrain();
		armyUnit.behavior.HideOutline();
		armyUnit.behavior.DoDeplete(false, false);
		
		new Task(BattleManager.Instance(), Notify(), true, true);
	}
	
	protected override void BackStepSwapHandler ()
	{
		base.BackStepSwapHandler ();
		
		BackTrapCommand bcmd = command as BackTrapCommand;
		
		SwapBackStepData backStepData = bcmd.data as SwapBackStepData;
		
		ArmyUnit armyUnitX = HubDataUtil.Get_ArmyUnit(backStepData.actorID);
		armyUnitX.behavior.UpdateAction(backStepData.actionVal0);
		
		ArmyUnit armyUnitY = HubDataUtil.Get_ArmyUnit(backStepData.swapID);
		armyUnitY.behavior.UpdateAction(backStepData.actionVal1);
		
		// The indexes are crossed relative to a forward swap: the actor goes to targetIdx1 and the
		// partner to targetIdx0.
		Unit3DMoveExecutor executorX = new Unit3DMoveExecutor(armyUnitX.behavior, null, new List<int>(){backStepData.targetIdx1}, null, 0.0f, 0.0f);
		Unit3DMoveExecutor executorZ = new Unit3DMoveExecutor(armyUnitY.behavior, null, new List<int>(){backStepData.targetIdx0}, null, 0.0f, 0.0f);
		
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
