/*
 * Runs a ranged attack on a facility. Each live attacker soldier fires through its own
 * SoldierAttackFacilityExecutor after a random delay of up to 0.4 seconds. The executor finishes
 * as soon as the last soldier reports back, with no move back. Only the defender receives hurt
 * values, and only the attacker's outline is hidden and then shown again.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class RemoteAttack2FacityExecutor : Base3DAttackExcutor {

    //当前步骤存活attacker soldier leave count
    int iAttackSoldierCount = 0;

    public RemoteAttack2FacityExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command)
		: base(attacker, defencer, command)
    {
    }

    protected override void DoStartAttack()
    {
        RandomDeathSoldiers(false);

		_atkBehavior.HideOutline();
        base.DoStartAttack();
    }

    protected override void MovingStartBeforAttack(List<int> lstPath)
    {
        base.MovingStartBeforAttack(lstPath);

        //移动行为特殊处理
        List<Soldier> lstSoldiers = _atkBehavior.director3D.lstLiveSoldiers;
        iAttackSoldierCount = lstSoldiers.Count;
        AllockUnitHurtValues(_defBehavior, defencerLoseHurtValue);

        for (int i = 0; i < lstSoldiers.Count; i++)
        {
            Soldier soldier = lstSoldiers[i];
            float inDelay = UnityEngine.Random.Range(0.0f, 0.4f);

            SoldierAttackFacilityExecutor ee = new SoldierAttackFacilityExecutor(soldier, _defBehavior, lstPath, inDelay, _bstrikeAttack, _isAoeValid);
            Hashtable args = new Hashtable();
            args.Add("soldier", soldier);
            ee.SetFinsihCallbackArgs(args);
            ee.SetFinishCallback(OnStep_1_AttackFinsihCallback);
            // No AoE release hook is set here, unlike the near attack executors.
            ee.Execute();
        }
    }

    protected void OnStep_1_AttackFinsihCallback(ExecuteArgs args)
    {
        iAttackSoldierCount--;

        Soldier soldier = (Soldier)args.hsArgs["soldier"];
        // A player unit with no action value left puts each finishing soldier into defence;
        // otherwise the soldier keeps the state its executor left it in.
        if (!_atkBehavior.GetAttribute<ComAttribute>().isAI && _atkBehavior.GetAttribute<FightAttribute>().curActionVal <= 0f)
        {
            soldier.DoDefenceState(0f);
        }
        // The last soldier fires the finish; with no live soldiers no callback arrives, so this is
        // not reached.
        if (iAttackSoldierCount <= 0)
        {
			_atkBehavior.ShowOutline();
            ExecuteFinishCallback();
        }
    }
}
