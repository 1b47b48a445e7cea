/*
 * Makes a facility attack every live defender soldier directly, without moving soldiers. It
 * records how many defenders to wait for, makes them defend, marks deaths and shares out hurt
 * values. UnitController then plays one attack per defender soldier. When the last attack reports
 * back, the defender's display is refreshed before ExecuteFinishCallback runs.
 */
using System.Collections.Generic;
using UnityEngine;

public class FacityAttack2SoldiersExecutor : Base3DAttackExcutor
{
    /// <summary>
    /// Holds the number of pending per-soldier attacks, counted down by
    /// PlayAttackPerSoldierFinished.
    /// </summary>
    private int iActivityCount = 0;

    public FacityAttack2SoldiersExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command)
        : base(attacker, defencer, command, 0.0f)
    {

    }

    protected override void DoStartAttack()
    {
        iActivityCount = _defBehavior.director3D.lstLiveSoldiers.Count;
        TargetsDefend();
        RandomDeathSoldiers(false);
        base.DoStartAttack();
    }

    protected override void MovingStartBeforAttack(List<int> lstPath)
    {
        base.MovingStartBeforAttack(lstPath);
        List<Soldier> lstEnemys = _defBehavior.director3D.lstLiveSoldiers;
        UnitController ca = _atkBehavior.transform.GetComponent<UnitController>();
        AllockSoldiersHurtValues(lstEnemys, defencerLoseHurtValue);
        BattleViewController.FocusToRefInScreen(_defBehavior, _atkBehavior, 0.2f, true);
        for (int i = 0; i < lstEnemys.Count; i++)
        {
            // Each attack starts after a random delay of 0 to 0.7 seconds.
            ca.PlayAttackSoldier(lstEnemys[i], false, Random.Range(0f, 0.7f), PlayAttackPerSoldierFinished);
        }
    }

    private void PlayAttackPerSoldierFinished(ExecuteArgs args)
    {
        iActivityCount -= 1;
        // Using <= 0 means the callback also runs if the count started at zero or goes below it.
        if (iActivityCount <= 0)
        {
            OnStep_1_AttackFinsihCallback(null);
        }
    }

    protected void OnStep_1_AttackFinsihCallback(ExecuteArgs args)
    {
        _defBehavior.RefreshUnitMovingPerfomImmediately(false, 0.8f, bh =>
        {
            ExecuteFinishCallback();
        });
    }
}
