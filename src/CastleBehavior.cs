/*
 * Castle facility whose hurt and attack visuals go through a TowerMono taken from its 3D child
 * when adapted. Destroying it stops the battle. If the battle was active at that moment, it also
 * starts a standalone CastleDestroyBehavior that plays the fall and ends the game. Each attack
 * pairs every target item with that target's live soldiers for the tower, which reports hits back
 * through two settable callbacks. In normal battles, some PVE levels show a tip bubble while the
 * castle is visible.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PlaneHexMap;
using I2.Loc;

public class CastleBehavior : BaseFacityBehavior
{
    protected TowerMono _towerMono;

    protected OnVoidHandler<Aoeitem> _hitTargetHandler;
    protected OnVoidHandler<Soldier> _hitSoldierTargetHandler;

    public override void Destroy(bool actionPlay, float delaytime, bool notifyEvt)
    {
        // Captured before base.Destroy and Stop run, so it reflects whether the battle was active
        // on entry.
        bool bFirstDestroy = BattleController.Instance().isActive?true:false;
        base.Destroy(actionPlay, delaytime, notifyEvt);
        BattleController.Instance().Stop();

        if (null != _mounterTextShow)
        {
            _mounterTextShow.Hide(0.0f);
        }

        if (bFirstDestroy)
        {
            // A new standalone GameObject at the castle's position hosts the destroy sequence.
            GameObject go = new GameObject("castleDestoryBehavior");
            go.transform.position = this.transform.position;
            CastleDestroyBehavior cb = go.AddComponent<CastleDestroyBehavior>();
            cb.Play(GetAttribute<ComAttribute>().curPosIdx, this);
        }
    }

    public override void DoAdapter()
    {
        base.DoAdapter();
        // Takes the first TowerMono under the 3D child, inactive ones included. Indexing [0]
        // throws when there is none.
        _towerMono = director3D.GetChildObj().GetComponentsInChildren<TowerMono>(true)[0];
    }

    /// <summary>
    /// Replaces the base teardown. In 3D view with actionPlay set, two effect prefabs are spawned
    /// at the castle and destroyed after 2 and 1 seconds.
    /// </summary>
    protected override void DoDestroy(bool actionPlay, float delaytime, bool notifyEvt)
    {
        if (director != null)
            director.Destroy(actionPlay, delaytime);
        if (adapter != null)
        {
            adapter.DoDestroy(delaytime, false);
            if (actionPlay && adapter.GetAdapterMode() == BViewMode.View_3D)
            {
                string prefabName = PathConst.ResEffectRoot + "army_death";
                GameObject prefab = Resources.Load(prefabName) as GameObject;
                GameObject ob = GameObject.Instantiate(prefab) as GameObject;
                ob.transform.position = this.transform.position;
                GameObject.Destroy(ob, 2.0f);

                prefabName = PathConst.ResEffectRoot + "daji";
                prefab = Resources.Load(prefabName) as GameObject;
                ob = GameObject.Instantiate(prefab) as GameObject;
                ob.transform.position = this.transform.position;
                GameObject.Destroy(ob, 1.0f);
            }
        }

        if (GetMergeCtrl() != null)
            GetMergeCtrl().HideNeighborforMergeArmys();

        // The event carries the unit's side, the succor flag, the client ID, the data-layer object
        // ID and the hex index.
        if (notifyEvt)
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("isMineArmy", !GetAttribute<ComAttribute>().isAI);
            hashtable.Add("isSuccor", GetAttribute<FightAttribute>().belongType == BelongType.Succor ? true : false);
            hashtable.Add("unitID", GetAttribute<ComAttribute>().clientID);
            hashtable.Add("objID", GetAttribute<ComAttribute>().objID);//数据层的唯一ID
            hashtable.Add("posIdx", GetAttribute<ComAttribute>().curPosIdx);
			EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(BEvent.BEvent_BehaviorDestroyed, hashtable));
        }
    }

    public override void SetVisible(bool val)
    {
        base.SetVisible(val);
        if (IBtInitializer.IsNormal())
        {
            if (IsDestroied())
            {
                return;
            }

            long battleLevelID = WorldBattle.GetInstance().battleData.island.data.Level_player_id;
            // The tip applies only with an adapter, in PVE battles whose level ID lies above 2004
            // and at most 2014.
            if (adapter != null && WorldBattle.GetInstance().IsBattlePve() && battleLevelID > 2004 && battleLevelID <= 2014)
            {
                if (val)
                {
                    string szText = ScriptLocalization.Get("Battle/CastleAttackTip");
                    // The bubble is created asynchronously on the first show and stored from the
                    // creation callback. Later shows reuse it when it is inactive.
                    if (null == _mounterTextShow)
                    {
                        BubbleTipShow.Create(adapter.GetArmyMounter().objNewbieBubbleTipMounter.transform, (BubbleTipShow bst) => {
                            _mounterTextShow = bst;
                            _mounterTextShow.ShowTip(szText, TipShowStyle.FadeInScale, CornerMark.CornerMark_Left);
                        });
                    }
                    else if (!_mounterTextShow.gameObject.activeInHierarchy)
                    {
                        _mounterTextShow.ShowTip(szText, TipShowStyle.FadeInScale, CornerMark.CornerMark_Left);
                    }
                }
                else
                {
                    if (null != _mounterTextShow)
                    {
                        _mounterTextShow.Hide(0.0f);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Left empty, so the base behavior does not run for castles.
    /// </summary>
    public override void HideMounterTextOnTerrain()
    {
        
    }

    public void SetOnHitTargetCallback(OnVoidHandler<Aoeitem> handler)
    {
        _hitTargetHandler = handler;
    }

    /// <summary>
    /// Forwards a tower hit to the handler set with SetOnHitTargetCallback, if one is set.
    /// </summary>
    public void OnHitTargetCall(Aoeitem item)
    {
        if (_hitTargetHandler != null)
            _hitTargetHandler(item);
    }

    public void SetOnHitTargetSoldierCallback(OnVoidHandler<Soldier> handler)
    {
        _hitSoldierTargetHandler = handler;
    }

    public void OnHitSoldierTargetCall(Soldier s)
    {
        if (_hitSoldierTargetHandler != null)
            _hitSoldierTargetHandler(s);
    }

    public override void DoPlayHurt(float delay = 0.0f, OnVoidHandler handler = null)
    {
        base.DoPlayHurt(delay, handler);

        if (_towerMono != null)
            _towerMono.PlayHurt();
    }

    public override void DoPlayAttack(List<Aoeitem> lstAoes, float delay = 0.0f, bool strike = false, OnVoidHandler shandler = null, OnVoidHandler ehandler = null)
    {
        base.DoPlayAttack(lstAoes, delay, strike, shandler, ehandler);
        if (_towerMono != null)
        {
            // Forces the castle visible before the tower fires.
            SetVisible(true);

            AoeT aoeT = (AoeT)(FightTempUtil.GetAoeType(GetAttribute<FightAttribute>().fightID));
            List<TowerAtkAtom> lstAtks = new List<TowerAtkAtom>();

            for (int i = 0; i < lstAoes.Count; ++i)
            {
                // Stays null when the target unit or its behavior is missing, and TowerAtkAtom
                // receives that null.
                List<Soldier> lstTss = null;

                Aoeitem item = lstAoes[i];
                ArmyUnit target = HubDataUtil.Get_ArmyUnit(item.unitID);
                if (target != null && target.behavior != null)
                    lstTss = target.behavior.director3D.lstLiveSoldiers;

                lstAtks.Add(new TowerAtkAtom(item, lstTss));
            }

            // Hits are routed through OnHitTargetCall and OnHitSoldierTargetCall, which read the
            // handler fields when called, so handlers replaced later still take effect.
            _towerMono.PlayAttack(aoeT, lstAtks, shandler, OnHitTargetCall, OnHitSoldierTargetCall,ehandler);
        }
    }
}
