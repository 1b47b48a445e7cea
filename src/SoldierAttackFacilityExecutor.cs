/*
 * Makes one soldier attack a facility defender. Execute marks the soldier as the attacker, then
 * looks at its unit's attack behavior. It either attacks in place or first runs a
 * SoldierMoveExecutor along the stored hex path, whose finish callback starts the attack. When the
 * attack finishes, the soldier goes back to idle and the executor's finish callback runs. A
 * start-attack handler set with SetNotifyStartAttackEvent fires at most once, just before the
 * attack. The strike-skill handler is passed straight to the soldier's controller.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 玩家发动攻击，攻击城墙 攻击箭塔  攻击城门 等功能
/// </summary>
public class SoldierAttackFacilityExecutor : Executor
{
    protected Soldier soldier;
    protected BaseBehavior defencer;
    protected bool mbStrike = false;
	
	/// <summary>
	/// Stays empty when the constructor gets a null path; otherwise it holds a copy, so later
	/// changes to the caller's list don't reach it.
	/// </summary>
	protected List<int> lstPath = new List<int>();
	protected bool _angerAOE = false;
	protected OnVoidHandler _startAttackCallback = null;
	
    public SoldierAttackFacilityExecutor(Soldier soldier, BaseBehavior defencer, List<int> lPath, float delaytime, bool bStrike, bool angerAOE)
        :base (delaytime)
    {
        this.soldier = soldier;
        this.defencer = defencer;
        mbStrike = bStrike;
		_angerAOE = angerAOE;
		
		if(lPath != null)
		{
			lstPath = new List<int>(lPath.ToArray());
		}
    }
	
	public void SetNotifyReleaseStrikeSkillEvent(OnVoidHandler handler)
	{
		if(soldier != null)
		{
			soldier.controller.SetNotifyStrikeReleaseSkillEvent(handler);
		}
	}
	
	public void SetNotifyStartAttackEvent(OnVoidHandler handler)
	{
		_startAttackCallback = handler;
	}
	
    public override bool Execute()
    {
        if (base.Execute())
        {
			PathNode stepNode = null;
			// The last index in the path is the step destination. With an empty path stepNode
			// stays null, meaning no movement point was given.
			if(lstPath.Count > 0)
			{
	            PlaneHexMap.HexNode target = WorldUtil.GetHexNode(lstPath[lstPath.Count - 1]);
	            stepNode = new PathNode(target.GetWorldPos().x, target.GetWorldPos().y);
			}
			
            soldier.controller.isAttacker = true;
            // The attack counter is reset before each new attack run.
            soldier.controller.mCurAttackCounter = 0;
			
            switch (soldier.parent.behavior.GetAttackBehavior())
            {
                case AttackBehavior.RemoteAttack:
					// Ranged attackers move only when a path exists; otherwise they attack from
					// where they stand.
					if(stepNode != null)
					{
						DoNearRemoteMoveExecute();
					}
					else
					{
						DoAttack();
					}
	
                    break; //弓兵远程攻击
                case AttackBehavior.NearAttack:
				case AttackBehavior.RushAttack:
                    // Melee and rush attackers always go through the move step, even with a null
                    // stepNode.
                    DoNearAttackerMoveExecute(stepNode);
                    break; //步兵近战
            }
            return true;
        }
        return false;
    }

    //是否远程逻辑的，都要走在技能攻击范围内的每个行动点
    private void DoNearAttackerMoveExecute(PathNode stepNode)
    {
        PathNode targetNode = null;
        PathNode sourceNode = null;
        ExecutorUtil.CaculSoldierAttackUnitPathNode(soldier, defencer, stepNode, ref targetNode, ref sourceNode);
		
		// With the anger AOE flag set, a non-empty path asks the move executor for the burst
		// effect during the move. An empty path asks for the burst effect only, after the soldier
		// is turned to face the defender.
		bool bNeedBaoZaEffectLogic = _angerAOE && lstPath != null && lstPath.Count > 0;
		bool bOnlyNeedBaoZaEffect = _angerAOE && (lstPath == null || lstPath.Count == 0);
		if(bOnlyNeedBaoZaEffect)
		{
			_AttackerRotation();
		}
		
        SoldierMoveExecutor soldierBattleMoveExecutor = new SoldierMoveExecutor(soldier, lstPath, targetNode, delaytime, true, bNeedBaoZaEffectLogic, bOnlyNeedBaoZaEffect);
        soldierBattleMoveExecutor.SetFinishCallback(DoAttackOnMoveFinished);

        soldierBattleMoveExecutor.Execute();
    }
	
	private void _AttackerRotation()
	{
		if(defencer != null)
		{
	        Vector3 target = defencer.transform.position + soldier.offset;
	        soldier.trans.forward = (target - soldier.trans.position).normalized;
		}
	}
	
    //远程逻辑的 士兵攻击,士兵沿路径移动后再攻击
    private void DoNearRemoteMoveExecute()
    {
        PathNode nearestNode = null;

        // The step node is null, so this move follows lstPath alone.
        SoldierMoveExecutor soldierBattleMoveExecutor = new SoldierMoveExecutor(soldier, lstPath, nearestNode, delaytime, true, false, false);
        soldierBattleMoveExecutor.SetFinishCallback(DoAttackOnMoveFinished);

        soldierBattleMoveExecutor.Execute();
    }

    
    void DoAttackOnMoveFinished(ExecuteArgs arguments)
    {
		// A suspended controller skips the attack and only reports completion.
		if(!soldier.controller.IsSuspend())
		{
	        DoAttack();
		}
		else
		{
			ExecuteFinishCallback();
		}
    }

    void OnBehaviorAttackFinishNotify(Soldier soldier)
    {
		// isAttacker is cleared only when the controller is not suspended; the idle state and
		// finish callback happen in both cases.
		if(!soldier.controller.IsSuspend())
		{
        	soldier.controller.isAttacker = false;
		}
		
        soldier.DoIdleState(0.0f);
        ExecuteFinishCallback();
    }

    void DoAttack()
    {
		if(_startAttackCallback != null)
		{
			_startAttackCallback.Invoke();
			// Cleared after the first call, so a second DoAttack does not fire the start handler
			// again.
			_startAttackCallback = null;
		}
		soldier.DoAttackFacility(defencer, OnBehaviorAttackFinishNotify, mbStrike, 0.0f);
    }
}
