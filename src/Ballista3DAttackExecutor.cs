/*
 * Drives a ballista attack in 3D on top of the base ballista executor. On start, every soldier of
 * each targeted army turns to face the attacker and takes a defence pose. When the rotate
 * animation ends, the attacker's first live soldier plays its attack. Each hit either hurts a
 * facility, or kills and hurts an army's soldiers so their number matches its remaining life;
 * armies that survive are queued in lstDefencers. Finishing is held back until those defenders and
 * the attacker have settled.
 */
using System.Collections.Generic;
using UnityEngine;
using HoneyComb;
using PlaneHexMap;
using System.Collections;
 
public class Ballista3DAttackExecutor : BaseBallistaAttackExecutor
{
	/// <summary>
	/// Armies that were hit and not destroyed; the finish coroutine waits on their soldiers. An
	/// army hit more than once is added again.
	/// </summary>
	private List<BaseBehavior> lstDefencers = new List<BaseBehavior> ();
 
	public Ballista3DAttackExecutor(ZentafenCommand command, float delaytime)
		: base(command,delaytime)
	{
		
	}
	
	protected override void DoStart ()
	{
		base.DoStart ();
		TargetsDefend ();
	}
	
	protected override void OnBallisaRotateAnimFinished ()
	{
		base.OnBallisaRotateAnimFinished ();
			// Assumes at least one live soldier; the one at index 0 stands for the whole attacking
			// unit.
			Soldier s = mBehavior.director3D.lstLiveSoldiers [0];
			s.controller.isAttacker = true;
			s.DoAttackState(0f,bStrikeAttack);
	}
	
	
	protected override void OnHitTargetUnit (BaseBehavior behavior, Ballista2AtomAttack atomAttack)
	{
		base.OnHitTargetUnit (behavior, atomAttack);

		if (bStrikeAttack) {
			//反坦克特效
			BattleEffectManager.Instance().PlayEff(BattleUtil.GetBuff0(CArmyType.Nuche), behavior.transform.position,1f,0,1.4f);	
		}
		
		FightAttribute fa = behavior.GetAttribute<FightAttribute>();
		
		if(fa.belongType == BelongType.FightFacility)
		{
			behavior.transform.GetComponent<UnitController>().DoHurt();

			// Destroying a unit of type Zhucheng also opens all fog and destroys its army unit
			// entry with no delay.
			if(behavior.IsDestroied() && fa.armyType == CArmyType.Zhucheng)
			{
				WorldFogUtil.FogAllOpen();
				HubDataUtil.Get_ArmyUnit(behavior.GetAttribute<ComAttribute>().clientID).Destroy(0f,true);
			}
		}else {
			
			ComAttribute ca = behavior.GetAttribute<ComAttribute> ();
			
			List<Soldier> deadlst = behavior.director3D.lstNoReadyforDeathSoldiers;
			//当前死亡后存活的单位个数
			int cout = deadlst.Count;
			//死亡后存活单位个数应该是
			int shouldCout = HPCountMatcher.MatchMemberCount(behavior, ca.lifeValue);
			
			// Example: 5 soldiers not yet marked for death and a life value matching 3 gives 2, so
			// the loop kills the first 2 and hurts the other 3. Zero or a negative value kills
			// nobody.
			int needdeadnum = cout - shouldCout;
			
			if (behavior.IsDestroied ()) {
				behavior.adapter.GetArmyMounter().SetActive(false);
			}else {	
				lstDefencers.Add (behavior);
			}
			
			if (!ca.isAI) {
				//镜头移动	
				BattleViewController.FocusToRefInScreen(behavior, mBehavior, 0.2f, true);
			}			
			int index = 0;
			for(int i = 0; i < deadlst.Count; i++)
			{
				Soldier s = deadlst[i];
				
				float t = 0f;
				// -1 means no push-back hex. Otherwise every listed soldier slides over 0.3 s to
				// that hex, keeping its own height and offset.
				if(atomAttack.defNexPosIdx != -1)
				{
					t = 0.3f;
					var pos2 = WorldCoordUtil.IdToWorld(atomAttack.defNexPosIdx);
					Vector3 pos3 = new Vector3(pos2.x,s.trans.position.y,pos2.y) + s.offset;
					TweenPosition.Begin(s.trans.gameObject, t, pos3);
				}
				
				if(index < needdeadnum)
				{
					s.bReadyforDeath = true;
					s.DoDeathState(0f);
					index++;
				}else {
					s.controller.isAttacker = false;
					s.DoHurtState(0f);
				}
			}
			
			behavior.RefreshUnitMovingPerfomImmediately(false,0.8f);
		}
	}
	
	/// <summary>
	/// Reads the targets from the command cast to Ballista2AttackCommand. Only army targets with a
	/// nonzero client ID and a resolvable army unit are posed.
	/// </summary>
	private void TargetsDefend()
	{
		Ballista2AttackCommand cmd = command as Ballista2AttackCommand;
		if (cmd.lstAtomTarget != null) {
			for(int i = 0; i < cmd.lstAtomTarget.Count; i++)
			{
				AtomAttack aa = cmd.lstAtomTarget[i];
				if (aa != null && aa.clientID != 0 && aa.type == editor_object_type.ARMY) {
					ArmyUnit au = HubDataUtil.Get_ArmyUnit(aa.clientID);
					if(au!=null){
						List<Soldier> lstTarget = au.behavior.director3D.lstNoReadyforDeathSoldiers;
						for(int j = 0; j < lstTarget.Count; j++)
						{
							Soldier twst = lstTarget[j];
							twst.LookAt(mBehavior.transform.position);
							twst.DoDefenceState(0f);
						}
					}
				}
			}
		}
	}
	
	
	protected override void OnFinished ()
	{
		// Swaps the immediate finish for a coroutine task; base.OnFinished runs only when that
		// coroutine leaves its loop.
		new Task (BattleManager.Instance(), _EcWaittingforFinishHandler(), true, true);
	}

	IEnumerator _EcWaittingforFinishHandler()
	{
		while(true)
		{
			bool isAllDefenersDone = true;
			if (lstDefencers.Count == 0) {
				isAllDefenersDone = true;
			}
			for(int i = 0; i < lstDefencers.Count; i++)
			{
				bool isContinue = true;
				List<Soldier> lst = lstDefencers[i].director3D.lstLiveSoldiers;
				
				for(int j = 0; j < lst.Count; j++)
				{
					Soldier s = lst[j];
					// One soldier that is neither idle nor defending marks the wait as unfinished
					// and ends the scan early.
					if (!s.IsIdle() && !s.IsDefenced()) {
						isAllDefenersDone = false;
						isContinue = false;
						break;
					}
				}
				
				if(!isContinue)
				{
					break;
				}
			}
		
			// The attacker counts as settled when it has no live soldiers, or its first one is
			// idle or defending; IsPlayingAttack must also hold.
			List<Soldier> lssL = mBehavior.director3D.lstLiveSoldiers;
			//摧毁建筑的特殊判定
			if(isAllDefenersDone && mBehavior.IsPlayingAttack()
			   && ( (lssL.Count == 0) ||(lssL[0].IsIdle() || lssL[0].IsDefenced() )
			   ))
			{
				break;
			}
			// Polls once per frame until the conditions above hold.
			yield return null;
		}
		base.OnFinished ();
	}
}
