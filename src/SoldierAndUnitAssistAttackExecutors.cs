/*
 * Chains assist attacks through finish callbacks. SoldierAssistAttackExecutor stops a soldier
 * attacking, moves it to the target point, then runs an AssistAttackExecutor and reports done when
 * that finishes. UnitAssistAttackExecutor works out a position near the defender, moves the
 * assisting unit there and shows the siege tip. Its own completion runs through
 * OnFinsihAssistAttack rather than the move callback.
 */
using UnityEngine;

public class SoldierAssistAttackExecutor : Executor
{
    protected Soldier soldier = null;
    protected bool mbStrike = false;
    protected Vector3 targetPos = Vector3.zero;
    protected Vector3 _targetEnemyPos = Vector3.zero;

    public SoldierAssistAttackExecutor(Soldier soldier, Vector3 targetPos, Vector3 targetEnemyPos, float delaytime, bool bStrike) : base(delaytime) {
        this.soldier = soldier;
        this.targetPos = targetPos;
        this.mbStrike = bStrike;
        this._targetEnemyPos = targetEnemyPos;
    }

    public override bool Execute() {
        if (base.Execute()) {
            // The soldier is taken out of attacking, with its counter reset, before the move
            // starts; the move runs under this executor's delay.
            soldier.controller.isAttacker = false;
            soldier.controller.mCurAttackCounter = 0;

            SoldierMoveExecutor ex = new SoldierMoveExecutor(soldier, null, new PathNode(targetPos.x,targetPos.z), base.delaytime, true);
            ex.SetFinishCallback(OnSoldierMoveFinshCallback);
            ex.Execute();
            return true;
        }
        return false;
    }

    private void OnSoldierMoveFinshCallback(ExecuteArgs args) {
        // The follow-up attack starts with no delay once the move has ended.
        AssistAttackExecutor ex = new AssistAttackExecutor(soldier, targetPos, _targetEnemyPos, 0.0f, mbStrike);
        ex.SetFinishCallback(OnSoldierAssistAttackFinsihCallback);
        ex.Execute();
    }

    private void OnSoldierAssistAttackFinsihCallback(ExecuteArgs args) {
        base.ExecuteFinishCallback();
    }
}

public class UnitAssistAttackExecutor : Executor {
    protected BaseBehavior attacker = null;
    protected BaseBehavior assister = null;
    protected BaseBehavior defencer = null;
    protected bool mbStrike = false;

	public UnitAssistAttackExecutor(BaseBehavior attacker,BaseBehavior assister, BaseBehavior defencer, float delaytime, bool bStrike) : base(delaytime) {
        this.attacker = attacker;
        this.assister = assister;
        this.defencer = defencer;
        this.mbStrike = bStrike;
    }

    public override bool Execute() {
        if (base.Execute()) {
            PathNode unitAtkPos = null;
            PathNode enemyDefPos = null;
            // The defender-side path node comes from the attacker/defender path calculation. Its
            // 2D value maps to x and z at the defender's height to build the assist position.
            ExecutorUtil.CaculateUnitAttackPathNodeEx(attacker, defencer, null, ref unitAtkPos, ref enemyDefPos);
            Vector3 pos = ExecutorUtil.CaculateUnitAssistAttackPathNode(assister.transform.position, new Vector3(enemyDefPos.value.x, defencer.transform.position.y, enemyDefPos.value.y));

            BaseBattleMoveExecutor ex = new BaseBattleMoveExecutor(assister, null, null, new PathNode(pos.x, pos.z), 0.0f, delaytime);
            ex.SetFinishCallback(OnUnitMoveExecuteFinsihCallback);
            ex.Execute();

            // The tip is shown as soon as the move is issued, not when it arrives.
            OnStartAssistAttack(pos);
            return true;
        }
        return false;
    }

    protected virtual void OnStartAssistAttack(Vector3 unitAttackPos) {
        this.assister.HideOutline();
        assister.adapter.ShowSiegeAttackTip(true);
    }

    protected virtual void OnFinsihAssistAttack() {
        assister.adapter.ShowSiegeAttackTip(false);
        ExecuteFinishCallback();
    }

    /// <summary>
    /// Arrival only refreshes the rage bar; it does not finish this executor.
    /// </summary>
    protected void OnUnitMoveExecuteFinsihCallback(ExecuteArgs args) {
        assister.UpdateNuqiBar();
    }
}
