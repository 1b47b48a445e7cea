/*
 * Drives one soldier's part of an assist attack. After the base delay check passes, it turns the
 * soldier toward the enemy and starts the controller's assist attack. When the attack reports that
 * it has finished, the soldier returns to idle and the executor's finish callback runs.
 */
using UnityEngine;

/// <summary>
/// 玩家发动协战攻击 
/// </summary>
public class AssistAttackExecutor : Executor
{
    protected Soldier _attacker;
    protected bool mbStrike = false;
	protected Vector3 _target = Vector3.zero;
	protected Vector3 _targetEnemyPos = Vector3.zero;
	
    public AssistAttackExecutor(Soldier attacker, Vector3 target, Vector3 targetEnemyPos, float delaytime, bool bStrike)
        :base (delaytime)
    {
        _attacker = attacker;
        mbStrike = bStrike;
		_target = target;
		_targetEnemyPos = targetEnemyPos;
    }
	
    public override bool Execute()
    {
        if (base.Execute())
        {
	        Vector3 targetPos = _targetEnemyPos + _attacker.offset;
	        // The soldier faces from its stand point _target toward the enemy position shifted by
	        // the soldier's own offset.
	        _attacker.trans.forward = (targetPos- _target).normalized;
             _attacker.controller.DoAssisAttack(delaytime, mbStrike, OnBehaviorAttackFinishNotify);
            return true;
        }
        return false;
    }

    void OnBehaviorAttackFinishNotify(Soldier soldier)
    {
        _attacker.DoIdleState(0.0f);
        ExecuteFinishCallback();
    }
}
