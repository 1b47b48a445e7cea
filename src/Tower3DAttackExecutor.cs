/*
 * Plays an attack that a castle or archer tower makes against a unit. DoStartAttack reveals the
 * attacker, puts the targets into defence and picks soldiers to die before the base start runs.
 * MovingStartBeforAttack sets hit callbacks on the tower, builds a damage list of the primary
 * defender plus any AOE items, and plays the attack. A hit on the primary defender updates its
 * life bar, and hit soldiers go to the hurt state. When the attack ends, the tower is reset and a
 * coroutine waits on the defender's soldiers before the finish callback fires.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 玩家发动攻击
/// </summary>
public class Tower3DAttackExecutor : Base3DAttackExcutor
{
    public Tower3DAttackExecutor(BaseBehavior attacker, BaseBehavior defencer, ZentafenCommand command)
        : base (attacker, defencer, command, 0.0f)
    {
        
    }
	
	protected override void DoStartAttack()
	{
		_atkBehavior.ShowUnderFog();
		TargetsDefend();
		RandomDeathSoldiers(false);
		
		base.DoStartAttack();
	}
	
	protected override void MovingStartBeforAttack (List<int> lstPath)
	{
		base.MovingStartBeforAttack (lstPath);
		
		BattleViewController.FocusToRefInScreen(_defBehavior, _atkBehavior, 0.2f, true);
		AttackCommand cmd = command as AttackCommand;
		
		// Any attacker that isn't a CastleBehavior is cast to ArcherTowerBehavior; either type
		// gets the same two callbacks.
		if(_atkBehavior is CastleBehavior)
		{
			CastleBehavior atkCastle = _atkBehavior as CastleBehavior;
			atkCastle.SetOnHitTargetCallback(OnHitTargetHandler);
			atkCastle.SetOnHitTargetSoldierCallback(OnHitTargetSoldierHandler);
		}
		else
		{
			ArcherTowerBehavior atkCastle = _atkBehavior as ArcherTowerBehavior;
			atkCastle.SetOnHitTargetCallback(OnHitTargetHandler);
			atkCastle.SetOnHitTargetSoldierCallback(OnHitTargetSoldierHandler);
		}
		
		List<Aoeitem> lstAoe = new List<Aoeitem>();
		// The primary defender is always the first entry, using the command's hurt and anger
		// values at the defender's current hex.
		lstAoe.Add(new Aoeitem(cmd.defencerID, _defBehavior.GetAttribute<ComAttribute>().curPosIdx, cmd.defHurtValue, cmd.defNuqiVal));
		if(cmd.IsAoeValid() && cmd.aoeData.lstAoeitems != null && cmd.aoeData.lstAoeitems.Count > 0)
		{
			lstAoe.AddRange(cmd.aoeData.lstAoeitems);
		}
		_atkBehavior.DoPlayAttack(lstAoe, 0.0f, false, null, OnAttackFinishHandler);
	}
	
	protected void OnHitTargetHandler(Aoeitem item)
	{
		DoAttackAoeHurtUpdate(0.3f);
		
		bool _isPrimaryDefencer = false;
		AttackCommand cmd = command as AttackCommand;
		
		// A hit belongs to the primary defender when its unit ID is absent from the AOE list; AOE
		// targets return without a life bar update here. Example: with AOE IDs 5 and 7, a hit on 5
		// returns early, while a hit on 3 updates unit 3.
		if(cmd.aoeData == null || cmd.aoeData.lstAoeitems == null)
		{
			_isPrimaryDefencer = true;
		}
		else
		{
			_isPrimaryDefencer = true;
			for(int i=0; i<cmd.aoeData.lstAoeitems.Count; i++)
			{
				Aoeitem iObj = cmd.aoeData.lstAoeitems[i];
				if(iObj.unitID == item.unitID)
				{
					_isPrimaryDefencer = false;
					break;
				}
			}
		}
		
		if(!_isPrimaryDefencer)
		{
			return;
		}
		
		ArmyUnit integratedUnit = HubDataUtil.Get_ArmyUnit(item.unitID);
		if(integratedUnit != null)
		{
			integratedUnit.behavior.ShowUnderBuilding();
			integratedUnit.behavior.UpdateLifeBar(item.hurtVal, false);
		}
	}
	
	protected void OnHitTargetSoldierHandler(Soldier s)
	{
		if(s != null)
		{
            s.controller.isAttacker = false;
            // Setting the counter to the limit marks the soldier as having used all its attacks.
            s.controller.mCurAttackCounter = s.controller.mAttackLimitCount;
			s.DoHurtState(0.0f);
		}
	}

	
    protected void OnAttackFinishHandler()
    {
		if(_atkBehavior is CastleBehavior)
		{
			CastleBehavior atkCastle = _atkBehavior as CastleBehavior;
			atkCastle.SetOnHitTargetCallback(null);
			atkCastle.HideUnderFog();
			atkCastle.DoDeplete(false, false);
		}
		else
		{
			ArcherTowerBehavior atkCastle = _atkBehavior as ArcherTowerBehavior;
			atkCastle.SetOnHitTargetCallback(null);
			atkCastle.HideUnderFog();
			atkCastle.DoDeplete(false, false);
		}
		
		// When the defender's soldiers were damaged, the wait coroutine starts only after the
		// defender's moving layout has been refreshed.
		if(_isDeSoldierDamaged)
		{
			_defBehavior.RefreshUnitMovingPerfomImmediately(false, 0.8f, delegate(BaseBehavior bh) {
				new Task(BattleManager.Instance(), _EcWaittingforFinishHandler(), true, true);
			});
		}
		else
		{
			new Task(BattleManager.Instance(), _EcWaittingforFinishHandler(), true, true);
		}

		
    }
	
    protected IEnumerator _EcWaittingforFinishHandler()
    {
        while (true)
        {
			// The loop ends when the defender is destroyed, has no soldiers left in the list, or
			// every listed soldier reports IsMayHasAttackedIdle; otherwise it checks again next
			// frame.
			bool breakOut = true;
			if (!_defBehavior.IsDestroied())
			{
				breakOut = false;
			}
			if (!breakOut)
            {
				breakOut = true;
				List<Soldier> lstSoldiers = _defBehavior.director3D.lstNoReadyforDeathSoldiers;
				if (lstSoldiers.Count == 0)
				{
					breakOut = true;
					break;
				}
				
				int i = 0;
				while (i < lstSoldiers.Count)
				{
				   if(!lstSoldiers[i].IsMayHasAttackedIdle())
				   {
					    breakOut = false;
					    break;
				   }
				   i++;
				}
            }
            if (breakOut)
            {
                break;
            }
            yield return null;
        }
		ExecuteFinishCallback();
    }
}
