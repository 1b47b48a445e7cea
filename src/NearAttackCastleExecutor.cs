/*
 * Runs a near attack by one unit on a castle: each live attacker soldier gets its own
 * SoldierAttackFacilityExecutor. The first soldier to start attacking launches the castle's
 * counterattack, unless the attacker avoids damage. A coroutine then waits for the attack to
 * settle before the move back starts. mActivityCount serves two phases: during the attack it
 * counts soldier executors still running, and during the move back it counts soldiers plus the
 * unit mover still moving. OnMovingFinished ends the exchange when that count runs out.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class NearAttackCastleExecutor : Base3DAttackExcutor {

	//当前有效运行计数
	private int mActivityCount = 0;
	
	/// <summary>
	/// Set by the first soldier whose attack starts, so the counterattack and the idle wait launch
	/// only once however many soldiers report; nothing resets it, so an instance serves one attack.
	/// </summary>
	private bool _flag;

    public NearAttackCastleExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command)
		: base(attacker, defencer, command)
    {
    }

    /// <summary>
    /// Both outlines stay hidden for the whole exchange; OnMovingFinished shows them again.
    /// </summary>
    protected override void DoStartAttack()
    {
		_atkBehavior.HideOutline();
		_defBehavior.HideOutline();

		RandomDeathSoldiers(false);
		base.DoStartAttack();
    }

    protected override void MovingStartBeforAttack(List<int> lstPath)
    {
        base.MovingStartBeforAttack(lstPath);

        //移动行为特殊处理
        List<Soldier> lstSoldiers = _atkBehavior.director3D.lstLiveSoldiers;
		// Counts live soldiers, matching the one executor per live soldier started below; the
		// idle wait treats the count reaching zero as every attack having ended.
		mActivityCount = lstSoldiers.Count;
        // Splits attackerLoseHurtValue over the soldiers and defencerLoseHurtValue onto the castle
        // before any soldier starts; OnHitSoldierTarget and the idle wait later read these back
        // through GetHurtValue.
        AllockSoldiersHurtValues(lstSoldiers, attackerLoseHurtValue);
        AllockUnitHurtValues(_defBehavior, defencerLoseHurtValue);

        for (int i = 0; i < lstSoldiers.Count; i++)
        {
			Soldier soldier = lstSoldiers[i];

            // Each soldier starts after its own random delay of 0 to 0.25 seconds, so starts are
            // staggered.
            float inDelay = UnityEngine.Random.Range(0.0f, 0.25f);

            SoldierAttackFacilityExecutor ee = new SoldierAttackFacilityExecutor(soldier, _defBehavior, lstPath, inDelay, _bstrikeAttack, _isAoeValid);
            // The soldier goes into the callback args under the "soldier" key, though
            // OnStep_1_AttackFinsihCallback does not read it.
            Hashtable args = new Hashtable();
            args.Add("soldier", soldier);
            ee.SetFinsihCallbackArgs(args);
            ee.SetFinishCallback(OnStep_1_AttackFinsihCallback);
            if (_isAoeValid)
            {
                ee.SetNotifyReleaseStrikeSkillEvent(NotifyAOEStrikeReleaseSkillEvent);
            }
            // Runs once per soldier when its attack starts; only the first call gets past _flag.
            ee.SetNotifyStartAttackEvent(() =>
            {
                if (!_flag)
                {
                    _flag = true;

					if(!_atkDamageAvoid)
					{
						List<Aoeitem> list = new List<Aoeitem>();
						AttackCommand a = (AttackCommand)command;
						// The counterattack aims at the hex the attacker ends on: the last entry
						// of lstPath, or the attacker's current hex when the path is null or
						// empty. For example, lstPath {12, 13, 14} gives 14.
						int pos = lstPath == null || lstPath.Count == 0 ? _atkBehavior.GetAttribute<ComAttribute>().curPosIdx : lstPath[lstPath.Count - 1];
						// A single Aoeitem carries the attacker's client id, that hex, and the
						// command's selfHurtValue and atkNuqiVal; the command must be an
						// AttackCommand for the cast above to succeed.
						list.Add(new Aoeitem(_atkBehavior.GetAttribute<ComAttribute>().clientID, pos, a.selfHurtValue, a.atkNuqiVal));
						
						// The defender must be a CastleBehavior here. Its hits on individual
						// soldiers are routed to OnHitSoldierTarget.
						CastleBehavior castle = (CastleBehavior)_defBehavior;
						castle.SetOnHitTargetSoldierCallback(OnHitSoldierTarget);
						castle.DoPlayAttack(list, 0.0f, _bstrikeAttack, null, () =>
						{
							// The idle wait starts from the castle attack's callback rather than
							// right away.
							new Task(BattleManager.Instance(), WaitforAllSoldiersIdle());
						});
					}
					else{
	                	// With damage avoided there is no counterattack, so the wait starts at
	                	// once.
	                	new Task(BattleManager.Instance(), WaitforAllSoldiersIdle());
					}
                }
            });
            ee.Execute();
        }
    }

	/// <summary>
	/// Called once per finished soldier executor. The count reaching zero is the condition that
	/// WaitforAllSoldiersIdle polls for. Each call also refreshes AoE hurt with a 0.3 argument.
	/// </summary>
	protected void OnStep_1_AttackFinsihCallback(ExecuteArgs args)
	{
		mActivityCount--;
		DoAttackAoeHurtUpdate(0.3f);
	}

	/// <summary>
	/// Coroutine checked once per frame through yield return null. It leaves the first loop only
	/// once mActivityCount is at most zero. It also needs one of these: the attacker is destroyed,
	/// no soldiers are left that are not ready for death, or every such soldier reports
	/// IsMayHasAttackedIdle. Then it clears isAttacker, drains the castle's hurt values into its
	/// life bar and starts the move back.
	/// </summary>
	IEnumerator WaitforAllSoldiersIdle()
	{
		List<Soldier> lssN = _atkBehavior.director3D.lstNoReadyforDeathSoldiers;
		while (true)
		{
			bool breakout = false;
			if (_atkBehavior.IsDestroied() || lssN.Count == 0)
			{
				breakout = true;
			}
			
			if (mActivityCount <= 0)
			{
				if(!breakout)
				{
					breakout = true;
					for (int i = 0; i < lssN.Count; i++)
					{
						Soldier ss = lssN[i];
						if (!ss.IsMayHasAttackedIdle()) 
						{
							breakout = false; 
							break; 
						}
					}
				}

				if (breakout) break;
			}

			yield return null;
		}

		for (int i = 0; lssN != null && i < lssN.Count; i++)
		{
			lssN[i].controller.isAttacker = false;
		}

		UnitController uc = _defBehavior.transform.GetComponent<UnitController>();
		// Pulls queued hurt values from the castle's UnitController until IsHurtValueEmpty is
		// true. The loop has no yield, so all of them reach the life bar in one frame before the
		// move back.
		while (true)
		{
			if (uc.IsHurtValueEmpty()) break;
			_defBehavior.UpdateLifeBar(uc.GetHurtValue(), false);
		}

		DoStartBackMove();
	}

	//======================================================
	//
	// Attacker:UnitA相应事件操作:

	protected void OnHitSoldierTarget(Soldier s)
	{
		if(s == null) return;
		// Applies the soldier's next queued hurt value to its parent unit's life bar; the hurt
		// state plays only when the attacker does not avoid damage.
		s.parent.behavior.UpdateLifeBar(s.controller.GetHurtValue(), false);
		if(!_atkDamageAvoid){
			s.DoHurtState(0f);
		}
	}

    protected override void MovingStartAfterAttack()
    {
        base.MovingStartAfterAttack();

        /** attacker UnitA与逐个Soldier */
		mActivityCount = 0;
		if(!_atkBehavior.IsDestroied())
		{
	        //检测并计算regime units 对方units移动路径并行移动
	        Vector3 localAttackPos = MathCaUtil.ToVector3(_atkBehavior.GetAttribute<ComAttribute>().curPosIdx, 0.01f);
	        PathNode localAttackPNode = new PathNode(localAttackPos.x, localAttackPos.z);

	        List<Soldier> lssN = _atkBehavior.director3D.lstNoReadyforDeathSoldiers;

			// One count per soldier plus one for the unit mover, each ending in OnMovingFinished.
			// For example, 4 soldiers give 5, so the exchange closes on the fifth completion.
			mActivityCount = lssN.Count + 1;

			Debug.Log("==>MovingStartAfterAttack : " + mActivityCount);

	        BaseBattleMoveExecutor executor = new BaseBattleMoveExecutor(_atkBehavior, command, null, localAttackPNode);
            executor.SetFinishCallback(DoOnUnitMoveBackFinishedCallback);
	        //逐个Soldier 各自进入movingback
	        for (int i = 0; i < lssN.Count; i++)
	        {
	            Soldier soldier = lssN[i];
	            PathNode pathNode = new PathNode(localAttackPos.x + soldier.offset.x, localAttackPos.z + soldier.offset.z);
	            SoldierMoveExecutor ss = new SoldierMoveExecutor(soldier, null, pathNode, 0f, false, false, false);
	            Hashtable args = new Hashtable();
	            args.Add("soldier", soldier);
	            ss.SetFinsihCallbackArgs(args);
                ss.SetFinishCallback(DoOnSoldierMoveBackFinishedCallback);
	            ss.Execute();
	        }
	        // The unit mover starts only after all soldier movers have started.
	        executor.Execute();
		}

    }

	private void DoOnUnitMoveBackFinishedCallback(ExecuteArgs args)
	{
		Debug.Log("==> d u id : " + _atkBehavior.GetAttribute<ComAttribute>().clientID + " DoOnUnitMoveBackFinishedCallback : " + mActivityCount);

        OnMovingFinished();
	}

    public void DoOnSoldierMoveBackFinishedCallback(ExecuteArgs args)
    {
        Soldier soldier = (Soldier)args.hsArgs["soldier"];

		// Order matters: a spent action value puts the soldier in defence even if it is marked for
		// death. Otherwise soldiers marked ready or real for death play death, and the rest go
		// idle.
		if(_atkBehavior.GetAttribute<FightAttribute>().curActionVal <= 0f)
		{
	        soldier.DoDefenceState(0f);
		}
		else if(soldier.bReadyforDeath || soldier.bRealforDeath)
		{
	        soldier.DoDeathState(0f);
		}
		else
		{
			soldier.DoIdleState(0f);
		}

		Debug.Log("==> a s id : " + soldier.insID + " DoOnSoldierMoveBackFinishedCallback : " + mActivityCount);

        OnMovingFinished();
    }

    /// <summary>
    /// Counts as one more completion toward OnMovingFinished.
    /// </summary>
    protected override void MovingEndAfterAttack()
    {
        OnMovingFinished();
    }

    private void OnMovingFinished()
    {
		mActivityCount--;

		// Only a completion that leaves the count at zero or below carries on to restore the
		// outlines and finish.
		if(mActivityCount > 0) return;

		_atkBehavior.ShowOutline();
		_defBehavior.ShowOutline();
		// The move range shows only while the defender still stands.
		if(!_defBehavior.IsDestroied()){
			_atkBehavior.ShowMoveRange();
		}
        ExecuteFinishCallback();
    }
}
