/*
 * Runs a catapult attack command. Once the base executor accepts it, DoStart samples the anger
 * state, spends action points and registers three callbacks on the catapult before the attack
 * animation starts. From then on the catapult drives the rest. OnRockHitTarget runs for each hit
 * and applies damage, rage and buffs to armies or removes destroyed buildings. DoFinishd tears
 * down overlays and notifies the scheduler, and OnStartAttackFailture restores the operate panel
 * when the attack cannot start. IsCanExecute lets the command run only while the actor exists and
 * none of the command's related units is active in ActivityAssistScheduler.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseCatapultAttackExecutor : CmdExecutor
{
    protected BaseBehavior mBehavior = null;
    protected bool bStrikeAttack = false;
    /// <summary>
    /// Protected, so only subclasses construct it; behavior must be a CatapultBehavior, because
    /// DoStart casts it to one.
    /// </summary>
    protected BaseCatapultAttackExecutor(BaseBehavior behavior, ZentafenCommand command,float delaytime):base(command,delaytime)
    {
        mBehavior = behavior;
    }

    public override bool Execute()
    {
        if (base.Execute())
        {
            DoStart();
            return true;
        }

        return false;
    }

    public virtual  void DoStart()
    {
        CatapultAttackCommand cpCommand = (CatapultAttackCommand)this.command;
        // Anger is read before the action cost is deducted, and the flag is passed to
        // DoCatapultAttackPerform to select a strike attack.
        bStrikeAttack = this.mBehavior.IsFullAnger();
        this.mBehavior.UpdateAction(-cpCommand.actionCost);
        this.mBehavior.ShowUnderFog();
        this.mBehavior.ShowUnderBuilding();
        // For AI actors the camera focuses on the first attack atom's index, or on -1 when there
        // are no atoms.
        if (this.mBehavior.GetAttribute<ComAttribute>().isAI)
        {
            int aimIdx = cpCommand.lstAtomAttack != null && cpCommand.lstAtomAttack.Count > 0 ? cpCommand.lstAtomAttack[0].idx : -1;
            BattleViewController.ForcusToIdx(aimIdx, 0.2f, null);
        }
        CatapultBehavior behavior = (CatapultBehavior)mBehavior;
        // The delegates are set before DoCatapultAttackPerform, because the catapult reports hits,
        // completion or failure through them.
        behavior.GetCatapult().SetCatapultAttackFinishedDelegate(DoFinishd);
        behavior.GetCatapult().SetCatapultAttackHitTargetDelegate(OnRockHitTarget);
        behavior.GetCatapult().SetCatapultAttackFailtureDelegate(OnStartAttackFailture);
        behavior.UpdateBuff(cpCommand.GetBuffs(behavior.GetAttribute<ComAttribute>().clientID));
        ArmyOperatePanel.HidePanel(0.0f);
        behavior.DoCatapultAttackPerform(cpCommand.shotPos, cpCommand.lstAtomAttack, bStrikeAttack);
    }

    protected virtual void OnRockHitTarget(AtomAttack atomAttack)
    {
        // The target comes from the army table for ARMY atoms; every other atom type is looked up
        // in the building table.
        ArmyUnit defUnit = atomAttack.type == editor_object_type.ARMY ? HubDataUtil.Get_ArmyUnit(atomAttack.clientID) : HubDataUtil.Get_BuildUnit(atomAttack.clientID);
        mBehavior.UpdateNuqiVal(atomAttack.atkNuqiVal);
        mBehavior.UpdateNuqiBar();
        if (defUnit != null)
        {
            defUnit.behavior.UpdateLife(atomAttack.hurtVal);
            // The life bar is updated twice: first with the damage value, then with zero and the
            // second flag set.
            defUnit.behavior.UpdateLifeBar(atomAttack.hurtVal, false);
            defUnit.behavior.UpdateLifeBar(0,true);
            if (atomAttack.type == editor_object_type.BUILDING)
            {
                // A destroyed building plays an explosion half a unit above its position, shakes
                // the camera and re-shows the attacking army under buildings before the building
                // is removed.
                if (defUnit.behavior.IsDestroied())
                {
                    Vector3 v = defUnit.behavior.transform.position;
                    BattleEffectManager.Instance().PlayEff("bz", new Vector3(v.x, v.y + 0.5f, v.z), 1.0f, 0, 1.4f);
                    AudioManager.Play("boom");
                    CameraShake.Shake(0.01f, 0.05f);
                    ArmyUnit actor = HubDataUtil.Get_ArmyUnit(atomAttack.armyClientID);
                    if (actor != null)
                    {
                        actor.behavior.ShowUnderBuilding();
                    }
                    HubDataUtil.Destroy_BuildUnit(atomAttack.clientID, 0.0f, defUnit.behavior.GetAttribute<ComAttribute>().isAI);
                }
            }
            else
            {
                defUnit.behavior.UpdateNuqiVal(atomAttack.defNuqiVal);
                defUnit.behavior.UpdateNuqiBar();
                // Only FightUnitBehavior targets receive buffs from the command, keyed by the
                // target's client ID.
                if (defUnit.behavior is FightUnitBehavior)
                {
                    CatapultAttackCommand cpCommand = (CatapultAttackCommand)this.command;
                    ((FightUnitBehavior)defUnit.behavior).UpdateBuff(cpCommand.GetBuffs(defUnit.behavior.GetAttribute<ComAttribute>().clientID));
                }
                defUnit.behavior.ShowDamage(atomAttack.hurtVal,1.0f);
                defUnit.behavior.ShowKilled();
            }
        }
    }

    protected virtual void DoFinishd()
    {
        mBehavior.HideMoveRange();
        mBehavior.HideAttackRange();
        mBehavior.HideUnderFog();
        mBehavior.DoDeplete(false);
        mBehavior.HideUnderBuilding();
        // The executor is deactivated before the scheduler is notified, and the finish callback
        // runs last to remove related armies that ended up destroyed.
        InActiveExecutor();
        ExecuteFinishNotifyCommandScheduler(mBehavior.GetAttribute<ComAttribute>().clientID);
        ExecuteFinishCallback();
    }

    protected virtual void OnStartAttackFailture()
    {
        // Restores the move range and operate panel and routes UI camera events to the UI layer so
        // the player can choose again; this path neither deactivates the executor nor notifies the
        // scheduler.
        mBehavior.ShowMoveRange();
        ArmyOperatePanel.ShowPanel(mBehavior, true);
        TouchManager.Instance.SetUICameraEventMask("UI");
    }

    public override void ExecuteFinishCallback()
    {
        CatapultAttackCommand atkCommand = (CatapultAttackCommand)this.command;
        List<int> listRlts = atkCommand.GetRelations();
        // Every related army other than the actor that is now destroyed is removed before the base
        // callback runs.
        for (int i = 0; i < listRlts.Count; ++i)
        {
            int ifidx = listRlts[i];
            if (ifidx == mBehavior.GetAttribute<ComAttribute>().clientID)
            {
                continue;
            }

            ArmyUnit defUnit = HubDataUtil.Get_ArmyUnit(ifidx);
            if (defUnit != null)
            {
                bool isDestroied = defUnit.behavior.IsDestroied();
                if (isDestroied)
                {
                    defUnit.Destroy(0, true, true);
                }
            }
        }
        base.ExecuteFinishCallback();
    }

    protected override bool IsCanExecute()
    {
        // A null command passes without activating anything.
        if (command == null)
            return true;

        ArmyUnit cmdUnit = HubDataUtil.Get_ArmyUnit(command.actorID);
        if (cmdUnit == null)
        {
            // When the actor no longer exists, its command is removed from the scheduler so it is
            // not tried again.
            BattleController.Instance().commandScheduler.RemoveCommand(command.Id);
            return false;
        }
        bool isDestroied = cmdUnit.behavior.IsDestroied();
        CatapultAttackCommand atkCommand = (CatapultAttackCommand)this.command;
        // The command runs only if the actor is alive and none of its related units is active;
        // ActiveExecutor then marks it active, which the IsActive checks in the other executors
        // see.
        if (false == isDestroied && false == ActivityAssistScheduler.Instance().IsActive(atkCommand.GetRelations()))
        {
            ActiveExecutor();
            return true;
        }
        return false;
    }


}
