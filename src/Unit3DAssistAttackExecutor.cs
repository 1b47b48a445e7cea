/*
 * Runs a unit assist attack in two phases. First, each soldier in the assisting unit's list gets a
 * SoldierAssistAttackExecutor with a random start delay of up to 0.3 seconds, and iActiveCounter
 * counts their finish reports. When the last report arrives, the unit and each soldier walk back
 * to the assister's hex. At the end of the walk back, the outline and depletion state are restored
 * and the assist attack is finished.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Unit3DAssistAttackExecutor : UnitAssistAttackExecutor
{
	private int iActiveCounter = 0;
	
	public long testCommandID = 0;
	
    public Unit3DAssistAttackExecutor(BaseBehavior attacker, BaseBehavior assister, BaseBehavior defencer, float delaytime, bool bStrike)
        :base (attacker, assister, defencer, delaytime, bStrike)
    {
    }
	
	protected override void OnStartAssistAttack (Vector3 targetPos)
	{
		base.OnStartAssistAttack (targetPos);
		
		assister.DoDeplete(true, false);
		
		List<Soldier> lstSoldiers = assister.director3D.lstNoReadyforDeathSoldiers;
		// One report is expected per soldier. An empty list starts no soldier executors, so
		// the walk back is started directly.
		iActiveCounter = lstSoldiers.Count;
		if(lstSoldiers.Count == 0)
		{
			OnSoldierAssistAttackFinishCallback(null);
			return;
		}
		for(int i=0;i<lstSoldiers.Count;i++)
		{
			Soldier soldier = lstSoldiers[i];
			
	        PathNode targetNode = null;
	        PathNode sourceNode = null;
	        PathNode stepNode = null;
	        // stepNode is null, so the soldier's stand point near the defender comes from the path
	        // helper alone.
	        ExecutorUtil.CaculSoldierAttackUnitPathNode(soldier, defencer, stepNode, ref targetNode, ref sourceNode);
	
			// The target node's x and y become the world x and z, keeping the height of targetPos.
			SoldierAssistAttackExecutor ssa = new SoldierAssistAttackExecutor(soldier, new Vector3(targetNode.value.x, targetPos.y, targetNode.value.y), defencer.transform.position, UnityEngine.Random.Range(0.0f, 0.3f), mbStrike);
			ssa.SetFinishCallback(OnSoldierAssistAttackFinishCallback);
			ssa.Execute();
		}
	}
	
	void OnSoldierAssistAttackFinishCallback(ExecuteArgs args)
	{
		iActiveCounter--;
		if(iActiveCounter <= 0)
		{
			List<Soldier> lstSoldiers = assister.director3D.lstNoReadyforDeathSoldiers;
			
			// One report comes from each soldier's walk back and one from the unit's own move, all
			// handled by DoCheckFinsihedAssistAttack; for example, 4 soldiers give 5.
			iActiveCounter = lstSoldiers.Count +1;

            // The return point is the assister's current hex as a world position at height 0.01;
            // each soldier aims at that point plus its own x and z offset.
            Vector3 iDotBackTarget = MathCaUtil.ToVector3(assister.GetAttribute<ComAttribute>().curPosIdx, 0.01f);
			PathNode targetNode = new PathNode(iDotBackTarget.x, iDotBackTarget.z);
			BaseBattleMoveExecutor unitMoveExecutor = new BaseBattleMoveExecutor(assister, null, null, targetNode, 0.0f, 0.1f);
			unitMoveExecutor.SetFinishCallback(DoUnitSiegeAttackerBackMoveOver);
			unitMoveExecutor.Execute();
			
			for(int i=0;i<lstSoldiers.Count;i++)
			{
				Soldier soldier = lstSoldiers[i];
				
				PathNode iDotCurMyTargetNode = new PathNode(iDotBackTarget.x + soldier.offset.x, iDotBackTarget.z + soldier.offset.z);
				
				SoldierMoveExecutor soldierBattleMoveExecutor = new SoldierMoveExecutor(soldier, null, iDotCurMyTargetNode, 0.0f, false, false, false);
				
				var hsArgs = new Hashtable();
				hsArgs["soldier"] = soldier;
				soldierBattleMoveExecutor.SetFinsihCallbackArgs(hsArgs);
				
				soldierBattleMoveExecutor.SetFinishCallback(DoSoldierSiegeAttackBackMoveFinished); //移动完成退出行动状态
				soldierBattleMoveExecutor.Execute();
			}
		}
	}
	
	public void DoUnitSiegeAttackerBackMoveOver(ExecuteArgs arguments)
	{
		DoCheckFinsihedAssistAttack();
	}
	
    void DoSoldierSiegeAttackBackMoveFinished(ExecuteArgs args)
    {
        Soldier soldier = (Soldier)args.hsArgs["soldier"];
        // A player-controlled unit with no action left puts its soldiers into the defence state;
        // AI units and units with action left go to idle.
        if (!assister.GetAttribute<ComAttribute>().isAI && assister.GetAttribute<FightAttribute>().curActionVal <= 0.0f)
        {
            soldier.DoDefenceState(0.0f);
        }
        else
        {
            soldier.DoIdleState(0.0f);
        }
		
		DoCheckFinsihedAssistAttack();
    }
	
	private void DoCheckFinsihedAssistAttack()
	{
		iActiveCounter--;
		if(iActiveCounter <= 0)
		{
			assister.ShowOutline();
	        assister.DoDeplete(true, assister.GetAttribute<FightAttribute>().curActionVal <= 0.0f);
			OnFinsihAssistAttack();
		}
	}
}
