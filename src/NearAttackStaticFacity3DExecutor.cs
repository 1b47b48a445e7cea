/*
 * Runs a near attack by a unit on a static facility, with no counterattack. Each soldier not ready
 * for death gets a SoldierAttackFacilityExecutor. iAttackSoldierCount counts these down, and the
 * last finish starts the move back. The move back reuses the counter for the live soldiers' movers
 * and only decrements it; no step waits on it. The exchange ends in MovingEndAfterAttack, which
 * restores outlines and fires the finish callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class NearAttackStaticFacity3DExecutor : Base3DAttackExcutor {

    //当前步骤存活attacker soldier leave count
    int iAttackSoldierCount = 0;

    public NearAttackStaticFacity3DExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command)
		: base(attacker, defencer, command)
    {
    }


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
        List<Soldier> soldiers = _atkBehavior.director3D.lstNoReadyforDeathSoldiers;
        // Counted over the same list that gets executors, so each started soldier finishes exactly
        // once toward this count.
        iAttackSoldierCount = soldiers.Count;
        AllockSoldiersHurtValues(soldiers, attackerLoseHurtValue);
        AllockUnitHurtValues(_defBehavior, defencerLoseHurtValue);

        for (int i = 0; i < soldiers.Count; i++)
        {
            Soldier soldier = soldiers[i];

            // Random start delay of 0 to 0.25 seconds per soldier.
            float inDelay = UnityEngine.Random.Range(0.0f, 0.25f);

            SoldierAttackFacilityExecutor ee = new SoldierAttackFacilityExecutor(soldier, _defBehavior, lstPath, inDelay, _bstrikeAttack, _isAoeValid);
            Hashtable args = new Hashtable();
            args.Add("soldier", soldier);
            ee.SetFinsihCallbackArgs(args);
            ee.SetFinishCallback(OnStep_1_AttackFinsihCallback);
            if (_isAoeValid)
            {
                ee.SetNotifyReleaseStrikeSkillEvent(NotifyAOEStrikeReleaseSkillEvent);
            }
            ee.Execute();
        }
    }

    protected void OnStep_1_AttackFinsihCallback(ExecuteArgs args)
    {
        iAttackSoldierCount--;
         DoAttackAoeHurtUpdate(0.3f);
        // The last soldier to finish starts the move back; with no soldiers the count starts at
        // zero, and no callback arrives to reach this.
        if (iAttackSoldierCount <= 0)
        {
            DoStartBackMove();
        }
    }

    protected override void MovingStartAfterAttack()
    {
		// Once the defender is destroyed nothing moves back, and the base call is skipped too.
		if(_defBehavior.IsDestroied()) return;

        base.MovingStartAfterAttack();


        /** attacker UnitA与逐个Soldier */


        //检测并计算attacker units 对方units移动路径并行移动
        List<Soldier> lstSoldiers = _atkBehavior.director3D.lstLiveSoldiers;

        //逐个Soldier 各自进入movingback
        Vector3 localAttackPos = MathCaUtil.ToVector3(_atkBehavior.GetAttribute<ComAttribute>().curPosIdx, 0.01f);

		PathNode localAttackPNode = new PathNode(localAttackPos.x, localAttackPos.z);
        BaseBattleMoveExecutor executor = new BaseBattleMoveExecutor(_atkBehavior, command, null, localAttackPNode);
        executor.Execute();

        // Now counted over lstLiveSoldiers, a different list from the one used for the attack.
        iAttackSoldierCount = lstSoldiers.Count;
        for (int i = 0; i < lstSoldiers.Count; i++)
        {
            Soldier soldier = lstSoldiers[i];
            PathNode pathNode = new PathNode(localAttackPos.x + soldier.offset.x, localAttackPos.z + soldier.offset.z);
            SoldierMoveExecutor ss = new SoldierMoveExecutor(soldier, null, pathNode, 0f, false, false, false);
            Hashtable args = new Hashtable();
            args.Add("soldier", soldier);
            ss.SetFinsihCallbackArgs(args);
            ss.SetFinishCallback(OnStep_2_MoveBackFinishCallback);
            ss.Execute();
        }
    }

    protected override void MovingEndAfterAttack()
    {
        OnStep_3_AllActionFinsihCallback(null);
    }

    private void OnStep_2_MoveBackFinishCallback(ExecuteArgs args)
    {
        Soldier soldier = (Soldier)args.hsArgs["soldier"];

        iAttackSoldierCount--;

        // A player unit with no action value left keeps its soldiers in defence; AI units, and
        // units with action left, go idle.
        if (!_atkBehavior.GetAttribute<ComAttribute>().isAI && _atkBehavior.GetAttribute<FightAttribute>().curActionVal <= 0f)
        {
            soldier.DoDefenceState(0f);
        }
        else
        {
			soldier.DoIdleState(0f);
        }
    }

    //整场战斗结束
    private void OnStep_3_AllActionFinsihCallback(ExecuteArgs args)
    {
		
		_atkBehavior.ShowOutline();
		_defBehavior.ShowOutline();
        ExecuteFinishCallback();
    }
}
