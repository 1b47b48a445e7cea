/*
 * Runs a ballista attack command by handing control to the Ballista2 component through callbacks.
 * DoStart registers the executor's handlers and then starts the attack. Each hit applies damage to
 * an army unit or destroys a building as it happens. The finish callback clears the handlers and
 * reports to the scheduler. ExecuteFinishCallback then removes the army targets that were marked
 * destroyed.
 */
using UnityEngine;

public class BaseBallistaAttackExecutor : CmdExecutor
{
    protected Ballista2Behavior mBehavior;
    protected bool bStrikeAttack;

    public BaseBallistaAttackExecutor(ZentafenCommand command, float delaytime)
        : base(command, delaytime)
    {
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(command.actorID);
    
        // The actor's behavior is cast with as, so mBehavior is null if the unit is not a
        // Ballista2Behavior.
        this.mBehavior = unit.behavior as Ballista2Behavior;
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
    /// <summary>
    /// The callbacks are set before DoStartAttack so that any event the ballista raises during the
    /// attack reaches this executor.
    /// </summary>
    protected virtual void DoStart()
    {
        Ballista2AttackCommand cmd = (Ballista2AttackCommand)command;

        //(0) 获取战斗单位
        bStrikeAttack = mBehavior.IsFullAnger();

        //(1) 设置行为回调
        SetBallisaCallback();

        //(2) 开始战斗
        mBehavior.UpdateAction(-cmd.acionVal);
        mBehavior.DoStartAttack(cmd, this.bStrikeAttack);

        mBehavior.ShowUnderFog();

        mBehavior.UpdateBuff(cmd.GetBuffs(mBehavior.GetAttribute<ComAttribute>().clientID));

        // Limits the UI camera's event mask to the "UI" layer while the ballista attack plays.
        TouchManager.Instance.SetUICameraEventMask("UI");

        mBehavior.ShowUnderBuilding();
    }
    protected override bool IsCanExecute()
    {
        if (command == null)
        {
            return true;
        }
        // The ballista runs only if its unit is alive and the command's relations are not busy in
        // the assist scheduler; a null command is runnable without activation.
        ArmyUnit activeUnit = HubDataUtil.Get_ArmyUnit(command.actorID);
        Ballista2AttackCommand cmd = (Ballista2AttackCommand)command;
        if (!activeUnit.behavior.IsDestroied() && !ActivityAssistScheduler.Instance().IsActive(cmd.GetRelations()))
        {
            ActiveExecutor();

            return true;
        }

        return false;
    }
    protected virtual void OnBallisaStartingAttack()
    {
        
    }
    /// <summary>
    /// If the attack cannot start, the move range and the unit's operate panel are shown again.
    /// </summary>
    protected virtual void OnBallisaStartingFailed()
    {
         mBehavior.ShowMoveRange();
         ArmyOperatePanel.ShowPanel(this.mBehavior, true);
    }
    /// <summary>
    /// The strike shot runs on every hit of a full-anger attack. Army and building targets are then
    /// handled by type, and any other type only gives the attacker its anger.
    /// </summary>
    protected void OnBallisaHitTarget(Ballista2AtomAttack atomAttack)
    {
        if (bStrikeAttack)
        {
            ExecutorUtil.DoStrikeAttackShot(mBehavior, false);
        }
        if (atomAttack.type == editor_object_type.ARMY)
        {
            OnHitArmyUnitTarget(atomAttack);
        }
        else if (atomAttack.type == editor_object_type.BUILDING)
        {
            OnHitBuildUnitTarget(atomAttack);
        }
        else
        {
            OnAttackerHitTargetPerAtomAttack(atomAttack);
        }

    }
    protected virtual void OnBallisaRotateAnimFinished()
    {
        if (bStrikeAttack)
        {
            AudioManager.Play(ArmyUtil.GetPitchSound(CArmyType.Nuche, true, 0));
        }
    }
    /// <summary>
    /// When the hit carries a new position index other than -1, the target slides there over 0.3s
    /// and keeps its current height.
    /// </summary>
    protected virtual void OnHitTargetUnit(BaseBehavior defencerBehavior, Ballista2AtomAttack atomAttack)
    {
        if (atomAttack.defNexPosIdx != -1)
        {
            Vector2 defPos = WorldCoordUtil.IdToWorld(atomAttack.defNexPosIdx);
            Vector3 vec3 = new Vector3(defPos.x, defencerBehavior.transform.position.y, defPos.y);
            TweenPosition.Begin(defencerBehavior.gameObject, 0.3f, vec3);
        }
    }
    /// <summary>
    /// The handlers are cleared and the ballista's flags are reset before the scheduler is told,
    /// and ExecuteFinishCallback follows last.
    /// </summary>
    protected virtual void OnFinished()
    {
        mBehavior.HideUnderFog();
        mBehavior.HideUnderBuilding();
        mBehavior.DoDeplete(false, false);
        SetBallisaCallbackEmpty();
        this.ExecuteFinishNotifyCommandScheduler(this.mBehavior.GetAttribute<ComAttribute>().clientID);

        this.ExecuteFinishCallback();
    }

    public override void ExecuteFinishCallback()
    {
        Ballista2AttackCommand cmd = (Ballista2AttackCommand)command;
        // Only army targets are removed here; buildings are already destroyed in
        // OnHitBuildUnitTarget.
        for (int i = 0; i < cmd.lstAtomTarget.Count; i++)
        {
            AtomAttack atomTarget = cmd.lstAtomTarget[i];
            if (atomTarget.type == editor_object_type.ARMY)
            {
                ArmyUnit target = HubDataUtil.Get_ArmyUnit(atomTarget.clientID);
                if (target != null && target.behavior.IsDestroied())
                {
                    target.Destroy(0.0f,true,true,true); UnityEngine.Debug.Log("--->Destory unit [" + atomTarget.clientID + "] on BaseBallistaAttackExecutor ExecuteFinishCallback!!!!");
                }
            }
        }
        InActiveExecutor();

        base.ExecuteFinishCallback();
    }
    void OnHitArmyUnitTarget(Ballista2AtomAttack atomAttack)
    {
        ArmyUnit target = HubDataUtil.Get_ArmyUnit(atomAttack.clientID);
        // Targets that are missing or already destroyed are skipped and give no anger to the
        // attacker.
        if (target != null && !target.behavior.IsDestroied())
        {
            this.OnAttackerHitTargetPerAtomAttack(atomAttack);

            Ballista2AttackCommand cmd = (Ballista2AttackCommand)command;

            target.behavior.UpdateLife(atomAttack.hurtVal);
            target.behavior.UpdateNuqiVal(atomAttack.defNuqiVal, null);
            ((FightUnitBehavior)target.behavior).UpdateBuff(cmd.GetBuffs(target.behavior.GetAttribute<ComAttribute>().clientID));

            // The bar is first updated with the hurt value and then refreshed with 0 and true.
            target.behavior.UpdateLifeBar(atomAttack.hurtVal, false);
            target.behavior.UpdateLifeBar(0.0f, true);
            target.behavior.UpdateNuqiBar();
            target.behavior.ShowDamage(atomAttack.hurtVal, 0.7f);
            target.behavior.ShowKilled();
            OnHitTargetUnit(target.behavior, atomAttack);
        }
    }
    /// <summary>
    /// A building hit plays an extra effect for full-anger attacks, then the explosion, sound and
    /// camera shake, and then the building is destroyed right away.
    /// </summary>
    void OnHitBuildUnitTarget(Ballista2AtomAttack atomAttack)
    {
        ArmyUnit target = HubDataUtil.Get_BuildUnit(atomAttack.clientID);
        if (target != null && !target.behavior.IsDestroied())
        {
            this.OnAttackerHitTargetPerAtomAttack(atomAttack);

            Vector3 effPos2 = target.behavior.transform.position;


            if (bStrikeAttack)
            {
                BattleEffectManager.Instance().PlayEff(BattleUtil.GetBuff0(CArmyType.Nuche), effPos2, 1.0f, 0.0f, 1.4f);
            }
            BattleEffectManager.Instance().PlayEff("bz", new Vector3(effPos2.x, effPos2.y + 0.5f, effPos2.z), 1.0f, 0.0f,1.4f);
            AudioManager.Play("boom");
            CameraShake.Shake(0.01f, 0.05f, false);

            ArmyUnit atkUnit = HubDataUtil.Get_ArmyUnit(atomAttack.armyClientID);
            if (atkUnit != null)
            {
                atkUnit.behavior.ShowUnderBuilding();
            }
            HubDataUtil.Destroy_BuildUnit(atomAttack.clientID, 0.0f, target.behavior.GetAttribute<ComAttribute>().isAI);
        }
    }
    void OnAttackerHitTargetPerAtomAttack(AtomAttack atomAttack)
    {
        mBehavior.UpdateNuqiVal(atomAttack.atkNuqiVal, null);
        mBehavior.UpdateNuqiBar();
    }
    /// <summary>
    /// Returns 0 when the index has no hex node, otherwise the army ID found on that node.
    /// </summary>
    int GetArmyUnitIDInIdx(int idx)
    {
        int ret = 0;
        PlaneHexMap.HexNode hexNode = WorldUtil.GetHexNode(idx);
        if (hexNode != null)
        {
            ret = PlaneHexMap.WorldArmyUtil.GetArmyID(hexNode);
        }
        return ret;
    }
    void SetBallisaCallback()
    {
        Ballista2 ballisa = mBehavior.GetBallisa();

        ballisa.SetBallisaAttackStartedCallback(OnBallisaStartingAttack);
        ballisa.SetBallisaAttackStartFailedCallback(OnBallisaStartingFailed);
        ballisa.SetBallisaAttackFinishedCallback(OnFinished);
        ballisa.SetBallisaHitTargetCallback(OnBallisaHitTarget);
        ballisa.SetBallisaRotateAnimationFinishedCallback(OnBallisaRotateAnimFinished);
    }
    /// <summary>
    /// Resets the ballista's isPlayingAttack and isDoing flags and clears all five callbacks, so
    /// later ballista events do not reach this finished executor.
    /// </summary>
    void SetBallisaCallbackEmpty()
    {
        Ballista2 ballisa = mBehavior.GetBallisa();
        ballisa.isPlayingAttack = false;
        ballisa.isDoing = false;

        ballisa.SetBallisaAttackStartedCallback(null);
        ballisa.SetBallisaAttackStartFailedCallback(null);
        ballisa.SetBallisaAttackFinishedCallback(null);
        ballisa.SetBallisaHitTargetCallback(null);
        ballisa.SetBallisaRotateAnimationFinishedCallback(null);
    }
}
