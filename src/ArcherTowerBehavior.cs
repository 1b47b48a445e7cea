/*
 * Drives a tower facility in battle. It forwards hurt, attack and deplete requests from the base
 * behavior to the TowerMono that DoAdapter finds, and keeps a round-cooldown indicator in step
 * with visibility. DoAdapter must run before the animation calls, because they skip the animation,
 * or log an error, while _towerMono is null. DoPlayAttack turns area-of-effect items into
 * TowerAtkAtom targets and sends hit events back through two settable callbacks. Destroy removes
 * the indicator, the field of view and the pooled transform, then checks whether the battle has
 * ended.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using PlaneHexMap;

public class ArcherTowerBehavior : BaseFacityBehavior {

	protected TowerMono 				_towerMono;
    protected OnVoidHandler<Aoeitem>    _hitTargetHandler;
    protected OnVoidHandler<Soldier>    _hitSoldierTargetHandler;
	protected TowerAttackCD 			_attackLimitCD;
	
	public override void Destroy(bool actionPlay = true,float delaytime = 1f, bool notifyEvt = true)
	{
		// The base is always told not to play its destroy action, whatever actionPlay was passed;
		// delay and notification are forwarded unchanged.
		base.Destroy(false,delaytime,notifyEvt);
		
		if(_attackLimitCD != null)
		{
			GameObject.Destroy(_attackLimitCD.gameObject);
		}

		ComAttribute comAttribute = GetAttribute<ComAttribute>();
		FightAttribute fightAttr = GetAttribute<FightAttribute>();
		// Vision falls back to 0 when there is no FightAttribute; the final false removes this
		// unit's field of view.
		ISetter.Setter().Set_ArmyUnitFieldsofViewOnBehavior(comAttribute,fightAttr,fightAttr != null ? fightAttr.curVision : 0,false);

		// The transform is despawned into the Global pool and parented under that pool's
		// transform, and only then does the battle-finished check run.
		PoolManager.Pools["Global"].Despawn(transform,PoolManager.Pools["Global"].transform);

		DoCheckBattleFinished();
	}

	public override void DoAdapter ()
	{
		base.DoAdapter ();
		
		// Takes the first TowerMono under the 3D child, inactive ones included; an empty result
		// throws on the [0] index.
		_towerMono = director3D.GetChildObj().GetComponentsInChildren<TowerMono>(true)[0];
	}

	public override void SetRoundsCDforAttack (int limit)
	{
		base.SetRoundsCDforAttack (limit);
		// The limit is stored on the FightAttribute first, because ShowAttackLimitCD reads
		// IsLimitRoundsCDforAttack from it.
		GetAttribute<FightAttribute>().SetRoundsCDforAttack(limit);
		
		ShowAttackLimitCD(IsVisible());
	}

	public override void RoundRecover ()
	{
		base.RoundRecover ();
		ShowAttackLimitCD(IsVisible());
	}

	public override void SetVisible (bool val)
	{
		base.SetVisible (val);

		// A destroyed tower only passes visibility to the base and never recreates its cooldown
		// indicator.
		if(IsDestroied())return;

		ShowAttackLimitCD(val);
	}

	public bool IsIdleforAttack ()
	{
		if(_towerMono != null)
		{
			return _towerMono.IsIdleNow();
		}

		return false;
	}

	public override void ShowAttackLimitCD (bool visible = true)
	{
		base.ShowAttackLimitCD(visible);
		
		// The indicator is shown only while visible and while the attribute reports a round limit;
		// in every other case an existing indicator is hidden.
		if(visible && GetAttribute<FightAttribute>().IsLimitRoundsCDforAttack ())
		{
			if (_attackLimitCD == null)
			{
				// Creation completes through a callback, which attaches the indicator's parent
				// under this tower before the indicator is first shown.
				TowerAttackCD.Create((TowerAttackCD ta) => {
					this._attackLimitCD = ta;
					this._attackLimitCD.transform.parent.parent = transform;
					_ShowAttackerCD();
				});
			}
			else
			{
				_ShowAttackerCD();
			}
		}
		else if(_attackLimitCD != null)
		{
			_attackLimitCD.SetVisible (false);
		}
	}

	private void _ShowAttackerCD ()
	{
		_attackLimitCD.SetVisible (true);
		_attackLimitCD.transform.parent.position = transform.position;
		// A counter of exactly 1 makes the indicator flash; any other value shows it steady.
		if (GetAttribute<FightAttribute>().roundAttackCDCounter == 1) {
			_attackLimitCD.SetFlash (true);
		} else {
			_attackLimitCD.SetFlash (false);
		}
	}

    public void SetOnHitTargetCallback(OnVoidHandler<Aoeitem> handler)
    {
        _hitTargetHandler = handler;
    }

    /// <summary>
    /// The handler is read at call time, so a handler set after PlayAttack began still receives
    /// later hits; with no handler the hit is dropped.
    /// </summary>
    public void OnHitTargetCall(Aoeitem item)
    {
        if(_hitTargetHandler != null)
        {
            _hitTargetHandler(item);
        }
    }

    public void SetOnHitTargetSoldierCallback(OnVoidHandler<Soldier> handler)
    {
        _hitSoldierTargetHandler = handler;
    }

    public void OnHitSoldierTargetCall(Soldier s)
    {
        if(_hitSoldierTargetHandler != null)
        {
            _hitSoldierTargetHandler(s);
        }
    }

	public override void DoPlayHurt(float delay = 0f, OnVoidHandler handler = null) 
	{
		base.DoPlayHurt(delay,handler);

		if(_towerMono != null)
		{
			_towerMono.PlayHurt();
			// The coroutine only polls IsIdleNow once per frame and ends when the hurt animation
			// has finished.
			new Task(this,WaittingforFinished(),true,true);
		}
	}

	IEnumerator WaittingforFinished()
	{
		while(true)
		{
			if(_towerMono.IsIdleNow())
			{
				break;
			}

			yield return null;
		}
	}

	public override void DoPlayAttack(List<Aoeitem> lstAoes,float delay = 0f, bool strike = false, OnVoidHandler shandler = null, OnVoidHandler ehandler = null)
	{
		base.DoPlayAttack(lstAoes,delay,strike,shandler,ehandler);

		if(_towerMono != null)
		{
			SetVisible(true);
			AoeT aoeT = (AoeT)FightTempUtil.GetAoeType(GetAttribute<FightAttribute>().fightID);
			List<TowerAtkAtom> lstAtomTarget = new List<TowerAtkAtom>();
			for(int i = 0 ; i < lstAoes.Count ; i ++ )
			{
				List<Soldier> lstTarSoldiers = null;
				Aoeitem item = lstAoes[i];
				ArmyUnit armyUnit = HubDataUtil.Get_ArmyUnit(item.unitID);
				// Targets whose unit or behavior cannot be found still get an atom, with a null
				// soldier list.
				if(armyUnit != null && armyUnit.behavior != null)
				{
					lstTarSoldiers = armyUnit.behavior.director3D.lstLiveSoldiers;
				}
				lstAtomTarget.Add(new TowerAtkAtom(item,lstTarSoldiers));
			}
			_towerMono.PlayAttack(aoeT,lstAtomTarget,shandler,OnHitTargetCall,OnHitSoldierTargetCall,ehandler);
		}
		else
		{
			Debug.LogError("_towerMono is null!!!");
		}

	}
	
	public override bool DoDeplete(bool force = false, bool deplete = false) 
	{
		if(base.DoDeplete(force,deplete))
		{
			// Forced calls use the given deplete value; otherwise the tower counts as depleted
			// once curActionVal is 0 or below.
			bool curDeplete = force == true ? deplete : GetAttribute<FightAttribute>().curActionVal <= 0;
			
			// State is written, and true returned, only on a change or when forced; e.g.
			// curActionVal 0 on a non-depleted tower returns true once, then false on repeat
			// calls.
			if(IsDeplete() != curDeplete || force == true)
			{
				SetDeplete(curDeplete);

				if(_towerMono != null)
				{
					_towerMono.SetDeplete(curDeplete);
				}
				
				return true;
			}
		}

		return false;
	}

	public override void ShowAttackRange (bool withGrid)
	{
		HideAttackRange ();
		
		FightAttribute fightAttribute = GetAttribute<FightAttribute> ();
		if (fightAttribute.maxAttackRan > 0) 
		{
			ComAttribute comAttribute = GetAttribute<ComAttribute> ();
			if (withGrid) 
			{
				Singleton<WorldShowHexes>.Instance.Show (comAttribute.curPosIdx);
			}
			// The inner radius passed is minAttackRan - 1, so min 2 and max 5 send 1 and 5.
			WorldAttackUtil.ShowCatapultRegion (comAttribute.clientID, comAttribute.curPosIdx, fightAttribute.minAttackRan - 1, fightAttribute.maxAttackRan);
		}

	}
}
