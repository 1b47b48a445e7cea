/*
 * Base MonoBehaviour for battle units. It holds attribute objects keyed by their type, both 2D and
 * 3D directors, the active director chosen by battle view mode, behavior trees, sound objects and
 * a view adapter. Init copies attributes and picks the director. DoAdapter re-picks the director
 * and builds a new adapter only when none exists or the view mode changed. Many methods are empty
 * hooks or default answers for subclasses. Shared logic covers material splash with an optional
 * timed reset, pinch bounce, per-unit and shared pitch sound, removal cleanup, and the mode and
 * side checks behind outline, fog, building and deplete queries.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;

/// <summary>
/// 兵团控制基类
/// </summary>
public class BaseBehavior : MonoBehaviour
{
    protected bool                  mbAI;

    protected BaseUnitAdapter       mAdapter;

    /// <summary>
    /// Holds one attribute per type. Both Init methods store the Clone() result of each passed
    /// value, not the passed object itself.
    /// </summary>
    protected Dictionary<Type, ObjAttribute>    dictAttributes = new Dictionary<Type, ObjAttribute>();

    protected IDirector             mDirector;
    protected Director3D mDirector3D;
    protected Director2D mDirector2D;

    protected Behavior[]            _behaviorTrees;

    protected AudioObjectEx         mAudioObject;           //战斗操作音效
    /// <summary>
    /// Static, so every unit's PlayPitchSound and StopPitchSound go through this single object.
    /// </summary>
    protected static AudioObjectEx  mPitchAudioObject = null;          //全局唯一播放音效对象


    #region Init
    /// <summary>
    /// Only copies attributes and sets no directors. A key that is already present is overwritten.
    /// </summary>
    public virtual void InitAbnormal( Dictionary<Type, ObjAttribute> dictAttr )
    {
        var refs = dictAttr.GetEnumerator();
        while ( refs.MoveNext() ) {
            dictAttributes[refs.Current.Key] = refs.Current.Value.Clone();
        }
    }

    public virtual void Init( Dictionary<Type, ObjAttribute> dictAttr, Director2D director2D, Director3D director3D)
    {
        var refs = dictAttr.GetEnumerator();
        while (refs.MoveNext()) {
            dictAttributes[refs.Current.Key] = refs.Current.Value.Clone();
        }

        mDirector2D = director2D;
        mDirector3D = director3D;

        // A 3D view uses the 3D director and any other mode uses the 2D one. Several methods below
        // use director3D directly, whatever the mode.
        mDirector = BattleController.Instance().battleViewMode == BViewMode.View_3D ? (IDirector)mDirector3D : (IDirector)mDirector2D;

        _behaviorTrees = GetComponents<Behavior>();
    }

    protected virtual void AdapterInit() { }
    #endregion



    /// <summary>
    /// Returns null when no attribute of that type was stored, or when the stored object does not
    /// cast to T.
    /// </summary>
    public T GetAttribute<T>() where T : class
    {
        Type type = typeof(T);
        if ( dictAttributes.ContainsKey(type) )
        {
            return ( dictAttributes[type] as T );
        }
        return null;
    }

    #region virtual functions of base class
    public virtual void SetDeplete(bool val) { }
    public virtual bool IsDeplete() { return false; }
    public virtual AttackType GetAttackType() { return AttackType.Unknown; }
    public virtual AttackBehavior GetAttackBehavior() { return AttackBehavior.Unknown; }

    public virtual void DoAdapter()
    {
        // The director is recomputed on every call so it follows the current view mode even when
        // the adapter is kept.
        mDirector = BattleController.Instance().battleViewMode == BViewMode.View_3D ? (IDirector)mDirector3D : (IDirector)mDirector2D;

        if (mAdapter != null)
        {
            // Same mode means the existing adapter is kept and nothing else runs. Otherwise the
            // old adapter is unloaded before a new one is created.
            if (mAdapter.GetAdapterMode() != BattleController.Instance().battleViewMode) {
                mAdapter.UnLoadAdapter();
            }
            else {
                return;
            }
        }

        // AdapterInit and SetVisible(true) run before the new adapter is created and before its
        // DoAdapter.
        this.AdapterInit();
        this.SetVisible(true);
        mAdapter = BaseUnitAdapter.Create(this);
        mAdapter.DoAdapter();
    }

    public virtual void DoSelect(bool bSelected, bool bPlayMusic, bool forceSound = false) { }

    //just handle pinchscale event. but what it does is change Construction_Children model scale.
    public virtual void DoTwnScale(float during, float fScale)
    {
        // A unit with a construction child model bounces that model and notifies the adapter;
        // otherwise every live soldier in the 3D director bounces.
        if (null != director.GetChildObj())
        {
            Construction.ConstructionModel.Bounce(
                director.GetChildObj(), true, true);

            if (adapter != null) {
                adapter.DoPinchScale();
            }
        }
        else
        {
            List<Soldier> lstLive = director3D.lstLiveSoldiers;
            for (int i = 0; i < lstLive.Count; i++)
            {
                Soldier soldier = lstLive[i];
                Construction.ConstructionModel.Bounce(
                    soldier.trans.gameObject, true, true);
            }
        } 
    }

    public virtual void Splash(bool splash, float val = 50, float during = 0)
    {
        SplashBuild(splash, val);
        SplashSoldiers(splash, val);

        // The timed reset is only scheduled when turning splash on with a positive duration. A
        // reset already pending still fires later, even if splash was changed in between.
        if (splash && during > 0) {
            StartCoroutine(InternalSplash(during));
        }
    }

    private void SplashBuild(bool spalsh, float val = 50)
    {
        GameObject childObj = director3D.GetChildObj();
        if (null == childObj)
        {
            return;
        }

        // Unity's renderer.material returns a per-renderer material instance, so these property
        // changes do not alter the shared material.
        SkinnedMeshRenderer[] renders = childObj.GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < renders.Length; i++ )
        {
            // _Select is written as 1 or 0 every time, but _SelectColor and _Speed are only
            // written when turning on.
            renders[i].material.SetInt("_Select", spalsh ? 1 : 0);
            if ( spalsh )
            {
                renders[i].material.SetColor("_SelectColor", new Color(0.512f, 0.512f, 0.512f, 1.0f));
                renders[i].material.SetFloat("_Speed", val); 
            }
        }

        MeshRenderer[] meshrends = childObj.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < meshrends.Length; i++)
        {
            meshrends[i].material.SetInt("_Select", spalsh ? 1 : 0);
            if (spalsh)
            {
                meshrends[i].material.SetColor("_SelectColor", new Color(0.512f, 0.512f, 0.512f, 1.0f));
                meshrends[i].material.SetFloat("_Speed", val);
            }
        }
    }

    private void SplashSoldiers(bool splash, float val = 50)
    {
        // Every soldier, live or not, has its splash set from the splash argument.
        List<Soldier> lstLive = director3D.lstAllSoldiers;
        for (int i = 0; i < lstLive.Count; i++)
        {
            lstLive[i].Splash(splash, val);
        }
    }

    private IEnumerator InternalSplash(float during)
    {
        // After the wait, both buildings and soldiers are switched off with the default value 50.
        yield return new WaitForSeconds(during);
        SplashBuild(false, 50);
        SplashSoldiers(false, 50);
    }

    public virtual void OutRimSplash(bool splash)
    {

    }
    #endregion





    #region Property property function
    public BaseUnitAdapter  adapter
    {
        get { return mAdapter; } 
    }

    public IDirector        director
    {
        get { return mDirector; }
    }

    public Director2D       director2D
    {
        get { return mDirector2D; }
    }

    public Director3D       director3D
    {
        get { return mDirector3D; }
    }

    public Behavior[]       behaviorTrees
    {
        get { return _behaviorTrees; }
    }
    #endregion





    #region public functions
    public bool    IsFullAnger()
    {
        FightAttribute fight = GetAttribute<FightAttribute>();
        // Anger counts as full at nuqiVal of 1.0 or more. A missing FightAttribute yields false.
        return null != fight && fight.nuqiVal >= 1.0f;
    }

    public virtual void SetVisible(bool val) { }
    public virtual bool IsVisible() { return true; }

    public virtual void SetSelected(bool bselected) { }
    public virtual bool IsSelected() { return false; }

    public virtual int GetInitChildPerformCount()
    {
        // Returns -1 when no adapter has been created yet.
        return adapter != null ? adapter.GetInitChildPerformCount() : -1;
    }

    public virtual Vector3 GetDirection()
    {
        return Vector3.zero;
    }

    public virtual MergeController GetMergeCtrl() { return null; }

    public int GetCurrentIdx()
    {
        int iIdx = WorldCoordUtil.GetBelongsIdx(
            new Vector2(transform.position.x, transform.position.z));
        return iIdx;
    }

    public virtual void ShowDamage(int val, float fscale = 1) { }
    public virtual void ShowKilled() { }

    public void PlaySound(string audioID, float delaytime = 0.0f)
    {
        AudioManager.Play( ref mAudioObject, audioID, null, delaytime );
    }

    public void StopSound()
    {
        AudioManager.Stop(mAudioObject);
    }

    public virtual void PlayPitchSound(string audioID, float delaytime = 0.0f)
    {
        AudioManager.Play( ref mPitchAudioObject, audioID, null, delaytime );
    }

    public void StopPitchSound()
    {
        AudioManager.Stop(mPitchAudioObject);
    }

    public virtual void ShowMoveRange() { }
    public virtual void HideMoveRange() { }
    public virtual void ShowAttackRange(bool withGrid = false) { HideAttackRange(); }
    public virtual void HideAttackRange() { }
    public virtual void ShowGuardRange() { HideAttackRange(); }
    public virtual void HideGuardRange() { }


    public virtual void UpdateLife(float value) { }
    public virtual void UpdateLifeBar(float val = 0, bool flush = true) { }
    public virtual float InternalUpdateNuqiVal(float val) { return 0f; }
    public virtual float UpdateNuqiVal(float val, BaseBehavior behavior = null) { return 0f; }//技能点显示方法
    public virtual void UpdateNuqiBar(){ }//技能点显示方法

    public virtual void SetRoundsCDforAttack(int limit) { }
    public virtual void UpdateAction(float actionValue) { }
    public virtual void IncsDisarmCounter() { }

    public virtual void DoMerge(int iMergedCount, int addLifeValue)
    {
        // Requires DoAdapter to have run first, since adapter is not null-checked here.
        adapter.DoMerge(iMergedCount, addLifeValue);
    }

    public virtual void UpdatePosition(int newPos) { }
    public virtual void UpdateLastPosition(int lastPos) { }
    /// <summary>
    /// A unit counts as destroyed once lifeValue is zero or below, and ComAttribute must be
    /// present.
    /// </summary>
    public virtual bool IsDestroied() { return GetAttribute<ComAttribute>().lifeValue <= 0; }

    public virtual void RoundRecover()
    {
        if (director != null)
        {
            director.RecoverStatus();
        }
    }

    public virtual void HalfRoundRecover()
    {
        if (director != null)
        {
            director.RecoverStatus();
        }
    }

    public virtual void DoAttackParent(bool attach)
    {
        adapter.DoAttachParent(attach);
    }

    //战斗循环根据死亡表现情况 or 战斗结束根据结算情况
    public virtual void Destroy(bool actionPlay = true, float delaytime = 1f, bool notifyEvt = true)
    {
        //战斗重新开始时。记录的单位位置不正确。
        if (!IBtInitializer.IsAmbormal())
        {
            // Cleanup is skipped in abnormal mode, where recorded unit positions are not valid.
            this.HideMoveRange();
            this.HideAttackRange();

            var comAttr = this.GetAttribute<ComAttribute>();
            // If this unit is the currently selected army unit, the selection is reset to 0.
            if (HubDataUtil.Get_CurArmyUnitID() == comAttr.clientID)
                HubDataUtil.Set_CurArmyUnitID(0);

            TweenPosition moveCmp = GetComponent<TweenPosition>();
            if (null != moveCmp)
            {
                // The TweenPosition is removed immediately, so no further movement tween plays on
                // the unit.
                GameObject.DestroyImmediate(moveCmp);
            }
        }
    }

    public virtual bool ShowOutline()
    {
        ComAttribute comAttr = GetAttribute<ComAttribute>();
        if (comAttr != null)
        {
            PlaneHexMap.HexNode node = WorldUtil.GetHexNode(comAttr.curPosIdx);
            // The base only reports whether the unit stands on a forest tile; subclasses do the
            // actual drawing.
            if (node != null && terrain_type.FOREST == node.terrainType())
            {
                return true;
            }
        }

        return false;
    }

    public virtual bool ShowUnderBuilding()
    {
        // These checks all require normal mode and an AI-owned unit. The fog variants also exclude
        // destroyed units.
        return IBtInitializer.IsNormal() && GetAttribute<ComAttribute>().isAI;
    }

    public virtual bool HideUnderBuilding()
    {
        return IBtInitializer.IsNormal() && GetAttribute<ComAttribute>().isAI;
    }

    public virtual bool ShowUnderFog()
    {
        return IBtInitializer.IsNormal() && !IsDestroied() && GetAttribute<ComAttribute>().isAI;
    }

    public virtual bool HideUnderFog()
    {
        return IBtInitializer.IsNormal() && !IsDestroied() && GetAttribute<ComAttribute>().isAI;
    }

    public virtual bool HideOutline()
    {
        return !IsDestroied();
    }

    public virtual bool DoDeplete(bool force = false, bool deplete = false)
    {
        ComAttribute com = GetAttribute<ComAttribute>();
        // Returns false for AI units, destroyed units and report mode. Without force it also
        // returns false when isEnemyOperation differs from isAI. For a player unit that means:
        // isEnemyOperation false gives true, and isEnemyOperation true gives false unless forced.
        if (com.isAI  || IsDestroied() || IBtInitializer.IsReport() ||
            (!IBtInitializer.IsReport() && !force && BattleController.Instance().isEnemyOperation != com.isAI))
        {
            return false;
        }
        return true;
    }

    public virtual void RefreshUnitPerform(bool bImmediatelyRefreshTransformPos = true)
    {
    }

    public  void RefreshUnitMovingPerfomImmediately(bool rotation = false, float delay = 0.0f, OnVoidHandler<BaseBehavior> handler = null)
    {
        // Runs as a coroutine, so the handler is called only after the delay, and only if the
        // GameObject stays active for it.
        StartCoroutine( _RefreshUnitMovingPerfomImmediately( rotation, delay, handler ) );
    }

    protected virtual IEnumerator _RefreshUnitMovingPerfomImmediately( bool rotation = false, float delay = 0.0f, OnVoidHandler<BaseBehavior> handler = null )
    {
        yield return new WaitForSeconds(delay); 
        if (handler != null)
        {
            handler(this);
        }
    }

    public virtual void ShowAttackLimitCD(bool val = true) { }

    public virtual void UpdateLoseVal(int val, float delay = 0.0f) { }

    public virtual void TickShowCliGlobal(bool show) { }

    public virtual void DoPlayHurt(float delay = 0.0f, OnVoidHandler handler = null) { }
    public virtual void DoPlayAttack(BaseBehavior behavior, float delay = 0.0f, bool strike = false,
        OnVoidHandler shandler = null, OnVoidHandler ehandler = null) { }

    public virtual void DoPlayAttack(List<Aoeitem> lstAoes, float delay = 0.0f, bool strike = false,
        OnVoidHandler shandler = null, OnVoidHandler ehandler = null) { }

    public virtual void DoPlayDefence(float delay = 0.0f, OnVoidHandler handler = null) { }
    public virtual void DoPlayDeath(float dealy = 0.0f, OnVoidHandler handler = null) { }
    public virtual void DoPlaySpecIdle(bool initAlloc = false, float delay = 0) { }
    #endregion



    //单例模式对象被释放。兵团对象自动垃圾回收。
    void OnDespawned()
    {
        // Unity's Object.Destroy(this) removes only this component, not the GameObject it sits on.
        UnityEngine.Object.Destroy(this);
    }
}
