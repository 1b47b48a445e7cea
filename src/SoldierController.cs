/*
 * Drives one soldier's battle animations. Each Do* entry point records a target and a completion
 * callback, puts the soldier's state machine into an attack state, and starts a coroutine that
 * waits a BattleUtil-computed time before ending the exchange. Animation events fired during
 * playback advance mCurAttackCounter, hurt or kill the target, and pick the soldier's next state.
 * Damage values queued by AddHurtValue are drained one per blood-splash event, and all at once at
 * death, to refresh the life bar. SetSoldier must be called before Unity runs Start, because Start
 * reads the soldier's parent attributes; OnDespawned resets the fields for pooled reuse.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SoldierController : MoveController {

    private delegate void OnArrowAttackFinishedDelegate();
    /// <summary>
    /// Spawn point for arrows and the height of the aim plane; remote attacks read it directly, so
    /// it must be assigned on archers.
    /// </summary>
    public Transform WeaponTail;

    private Soldier mSoldier;

    /// <summary>
    /// Each Do* method leaves at most one of these two set: enemyTarget for a soldier,
    /// enemyTargetEx for a facility.
    /// </summary>
    private Soldier enemyTarget = null;
    private BaseBehavior enemyTargetEx = null;
    /// <summary>
    /// Aim point for projectiles, set by DoAttack and DoAttackFacility and read by doFlyAttack.
    /// </summary>
    private Vector3 targetPos = Vector3.zero;
    /// <summary>
    /// Chooses which arrow-landing callback OnRemoteAttackReleaseEvent attaches.
    /// </summary>
    private bool isTargetFacity = false;
    private bool bAttacker;

    /// <summary>
    /// mCurAttackCounter counts finished attack loops in the current exchange; the exchange ends
    /// when it reaches mAttackLimitCount, which Start sets to 1 for erect units and 2 otherwise.
    /// </summary>
    public int mCurAttackCounter = 0;
    public int mAttackLimitCount = 2;
    public int mInitAttackLimitCount = 2;
    private Vector3 initLocalScale;
    /// <summary>
    /// Arrow speed in world units per second, used both for arrow flight time and for the hurt
    /// delay in DoHurt.
    /// </summary>
    private float fArrowSpeed = 15.0f;

    // skill
    public Transform mSkillAnchor; // 技能释放位置
    public Transform mStrikeSkillAnchor;
    public Transform mShadowTrans; // 影子特效位置

    // hurt list
    public List<int> mlstHurtValue = new List<int>();

    // event handler
    private event ActionCallbackHandler doFinishedDelegateFunc;
    /// <summary>
    /// Completion callbacks; each is invoked with mSoldier when its coroutine finishes.
    /// </summary>
    private event ActionCallbackHandler doIdleExFinishedDelegateFunc;
    private event ActionCallbackHandler doAttackFinishedDelegateFunc;
    private event ActionCallbackHandler doMoveFinishedDelegateFunc;
    private event ActionCallbackHandler doHurtFinishedDelegateFunc;
    /// <summary>
    /// One-shot handler, cleared as soon as it fires.
    /// </summary>
    private OnVoidHandler notifyStrikeSkillReleaseEvent;


    // Use this for initialization
    void Start() {
        FightAttribute attr = mSoldier.parent.behavior.GetAttribute<FightAttribute>();
        // An erect unit finishes after one attack loop, any other unit after two.
        mAttackLimitCount = attr.isErectUnit ? 1 : 2;
        mInitAttackLimitCount = mAttackLimitCount;
        initLocalScale = transform.localScale;

        ActionFSM afsm = GetComponent<ActionFSM>();
        // Animation and move speed come from the Battle_Deploy table row keyed by the army type's
        // integer value as a string; float.Parse throws if the cell is not numeric.
        float speed = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][((int)attr.armyType).ToString()][Battle_Deploy.anim_speed]);
        afsm.SetAnimSpeed(speed);

        moveSpeed = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][((int)attr.armyType).ToString()][Battle_Deploy.move_speed]);
    }

    // Update is called once per frame
    void Update() {
        DoUpdate();
    }

    #region ///============== 士兵信息 && public method ================///

    public bool HasEnemyTarget()
    {
        return enemyTarget != null || enemyTargetEx != null;
    }

    public BaseBehavior GetEnemyTargetEx()
    {
        return enemyTargetEx;
    }

    public bool isAttacker
    {
        set
        {
            bAttacker = value;
        }
        get
        {
            return bAttacker;
        }
    }

    public Soldier soldier
    {
        get { return mSoldier; }
    }

    public void SetSoldier(Soldier soldier)
    {
        mSoldier = soldier;
    }

    public void AddHurtValue(int value)
    {
        mlstHurtValue.Add(value);
    }

    public void ClearHurtVal()
    {
        mlstHurtValue.Clear();
    }

    /// <summary>
    /// Returns the oldest queued value and removes it, or 0 when nothing is queued; with [30, 12]
    /// it returns 30 and leaves [12].
    /// </summary>
    public int GetHurtValue()
    {
        int nHurtValue = 0;
        if (mlstHurtValue.Count > 0)
        {
            nHurtValue = mlstHurtValue[0];
            mlstHurtValue.RemoveAt(0);
        }
        return nHurtValue;
    }

    public void SetNotifyStrikeReleaseSkillEvent(OnVoidHandler handler)
    {
        notifyStrikeSkillReleaseEvent = handler;
    }

    /// <summary>
    /// Clearing after the call means a second strike-release event does nothing until a new handler
    /// is set.
    /// </summary>
    private void NotifyStrikeReleaseSkillEvent()
    {
        if (notifyStrikeSkillReleaseEvent != null)
        {
            notifyStrikeSkillReleaseEvent();
            notifyStrikeSkillReleaseEvent = null;
        }
    }

    #endregion

    //---------------------- 士兵控制接口 --------------------
    // 一般攻击
    public void DoAttack(Soldier target, bool isAttacker, float delaytime, bool bStrike, ActionCallbackHandler behaviorFinishfunc = null)
    {
        // Starting a new exchange resets the loop counter and drops any facility target from a
        // previous one.
        mCurAttackCounter = 0;
        bAttacker = isAttacker;
        enemyTarget = target;
        enemyTargetEx = null;
        isTargetFacity = false;
        doAttackFinishedDelegateFunc = behaviorFinishfunc;

        // Arrows fly level at the weapon tail's height toward the target's x and z; without a tail
        // they aim at the target's own height.
        float planey = WeaponTail != null ? WeaponTail.position.y : enemyTarget.trans.position.y;
        targetPos = new Vector3(enemyTarget.trans.position.x, planey, enemyTarget.trans.position.z);
        mSoldier.stateMachine.SetCurrentState(new SAttackState(delaytime, bStrike));

        FightAttribute attr = mSoldier.parent.behavior.GetAttribute<FightAttribute>();
        // After this time DoStartAttack applies pending deaths and runs the callback.
        float attackTime = BattleUtil.GetAttackTimeLength(attr.armyType, delaytime, bStrike, attr.areaSwap);
        StartCoroutine(DoStartAttack(attackTime));
    }

    // 休战状态下攻击
    public void DoErectAttack(float delaytime, bool bStrike, ActionCallbackHandler func)
    {
        mCurAttackCounter = 0;
        bAttacker = true;
        // No target is set, so hurt notifications and arrow landings during this attack do
        // nothing.
        enemyTarget = null;
        enemyTargetEx = null;
        doAttackFinishedDelegateFunc = func;
        mSoldier.stateMachine.SetCurrentState(new SAttackState(delaytime, bStrike));

        FightAttribute attr = mSoldier.parent.behavior.GetAttribute<FightAttribute>();
        float attackTime = BattleUtil.GetAttackTimeLength(attr.armyType, delaytime, bStrike, attr.areaSwap);
        StartCoroutine(DoStartAttack(attackTime));
    }

    public void DoAttackFacility(BaseBehavior facility, float delaytime, bool bStrike, ActionCallbackHandler func)
    {
        bAttacker = true;
        enemyTarget = null;
        enemyTargetEx = facility;
        mCurAttackCounter = 0;
        doAttackFinishedDelegateFunc = func;
        isTargetFacity = true;

        // Without a weapon tail, the aim height is half the facility's height above its base, e.g.
        // base y 0 and height 2 give 1; mSoldier.offset then shifts the aim point.
        float planey = WeaponTail != null ? WeaponTail.position.y : enemyTargetEx.transform.position.y + (enemyTargetEx.adapter.GetHeight() / 2.0f);
        targetPos = new Vector3(enemyTargetEx.transform.position.x, planey, enemyTargetEx.transform.position.z) + mSoldier.offset;
        mSoldier.stateMachine.SetCurrentState(new SAttackState(delaytime, bStrike));

        // bErect is true only when the facility's army type is Zhucheng and this soldier is
        // already marked for death.
        bool bErect = enemyTargetEx.GetAttribute<FightAttribute>().armyType == CArmyType.Zhucheng && mSoldier.bReadyforDeath;

        FightAttribute attr = mSoldier.parent.behavior.GetAttribute<FightAttribute>();
        float attackTime = BattleUtil.GetAttackTimeLength(attr.armyType, delaytime, bStrike, attr.areaSwap, bErect);
        StartCoroutine(DoStartAttack(attackTime));
    }

    // 主城攻击 支援
    public void DoAssisAttack(float delaytime, bool bStrike, ActionCallbackHandler behaviorFinishfunc)
    {
        // Not an attacker and no target, so DoStartAttack skips the death checks and
        // OnAttackOverEvent takes its non-attacker branch.
        bAttacker = false;
        enemyTarget = null;
        enemyTargetEx = null;
        mCurAttackCounter = 0;
        isTargetFacity = false;
        doAttackFinishedDelegateFunc = behaviorFinishfunc;
        mSoldier.stateMachine.SetCurrentState(new SAttackState(delaytime, bStrike));

        FightAttribute attr = mSoldier.parent.behavior.GetAttribute<FightAttribute>();
        float attackTime = BattleUtil.GetAttackTimeLength(attr.armyType, delaytime, bStrike, attr.areaSwap);
        StartCoroutine(DoStartAttack(attackTime));
    }

    public void DoHurt(Soldier target, float delaytime, bool bStrike, ActionCallbackHandler behaviorFinishfunc = null)
    {
        bAttacker = false;
        enemyTarget = target;
        mCurAttackCounter = 0;
        doHurtFinishedDelegateFunc = behaviorFinishfunc;
        // The attributes come from target, the soldier attacking this one, since its army type and
        // strike decide how long the hurt lasts.
        FightAttribute attr = target.parent.behavior.GetAttribute<FightAttribute>();
        // The delay includes the arrow flight over the distance between the two soldiers at
        // fArrowSpeed.
        float hurtTime = BattleUtil.GetRemoteHurtTimeLength(attr.armyType, transform.position, enemyTarget.trans.position, fArrowSpeed, delaytime, mSoldier.bReadyforDeath, bStrike, attr.areaSwap);
        StartCoroutine(StartHurtPlay(hurtTime));
    }

    public void PingPongScale(float duringtime, float scaleTo)
    {
        StartCoroutine(StartPingPoongScale(duringtime, scaleTo));
    }

    /// <summary>
    /// Scales to scaleTo times the initial scale over half the duration, then back; duringtime 0.4
    /// and scaleTo 1.2 give 0.2 s up to 1.2x and 0.2 s back.
    /// </summary>
    IEnumerator StartPingPoongScale(float duringtime, float scaleTo)
    {
        float time = duringtime / 2.0f;
        Vector3 newScale = initLocalScale * scaleTo;
        TweenScale.Begin(transform.gameObject, time, newScale);

        yield return new WaitForSeconds(time);
        TweenScale.Begin(transform.gameObject, time, initLocalScale);
    }

    #region ///============== action schedule =====================///
    // wait duringtime
    IEnumerator DoStartIdleEx(float delaytime)
    {
        yield return new WaitForSeconds(delaytime);

        if (doIdleExFinishedDelegateFunc != null)
        {
            // One-shot: the callback is cleared after it runs.
            doIdleExFinishedDelegateFunc(mSoldier);
            doIdleExFinishedDelegateFunc = null;
        }
    }

    IEnumerator StartMovePlay(float delaytime)
    {
        yield return new WaitForSeconds(delaytime);

        bool bMoveFinishedFuncNull = doMoveFinishedDelegateFunc == null;
        LogDebug.Log("StartMovePlay " + bMoveFinishedFuncNull);
        if (doMoveFinishedDelegateFunc != null)
        {
            doMoveFinishedDelegateFunc(mSoldier);
        }
    }

    IEnumerator StartPausePlay(float delaytime)
    {
        yield return new WaitForSeconds(delaytime);

        // Resumes the paused ActionFSM before reporting completion.
        ActionFSM afsm = transform.GetComponent<ActionFSM>();
        afsm.Pause(false);

        if (doFinishedDelegateFunc != null)
        {
            doFinishedDelegateFunc(soldier);
        }
    }

    void DoActionFinishedCall()
    {
        if (doFinishedDelegateFunc != null)
        {
            doFinishedDelegateFunc(soldier);
        }
    }

    IEnumerator DoStartAttack(float delaytime)
    {
        yield return new WaitForSeconds(delaytime);
        // Only the attacker resolves deaths here: it kills a target marked for death, and itself
        // when marked and not attacking a facility.
        if (bAttacker)
        {
            if (enemyTarget != null && enemyTarget.bReadyforDeath)
                enemyTarget.DoDeathState(0);

            if (soldier.bReadyforDeath && enemyTargetEx == null)
                soldier.DoDeathState(0);
        }

        // Without a callback the soldier's state is left to the animation events.
        if (doAttackFinishedDelegateFunc != null)
        {
            // Clearing the flag makes later hurt and over events take their non-attacker branches.
            isAttacker = false;
            if (!mSoldier.bReadyforDeath)
            {
                // A surviving soldier idles while it has action value left, otherwise it goes to
                // defence.
                if (mSoldier.parent.behavior.GetAttribute<FightAttribute>().curActionVal > 0)
                {
                    mSoldier.DoIdleState(0);
                }
                else
                {
                    mSoldier.DoDefenceState(0);
                }
            }
            doAttackFinishedDelegateFunc(mSoldier);
        }
    }

    IEnumerator StartHurtPlay(float delaytime)
    {
        yield return new WaitForSeconds(delaytime);

        if (doHurtFinishedDelegateFunc != null)
        {
            // A soldier marked for death keeps its state so the death path can take over.
            if (!mSoldier.bReadyforDeath)
            {
                mSoldier.DoIdleState(0);
            }
            doHurtFinishedDelegateFunc(mSoldier);
        }
    }

    #endregion

    #region ========================== play animation notification ===============================
    // 动作播放触发
    // 播放音效
    public void OnAttackNotifyEnemyHurtedEvent()
    {
        // The attack sound comes from this soldier's own army type.
        soldier.PlaySound(mSoldier.parent.behavior.GetAttribute<FightAttribute>().armyType.GetAttackSound(), 0);

        if (enemyTargetEx != null)
            DoUnitEnemeyHurtNofity();
        else
            DoEnemySoldierHurtNotify();
    }

    void DoEnemySoldierHurtNotify()
    {
        if (enemyTarget == null)
            return;

        // Only the attacking side applies hurt here.
        if (isAttacker)
        {
            // The target dies only on the final loop; with a limit of 2, counter 1 means death and
            // counter 0 means a hurt reaction, since the counter is incremented in
            // OnAttackOverEvent.
            if (enemyTarget.bReadyforDeath && mCurAttackCounter >= mAttackLimitCount - 1)
            {
                enemyTarget.DoDeathState(0);
            }
            else
            {
                enemyTarget.DoHurtState(0);
            }
        }
    }

    void DoUnitEnemeyHurtNofity()
    {
        // Facilities react through their UnitController rather than a soldier state.
        if (enemyTargetEx != null && enemyTargetEx.transform != null)
            enemyTargetEx.transform.GetComponent<UnitController>().DoHurt();
    }

    public void OnAttackStartEvent()
    {
    }

    public void OnReleaseSkillEvent()
    {
        // 计算武器类型
        if (mSoldier.stateMachine.currentState.state != SoldierState.ATTACK)
            return;

        FightAttribute atkAttr = mSoldier.parent.behavior.GetAttribute<FightAttribute>();
        // A Nuche stops releasing the skill once three loops have finished.
        if (atkAttr.armyType == CArmyType.Nuche && mCurAttackCounter >= 3)
            return;

        SkillReleaseShow.DoReleaseAttackSkill(atkAttr, mSkillAnchor);
    }

    public void OnReleaseStrikeSkillEvent()
    {
        // 计算武器类型
        if (mSoldier.stateMachine.currentState.state != SoldierState.STRIKE)
            return;

        FightAttribute atkAttr = mSoldier.parent.behavior.GetAttribute<FightAttribute>();
        if (atkAttr.armyType == CArmyType.Nuche && mCurAttackCounter >= 3)
            return;

        SkillReleaseShow.DoReleaseStrikeAttackSkill(atkAttr, mStrikeSkillAnchor);
        NotifyStrikeReleaseSkillEvent();
    }

    // remote attack animation event
    public void OnRemoteAttackReleaseEvent()
    {
        FightAttribute atkAttr = mSoldier.parent.behavior.GetAttribute<FightAttribute>();
        soldier.PlaySound(atkAttr.armyType.GetAttackSound(), 0);

        string perfebName = PathConst.ResModelRoot + "Soldiers/jian";
        // Facility and soldier targets use different landing callbacks, picked by isTargetFacity.
        if (isTargetFacity)
        {
            doFlyAttack(perfebName, fArrowSpeed, 0f, new EventDelegate(OnFlyAttackUnitFinishCallback));
        }
        else
        {
            doFlyAttack(perfebName, fArrowSpeed, 0f, new EventDelegate(OnFlayAttackSoldierFinishCallback));
        }
    }

    // 主行为完成
    public void OnAttackOverEvent()
    {
        // Called once per attack loop.
        mCurAttackCounter++;
        if (isAttacker == true)
        {
            // On reaching the limit the attacker dies if marked, otherwise stops attacking and
            // idles.
            if (mCurAttackCounter >= mAttackLimitCount)
            {
                if (mSoldier.bReadyforDeath)
                {
                    mSoldier.DoDeathState(0);
                }
                else
                {
                    isAttacker = false;
                    mSoldier.DoIdleState(0);
                }


                if (enemyTarget != null)
                {
                    // A target marked for death has its counter pushed to its own limit, so its
                    // OnHurtOverEvent takes the death branch.
                    if (enemyTarget.bReadyforDeath || enemyTarget.bRealforDeath)
                    {
                        enemyTarget.controller.mCurAttackCounter = enemyTarget.controller.mAttackLimitCount;
                    }
                }
            }
        }
        else
        {
            // A defender or support soldier marked for death dies when its animation ends, unless
            // it was attacking a facility.
            if (mSoldier.bReadyforDeath && enemyTargetEx == null)
            {
                mSoldier.DoDeathState(0);
            }
            else
            {
                mSoldier.DoIdleState(0);
            }
        }
    }

    // 受击 - 血飞溅
    public void OnHurtBloodsSplashEvent()
    {
        // 播放特效
        Vector3 Pos = new Vector3(transform.position.x, transform.position.y - 0.3f, transform.position.z);
        // The hit effect is placed 0.3 units below the soldier's origin.
        SkillReleaseShow.DoReleaseCommonSkill("common_hit", Pos);

        // 刷新血量
        mSoldier.parent.behavior.UpdateLifeBar(GetHurtValue());
    }

    // 受击动作结束
    public void OnHurtOverEvent()
    {
        // 判断是否下一步动作
        if (!isAttacker)
        {
            if (!mSoldier.bReadyforDeath)
            {
                // A surviving defender goes to defence when its action value is used up or its
                // muicontroller reports depletion, otherwise idles.
                if (mSoldier.parent.GetAttribute<FightAttribute>().curActionVal <= 0 || mSoldier.muicontroller.IsDeplete())
                {
                    mSoldier.DoDefenceState(0);
                }
                else
                {
                    mSoldier.DoIdleState(0);
                }
            }
            else
            {
                // A soldier marked for death dies only after the loop counter reaches the limit,
                // which OnAttackOverEvent may set from the other side.
                if (mCurAttackCounter >= mAttackLimitCount)
                {
                    if (mSoldier.bReadyforDeath || mSoldier.bRealforDeath)
                        mSoldier.DoDeathState(0);
                    else
                        mSoldier.DoIdleState(0);
                }
                else
                {
                    mSoldier.DoIdleState(0);
                }
            }
        }
        else
        {
            // An attacker hurt mid-attack counts the interrupted loop and restarts the same kind
            // of attack, strike or normal.
            if (soldier.stateMachine.GetLastState() == SoldierState.ATTACK
                || soldier.stateMachine.GetLastState() == SoldierState.STRIKE)
            {
                bool bStrike = soldier.stateMachine.GetLastState() == SoldierState.STRIKE;
                mSoldier.controller.mCurAttackCounter++;
                mSoldier.DoAttackState(0, bStrike);
            }
        }
    }

    // 死亡
    public void OnDeathStartEvent()
    {
        // 播放特效
        Vector3 Pos = new Vector3(transform.position.x + transform.collider.bounds.size.x / 7, transform.position.y + transform.collider.bounds.size.y / 2, transform.position.z);
        // The effect is offset by a seventh of the collider's width and raised to half its height.
        SkillReleaseShow.DoReleaseCommonSkill("common_hit", Pos);

        // 刷新血量
        while (mlstHurtValue.Count > 0)
        {
            // Every queued damage value is applied so the life bar shows the full loss before
            // death.
            mSoldier.parent.behavior.UpdateLifeBar(GetHurtValue());
        }
    }

    public void OnDeathOverEvent()
    {
        // 播放下沉动画
        Vector3 newpos = new Vector3(transform.position.x, transform.position.y - gameObject.collider.bounds.size.y, transform.position.z);
        // Sinks the body by its collider height over 0.8 s.
        TweenPosition t = TweenPosition.Begin(gameObject, 0.8f, newpos);
        t.PlayForward();
    }
    #endregion

    #region ////======================== private function ============================

    void OnFlayAttackSoldierFinishCallback()
    {
        if (enemyTarget == null)
            return;

        // The final loop on a target marked for death switches it straight into the death state.
        if (enemyTarget.bReadyforDeath && mCurAttackCounter >= mAttackLimitCount - 1)
        {
            enemyTarget.stateMachine.SetCurrentState(new SDeathState(0f));
        }
        else if (isAttacker == true)
        {
            enemyTarget.DoHurtState(0);

            // An attacking hit also staggers every live soldier in the target's director3D list
            // with a random 0.08 to 0.18 s delay.
            List<Soldier> lstSoldier = enemyTarget.parent.behavior.director3D.lstLiveSoldiers;
            for (int i = 0; i < lstSoldier.Count; i++)
            {
                Soldier singleSoldier = lstSoldier[i];
                singleSoldier.DoHurtState(UnityEngine.Random.Range(0.08f, 0.18f));
            }
        }
        else
        {
            // On the non-attacker path the target's next queued damage is applied to its life bar.
            enemyTarget.parent.behavior.UpdateLifeBar(enemyTarget.GetHurtValue());
        }
    }

    public virtual void OnIdleExStartEvent() { }
    public virtual void OnIdleExOverEvent() { }

    /// <summary>
    /// Spawns the prefab at the weapon tail and tweens it to targetPos; flight time is distance
    /// over speed, e.g. 6 units at speed 15 take 0.4 s, and the object is destroyed after that
    /// time.
    /// </summary>
    private void doFlyAttack(string strPrefabs, float speed, float delaytime, EventDelegate delegateEvent)
    {
        // 获取起始点
        Vector3 weaponTailPos = WeaponTail.transform.position;

        GameObject obj = Instantiate(Resources.Load(strPrefabs)) as GameObject;
        obj.transform.position = weaponTailPos;
        // Points the arrow's right axis from the target back toward the tail.
        obj.transform.right = weaponTailPos - targetPos;
        float attackTime = Vector3.Distance(targetPos, weaponTailPos) / speed;

        TweenPosition tp = TweenPosition.Begin(obj, attackTime, targetPos);
        tp.SetOnFinished(delegateEvent);
        // The tween follows Time.timeScale.
        tp.ignoreTimeScale = false;
        tp.delay = delaytime;

        Destroy(obj, attackTime);
    }

    void OnFlyAttackUnitFinishCallback()
    {
        if (enemyTargetEx == null)
            return;

        enemyTargetEx.transform.GetComponent<UnitController>().DoHurt();
    }

    #endregion

    public void RecoverStatus()
    {
        // Recover comes from MoveController; the facility target and callbacks are left as they
        // are.
        Recover();
        bAttacker = false;
        enemyTarget = null;
        mCurAttackCounter = 0;
        mlstHurtValue.Clear();
    }

    /// <summary>
    /// Returns every field to its default before the object goes back to the pool; the attack
    /// limits fall back to 2.
    /// </summary>
    void OnDespawned()
    {
        // 归还对象池前恢复状态
        enemyTarget = null;
        enemyTargetEx = null;
        targetPos = Vector3.zero;

        isTargetFacity = false;
        bAttacker = false;
        mCurAttackCounter = 0;
        mAttackLimitCount = 2;
        mInitAttackLimitCount = 2;
        mlstHurtValue.Clear();
        doFinishedDelegateFunc = null;
        doIdleExFinishedDelegateFunc = null;
        doAttackFinishedDelegateFunc = null;
        doMoveFinishedDelegateFunc = null;
        doHurtFinishedDelegateFunc = null;
        notifyStrikeSkillReleaseEvent = null;

        ActionFSM afsm = GetComponent<ActionFSM>();
        // Returns the ActionFSM to idle at its normal speed, undoing the speed set in Start.
        afsm.DoActionState(ActionFSM.ActionState.Idle, 0f);
        afsm.SetAnimSpeed(afsm.normalAnimSpeed);

        // Removes leftover tweens, such as the sinking one from OnDeathOverEvent, so they do not
        // move the pooled object.
        TweenPosition tp = gameObject.GetComponent<TweenPosition>();
        if (tp != null)
        {
            DestroyImmediate(tp);
        }

        // GetComponents returns an empty array when none are present, so the loop simply does not
        // run.
        var anis = gameObject.GetComponents<iTween>();
        if (anis != null)
        {
            for(int i = 0; i < anis.Length; i++)
            {
                DestroyImmediate(anis[i]);
            }
        }
    }
}
