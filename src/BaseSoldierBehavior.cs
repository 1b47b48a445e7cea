/*
 * Drives the per-soldier visuals of a fight unit made of several soldiers. Each override lets the
 * base FightUnitBehavior act first, then fans the same effect out over one of director3D's soldier
 * lists: live soldiers, all soldiers, or those not yet ready for death. Positions come from the
 * unit's hex node. The node's x and y become an X/Z center, MathCaUtil.getLineupPositions spreads
 * one slot per soldier around it, and each soldier receives its slot as an offset from that
 * center. Several timed effects run as coroutines, so they read the soldier lists when the wait
 * ends, not when the call is made.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using PlaneHexMap;
using I2.Loc;

public class BaseSoldierBehavior : FightUnitBehavior
{
    /// <summary>
    /// Runs the base teardown and the battle-finished check first. Then it removes the fog renderer
    /// component and clears this unit's field of view, using curVision from FightAttribute or 0
    /// when there is none. Only after that does it schedule the return to the pool.
    /// </summary>
    public override void Destroy(bool actionPlay, float delaytime, bool notifyEvt)
    {
        base.Destroy(actionPlay, delaytime, notifyEvt);
        DoCheckBattleFinished();

        // Both branches give 0.0, so the despawn delay below equals delaytime.
        float fixbytime = IBtInitializer.IsNormal() ? 0.0f : 0.0f;
        ComAttribute comatt = GetAttribute<ComAttribute>();
        FightAttribute fatt = GetAttribute<FightAttribute>();

        PlaneHexMap.PlaneFowRenderers pbg = gameObject.GetComponent<PlaneFowRenderers>();
        // DestroyImmediate removes the component at once rather than at the end of the frame.
        if (pbg != null)
            GameObject.DestroyImmediate(pbg);
        ISetter.Setter().Set_ArmyUnitFieldsofViewOnBehavior(comatt, fatt, fatt != null?fatt.curVision:0, false, 0.0f);
        // Task runs the coroutine on this object, so the unit stays in the scene until the delay
        // has passed.
        new Task(this, InternalDestroyDelay(delaytime + fixbytime));
    }

    /// <summary>
    /// Waits delay seconds, then hands the transform back to the Global pool and reparents it under
    /// that pool's transform. The same delay is passed to Despawn as well.
    /// </summary>
    private IEnumerator InternalDestroyDelay(float delay)
    {
        yield return new WaitForSeconds(delay);
        PoolManager.Pools["Global"].Despawn(this.transform, delay, PoolManager.Pools["Global"].transform);
    }

    public override void SetVisible(bool val)
    {
        base.SetVisible(val);

        // Soldier shadows are toggled only while the unit is alive; a destroyed unit leaves its
        // soldiers' shadows as they are.
        if (!IsDestroied())
        {
            for (int i = 0; i < director3D.lstLiveSoldiers.Count; ++i)
            {
                Soldier soldier = director3D.lstLiveSoldiers[i];
                soldier.SetShadowActive(val);
            }
        }
    }

    public override void Splash(bool splash, float val = 50, float during = 0)
    {
        // Passes the strength and the duration on to the base class.
        base.Splash(splash, val, during);
        // Uses lstAllSoldiers rather than only the live soldiers, so dead soldiers flash too.
        List<Soldier> lsAllS = director3D.lstAllSoldiers;
        for (int i = 0; i < lsAllS.Count; ++i)
            lsAllS[i].Splash(splash, val);

        // With a positive duration, a coroutine switches the soldiers' splash off afterwards;
        // Splash(true, 50, 1.5f) flashes for 1.5 s. With a duration of 0, the splash stays on
        // until Splash(false) is called.
        if (splash && during > 0)
            StartCoroutine(InternalSplash(during));
    }

    /// <summary>
    /// Reads lstAllSoldiers again after the wait, so the reset covers whatever soldiers the list
    /// holds at that moment.
    /// </summary>
    IEnumerator InternalSplash(float during)
    {
        yield return new WaitForSeconds(during);
        List<Soldier> lsAllS = director3D.lstAllSoldiers;
        for (int i = 0; i < lsAllS.Count; ++i)
            lsAllS[i].Splash(false);
    }

    /// <summary>
    /// When switching on, colors, speed and strength come from the army type via
    /// BattleUtil.GetOutRimSI. The defaults set first are always overwritten, because out
    /// parameters must be assigned by the callee.
    /// </summary>
    public override void OutRimSplash(bool splash)
    {
        List<Soldier> lsAllS = director3D.lstAllSoldiers;

        if (splash)
        {
            float speed = 0.7f;
            float strength = 1.0f;
            Color splashColor = Color.red;
            Color attenuationColor = Color.green;
            Color rimColor = Color.white;
            CArmyType cat = GetAttribute<FightAttribute>().armyType;
            BattleUtil.GetOutRimSI(cat, out splashColor, out attenuationColor, out rimColor, out speed, out strength);
            for (int i = 0; i < lsAllS.Count; ++i)
                lsAllS[i].OutRimSplash(splashColor, attenuationColor, rimColor, speed, strength);
        }
        else
        {
            for (int i = 0; i < lsAllS.Count; ++i)
                lsAllS[i].OutRimSplashClose();
        }
    }

    /// <summary>
    /// Places soldiers back on their lineup slots around the unit's current hex, either at once or
    /// animated depending on immediately.
    /// </summary>
    public override void RefreshUnitPerform(bool immediately = true)
    {
        base.RefreshUnitPerform(immediately);
        if (IsDestroied())
            return;

        // Soldiers already marked ready for death are left out, so the lineup is built for the
        // remaining soldiers only.
        List<Soldier> soldiers = director3D.lstNoReadyforDeathSoldiers;
        HexNode hnode = WorldUtil.GetHexNode(GetAttribute<ComAttribute>().curPosIdx);
        Vector3 basePos = new Vector3(hnode.GetWorldPos().x, 0.0f, hnode.GetWorldPos().y);

        // Slots are world positions, so each one is turned into an offset from the center. For
        // example, center (4,0,6) and slot (4.5,0,5.5) give the offset (0.5,0,-0.5).
        List<Vector3> lstVecPos = MathCaUtil.getLineupPositions(basePos, soldiers.Count);

        for (int i = 0; i < soldiers.Count; ++i)
        {
            Vector3 offset = (lstVecPos[i] - basePos);
            Soldier s = soldiers[i];
            // RefreshPos receives an offset relative to the unit, not a world position.
            s.RefreshPos(offset, immediately);
        }
    }

    /// <summary>
    /// Moves every soldier not ready for death to a randomly picked lineup slot and calls handler
    /// once all of them have arrived. When the unit is destroyed or has no such soldiers, handler
    /// runs right after the delay instead.
    /// </summary>
    protected override IEnumerator _RefreshUnitMovingPerfomImmediately(bool rotation = false, float delay=0.0f, OnVoidHandler<BaseBehavior> handler = null)
    {
        yield return new WaitForSeconds(delay);

        if (IsDestroied())
        {
            if (handler != null)
                handler(this);
            yield break;
        }

        List<Soldier> lstS = director3D.lstNoReadyforDeathSoldiers;
        HexNode hNode = WorldUtil.GetHexNode(GetAttribute<ComAttribute>().curPosIdx);
        //阵型的中心点
        Vector3 basePos = new Vector3(hNode.GetWorldPos().x, 0.0f, hNode.GetWorldPos().y);

        //相对与中心点的位置。
        List<Vector3> lstVecPos = MathCaUtil.getLineupPositions(basePos, lstS.Count);
        // Pool of unused slot indices. Each drawn index is removed, so two soldiers never share a
        // slot.
        List<int> temL = new List<int>();
        for(int i = 0; i < lstVecPos.Count; ++i)
        {
            temL.Add(i);
        }
        // Counts soldiers still moving. The handler runs once, when the last soldier's callback
        // brings it to zero. With no soldiers it runs at once.
        int iCounter = lstS.Count;
        if (iCounter <= 0)
        {
            if (handler != null)
                handler(this);
            yield break;
        }
        for (int i = 0; i < lstS.Count; ++i)
        {
            Soldier s = lstS[i];
            int temIndex = Random.Range(0, temL.Count - 1);
            // The target is the slot's offset added to the unit's current transform position, not
            // to the hex center.
            Vector3 target = transform.position + lstVecPos[temL[temIndex]] - basePos; 
            temL.RemoveAt(temIndex);
            s.controller.InitSet(null, target, rotation);
            // The callback expects args.hsArgs["so"] to hold the arriving soldier's GameObject. It
            // finds the soldier through that object's SoldierController instead of using the loop
            // variable.
            s.controller.SetMovingFinishedCallback(delegate(ExecuteArgs args)
            {
                iCounter--;
                GameObject go = (GameObject)args.hsArgs["so"];
                SoldierController sc = go.GetComponent<SoldierController>();
                Soldier sldier = sc.soldier;
                Transform soltran = sldier.trans;
                // Stores where the soldier stopped as an offset from the unit, without animating,
                // then puts it back into idle.
                sldier.RefreshPos(soltran.position - transform.position, false);
                sldier.DoIdleState();

                if (iCounter <= 0)
                {
                    if (handler != null)
                        handler(this);
                }
            });

            s.DoMoveState();
            // The target and the finish callback are both set before DoStart, so they are in place
            // when the move begins.
            s.controller.DoStart(0.5f);
        }
    } 

    /// <summary>
    /// Outlines live soldiers only, and only after the base accepts the call. A SpectrumController
    /// is added on first use and reused afterwards.
    /// </summary>
    public override bool ShowOutline()
    {
        if (!base.ShowOutline())
            return false;

        List<Soldier> lsLiveS = director3D.lstLiveSoldiers;
        for (int i = 0; i < lsLiveS.Count; ++i)
        {
            Soldier soldier = lsLiveS[i];
            GameObject go = soldier.trans.gameObject;
            SpectrumController sc = go.GetComponent<SpectrumController>();
            if (sc == null)
                sc = go.AddComponent<SpectrumController>();
            // The color depends on the soldier's parent unit: one fixed color for AI units and
            // another for all other units.
            sc.OutlineColor = soldier.parent.GetAttribute<ComAttribute>().isAI ? new Color(1.0f, 0.4117647f, 0.14901961f) : new Color(0f, 1.0f, 1.0f); ;
            sc.ConstantOnImmediate();
        }

        return true;
    }

    /// <summary>
    /// Only switches off controllers that already exist, so soldiers that were never outlined are
    /// skipped.
    /// </summary>
    public override bool HideOutline()
    {
        if (!base.HideOutline())
            return false;

        List<Soldier> lsLiveS = director3D.lstLiveSoldiers;
        for (int i = 0; i < lsLiveS.Count; ++i)
        {
            Soldier soldier = lsLiveS[i];
            GameObject go = soldier.trans.gameObject;
            SpectrumController sc = go.GetComponent<SpectrumController>();
            if (sc != null)
                sc.ConstantOffImmediate();
        }

        return true;
    }

    /// <summary>
    /// With force, the depleted state is the deplete argument; otherwise the unit counts as
    /// depleted when curActionVal is 0 or less. For example, force false with curActionVal 0 gives
    /// depleted, while force true with deplete false gives not depleted whatever the action value.
    /// Soldiers are updated only when the state changes or force is set, and the return value
    /// reports whether they were.
    /// </summary>
    public override bool DoDeplete(bool force = false, bool deplete = false)
    {
        if (!base.DoDeplete(force, deplete))
            return false;

        bool boo = force ? deplete : GetAttribute<FightAttribute>().curActionVal <= 0;
        bool deplete_ = boo ? true : false; ;
        if (IsDeplete() != boo || force)
        {
            SetDeplete(boo);
            List<Soldier> lsLiveS = director3D.lstLiveSoldiers;
            for (int i = 0; i < lsLiveS.Count; ++i)
            {
                Soldier soldier = lsLiveS[i];
                Transform ts = soldier.trans;
                // Soldiers without a transform are skipped entirely, both pose and deplete
                // display.
                if (ts != null)
                {
                    if (boo)
                        soldier.DoDefenceState();
                    else
                        soldier.DoIdleState();

                    // muicontroller.Deplete receives the soldier's base y and that y plus its
                    // height.
                    float off = ts.position.y + soldier.height;
                    float offoff = ts.position.y;
                    soldier.muicontroller.Deplete(boo, offoff, off, deplete_);
                }
            }

            return true;
        }

        return false;
    }

    /// <summary>
    /// The base class plays the unit-level hurt; the soldiers' hurt states start in a coroutine
    /// after delay.
    /// </summary>
    public override void DoPlayHurt(float delay = 0.0f, OnVoidHandler handler = null)
    {
        base.DoPlayHurt(delay, handler);
        StartCoroutine(_DoHurt(delay,handler));
    }

    

    IEnumerator _DoHurt(float delay,OnVoidHandler finishHandler)
    {
        yield return new WaitForSeconds(delay);

        List<Soldier> lsLiveS = director3D.lstLiveSoldiers;
        for (int i = 0; i < lsLiveS.Count; ++i)
        {
            Soldier soldier = lsLiveS[i];
            soldier.DoHurtState(delay);
        }

    }

    /// <summary>
    /// Reveals the unit only when its hex is visible through the fog and a building of the same
    /// side (same isAI) stands on it. In every other case it returns false and changes nothing.
    /// </summary>
    public override bool ShowUnderBuilding()
    {
        if (!base.ShowUnderBuilding())
            return false;

        ComAttribute comatt = GetAttribute<ComAttribute>();
        if (!WorldFogUtil.IsVisible(comatt.curPosIdx))
            return false;

        HexNode hnode = WorldUtil.GetHexNode(comatt.curPosIdx);
        ArmyUnit au = HubDataUtil.Get_BuildingUnit(hnode.Index());//判断有没有建筑。
        if (au == null || au.behavior.GetAttribute<ComAttribute>().isAI != comatt.isAI)//如果没有建筑
        {
            return false;
        }
        //看得见。就现个身。
        SetVisible(true);
        PlaneFowRenderers fow = this.GetComponent<PlaneFowRenderers>();
        if (fow != null)
        {
            fow.enabled = true;
        }
        return true;
    }

    /// <summary>
    /// A unit that is besieging (isBuiling) is never hidden here. Only AI units change: they are
    /// shown when their hex is in view, unless a building of their own side stands there. Non-AI
    /// units return true unchanged.
    /// </summary>
    public override bool HideUnderBuilding()//是否隐藏身体预建筑下面
    {
        if (!base.HideUnderBuilding())
            return false;
        ComAttribute comatt = GetAttribute<ComAttribute>();
        if(comatt.isBuiling) //攻城的时候不应该隐藏
        {
            return false;
        }
        if (comatt.isAI)
        {
            bool boolShow = false;
            if (WorldFogUtil.IsVisible(comatt.curPosIdx))//在视野中
            {
                boolShow = true;
                HexNode hnode = WorldUtil.GetHexNode(comatt.curPosIdx);
                if (WorldBuildingUtil.HasBuilding(hnode))//有建筑
                {
                    BaseBehavior bh = HubDataUtil.Get_BuildingUnit(hnode.Index()).behavior;
                    if (bh.GetAttribute<ComAttribute>().isAI == comatt.isAI)//建筑与兵争隐藏显示
                        boolShow = false;
                }
            }
            // The fog renderer is re-enabled whether the unit ends up shown or hidden.
            SetVisible(boolShow);
            PlaneHexMap.PlaneFowRenderers fow = this.gameObject.GetComponent<PlaneFowRenderers>();
            if (fow != null)
            {
                fow.enabled = true;
            }
        }
        return true;
    }

    /// <summary>
    /// Soldiers switch to the defence pose only when the unit has no action value left, and
    /// soldiers ready for death are skipped.
    /// </summary>
    public override void DoPlayDefence(float delay = 0.0f, OnVoidHandler handler = null)
    {
        base.DoPlayDefence(delay, handler);

        if (GetAttribute<FightAttribute>().curActionVal <= 0)
        {
            List<Soldier> lsLiveS = director3D.lstLiveSoldiers;
            for (int i = 0; i < lsLiveS.Count; ++i)
            {
                Soldier soldier = lsLiveS[i];
                if (!soldier.bReadyforDeath)
                    soldier.DoDefenceState();
            }
        }
    }

    /// <summary>
    /// Shows each client-side global buff registered on the unit's hex on this unit, passing check
    /// through.
    /// </summary>
    public override void TickShowCliGlobal(bool check)
    {
        base.TickShowCliGlobal(check);
        ComAttribute comatt = GetAttribute<ComAttribute>();
        if(GlobalBuffsMono.Instance().HasCliChildrenInGrid(comatt.curPosIdx))
        {
           
            List<CliGlobalBuff> childrenList = GlobalBuffsMono.Instance().GetCliChildrens(comatt.curPosIdx);
            for (var i = 0; i < childrenList.Count; i++ )
            {
                childrenList[i].ShowOnUnit(this, check);
            }
        }
    }

    /// <summary>
    /// When director3D is null, only the base call runs. With initAlloc, the FSM is first put into
    /// IdleEx. Every live soldier then plays IdleEx, and its callback returns the soldier to idle.
    /// </summary>
    public override void DoPlaySpecIdle(bool initAlloc = false, float delay = 0)
    {
        base.DoPlaySpecIdle(initAlloc, delay);
        if (director3D == null)
            return;

        List<Soldier> lssLiveS = director3D.lstLiveSoldiers;
        for (int i = 0; i < lssLiveS.Count; ++i)
        {
            Soldier soldier = lssLiveS[i];
            if (initAlloc)
                soldier.actionFSM.DoActionState(ActionFSM.ActionState.IdleEx, delay);
            soldier.DoIdleExState(delay, delegate(Soldier s)
            {
                s.DoIdleState();
            });
        }
    }
}
