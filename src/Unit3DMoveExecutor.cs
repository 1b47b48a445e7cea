/*
 * Moves a unit and all its listed soldiers along a path. DoStart takes the path from the
 * MoveCommand when one is set, otherwise from the constructor's list, and copies it. It then
 * starts one SoldierMoveExecutor per soldier. iActivityCount counts the soldiers plus one for the
 * unit's own move, and each report lowers it. Reaching zero runs the base finish and the
 * executor's finish callback.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Unit3DMoveExecutor : BaseMoveExecutor
{
	private int iActivityCount = 0;
	
    public Unit3DMoveExecutor(BaseBehavior behavior, ZentafenCommand command, List<int> lstPath, PathNode stepNode, float actionCost, float delaytime)
        : base(behavior, command, lstPath, stepNode, actionCost, delaytime)
    {
    }
	
	protected override void DoStart()
	{
		List<int> lstSoldierPath = lstPath;
		List<int> cloneList = null;
		if(command != null)
		{
			lstSoldierPath = (command as MoveCommand).lstPathNode;
		}
		
		if(lstSoldierPath != null)
		{
			// The copy is made once, and the same copy goes to every soldier executor.
			cloneList = new List<int>(lstSoldierPath.ToArray());
		}
		
		if(command != null && command.actorID == 9)
		{
			Debug.Log("");
		}
		
		base.DoStart();
		DoSoldierMove(cloneList);
	}
	
	private void DoSoldierMove(List<int> lstPath)
	{
	    FightAttribute fig = _behavior.GetAttribute<FightAttribute>();

        List<Soldier> lstSoldiers = _behavior.director3D.lstNoReadyforDeathSoldiers;
		// For example, 3 soldiers give a count of 4: three soldier reports and one unit move.
		iActivityCount = lstSoldiers.Count+1;
		for(int i=0;i<lstSoldiers.Count;i++)
		{
			Soldier soldier = lstSoldiers[i];
			// Erect units move every soldier with no delay; other units add a random 0 to 0.3
			// second stagger to the executor's delay.
			float delaytime = fig.isErectUnit ? 0.0f : this.delaytime + UnityEngine.Random.Range(0.0f, 0.3f);
			
	        SoldierMoveExecutor soldierBattleMoveExecutor = new SoldierMoveExecutor(soldier, lstPath, null, delaytime, true, false, false);
			
			var hsArgs = new Hashtable();
			hsArgs["soldier"] = soldier;
			soldierBattleMoveExecutor.SetFinsihCallbackArgs(hsArgs);
			
	        soldierBattleMoveExecutor.SetFinishCallback(OnSoldierMoveFinishCallback); //移动完成退出行动状态
	        soldierBattleMoveExecutor.Execute();
		}
	}
	
	protected override void OnUnitMoveExecuteFinished ()
	{
		iActivityCount--;
		// A destroyed unit finishes at once, without waiting for the remaining soldier reports.
		if(iActivityCount <= 0 || _behavior.IsDestroied())
		{
			DoAllMoveActionFinished();
		}
	}
	
    void OnSoldierMoveFinishCallback(ExecuteArgs args)
    {
		Soldier soldier = (Soldier) args.hsArgs["soldier"];
		
	    ComAttribute com = _behavior.GetAttribute<ComAttribute>();
	    FightAttribute fig = _behavior.GetAttribute<FightAttribute>();
	
		bool bNotDepake = command != null && command.IsDismantle();
		
        // Only a player-controlled unit with no action left, outside a dismantle, sends its
        // soldiers to the defence state; every other case goes to idle.
        if (!com.isAI && fig.curActionVal <= 0.0f && !bNotDepake)
        {
            soldier.DoDefenceState(0.0f);
        }
        else
        {
            soldier.DoIdleState(0.0f);
        }
		
		iActivityCount--;
		if(iActivityCount <= 0)
		{
			DoAllMoveActionFinished();
		}
    }
	
    void DoAllMoveActionFinished()
    {
		base.OnUnitMoveExecuteFinished();
		ExecuteFinishCallback();
    }
}
