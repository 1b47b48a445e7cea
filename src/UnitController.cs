/*
 * Controls a unit's hurt feedback and its ranged arrow attacks. Damage values queue in a FIFO list
 * and are spent one per hurt display. PlayAttackSoldier keeps the caller's finish callback in
 * dictEvt under its hash code, waits, then flies an arrow with an NGUI tween whose finish handler
 * applies the target's hurt or death state and later runs the callback. If the attacker is a
 * destroyed main-city unit when the arrow lands, the callback runs at once so the caller is not
 * left waiting.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnitController : MoveController
{ 
	private BaseBehavior mBehavior;
	private int _unitID;
	private float fArrowSpeed = 12f;
	/// <summary>
	/// Damage values wait here in arrival order until a hurt display spends them.
	/// </summary>
	private List<int> lstLoseLifeHurts = new List<int>();
	private Dictionary<long, ExecutorDelegate> dictEvt = new Dictionary<long, ExecutorDelegate>();
	
	public void SetBehavior(int unitID, BaseBehavior behavior)
	{
		this.unitID = unitID;
		mBehavior = behavior;
	}

	public BaseBehavior behavior
	{
		get
		{ 
			return mBehavior;
		}
	}
	
	private void Update()
	{
		DoUpdate();
	}
	
	public int unitID
	{
		get 
		{
			return _unitID;
		}
		set
		{
			_unitID = value;
		}
	}

	public void AddHurtValue(int loseLife)
	{
		lstLoseLifeHurts.Add(loseLife);
	}
	
	//对飞箭以外的伤害值做缓存处理 当撞上飞箭时 进行处理
	public int GetHurtValue()
	{
		int hurtVal = 0;
		if (lstLoseLifeHurts.Count > 0)
		{
			// Values come out in arrival order: after adding 5 then 8, calls return 5, 8 and then
			// 0 once empty.
			hurtVal = lstLoseLifeHurts[0];
			lstLoseLifeHurts.RemoveAt(0);
		}
		
		return hurtVal;
	}

	//处理伤害值缓存是否为空
	public bool IsHurtValueEmpty()
	{
		return lstLoseLifeHurts.Count == 0;
	}
	
	public void ClearHurtValues()
	{
		lstLoseLifeHurts.Clear();
	}

	/// <summary>
	/// 状态复位
    /// 当实体从池中取出、回池时、实体进入ISuspend状态时需要重置状态
	/// </summary>
	public void Reset()
	{
		ClearHurtValues();
	}

	/// <summary>
	/// 命中反馈，特效和声音播放
    /// 受击
	/// </summary>
	public void DoHurt()
	{
		mBehavior.PlaySound(ArmyUtil.GetHurtSound(mBehavior.GetAttribute<FightAttribute>().armyType), 0);
		SkillReleaseShow.DoReleaseCommonSkill("common_hit", this.transform.position);
		// Each hurt display spends exactly one cached damage value, or 0 when none is queued.
		mBehavior.UpdateLifeBar(GetHurtValue());
		if (mBehavior.GetAttribute<FightAttribute>().armyType == CArmyType.Zhucheng)
		{
			CameraShake.Shake(0.2f, 0.05f);
		}
	}	
	
	
	public void PlayAttackSoldier(Soldier defencer, bool soldierIsAttacker, float delaytime, Executor.OnExecuteFinishCallback func, bool bLaunch = false, bool bAddEvt = false)
	{
		if (defencer.trans != null)
		{
			//执行箭头飞击前先将代理函数保存起来，因当攻击者死亡时 飞行器也会消失 这之间的将延时将代理函数中断 需要额外回调下 （爆炸除外）
			ExecutorDelegate ed = new ExecutorDelegate(func);
			// The key is the delegate's int hash widened to long; the arrow finish handler looks
			// the callback up by it.
			dictEvt[ed.GetHashCode()] = ed;
			defencer.controller.isAttacker = soldierIsAttacker;
			StartCoroutine(FacityStartAttackPlay(defencer, getLengthtimeforFacityAttack(defencer, 0, bLaunch), delaytime, ed.GetHashCode()));
		}
	}

	private IEnumerator FacityStartAttackPlay(Soldier enemyTarget, float attacklength, float delaytime, long lHashCode)
	{
		yield return new WaitForSeconds(delaytime);

		// The target is checked again after the wait, since it may have been removed in the
		// meantime.
		if (enemyTarget != null && enemyTarget.trans != null)
		{
			string resPath = PathConst.ResModelRoot + "Soldiers/jian";
			Vector3 selfPos = transform.position;
			// The arrow starts at half this unit's height and aims at the middle of the target's
			// collider.
			Vector3 startPos = new Vector3(selfPos.x, selfPos.y + mBehavior.adapter.GetHeight() / 2f, selfPos.z);
			Vector3 enemyPos = enemyTarget.trans.position;
			Vector3 targetPos = new Vector3(enemyPos.x, enemyPos.y + enemyTarget.trans.collider.bounds.size.y / 2f, enemyPos.z);
			doFlyAttackSoldier(enemyTarget, resPath, fArrowSpeed, startPos, targetPos, lHashCode);
			PlayAttackSoundMusic();
		}
	}

	private float getLengthtimeforFacityAttack(Soldier enemyTarget, float delaytime, bool bLaunch)
	{
		if (enemyTarget == null)
		{
			return 0f;
		}

		Vector3 selfPos = transform.position;
		Vector3 startPos = new Vector3(selfPos.x, selfPos.y + mBehavior.adapter.GetHeight() / 2f, selfPos.z);
		Vector3 enemyPos = enemyTarget.trans.position;
		Vector3 targetPos = new Vector3(enemyPos.x, enemyPos.y + enemyTarget.trans.collider.bounds.size.y / 2f, enemyPos.z);

		// Flight time at 12 units per second, plus one second unless launching: a distance of 6
		// gives 0.5, or 1.5.
		float lengthTime = delaytime + Vector3.Distance(targetPos, startPos) / fArrowSpeed;
		if (!bLaunch)
		{
			lengthTime += 1f;
		}

		return lengthTime;
	}

	private void doFlyAttackSoldier(Soldier target, string strPrefabs, float speed, Vector3 startPos, Vector3 targetPos, long evtHasCode)
	{
		if (target == null)
		{
			return;
		}

		GameObject flyObj = Instantiate(Resources.Load(strPrefabs)) as GameObject;
		flyObj.transform.position = startPos;
		// The arrow's right axis points from the target back toward the shooter.
		flyObj.transform.right = startPos - targetPos;

		float flyTime = Vector3.Distance(targetPos, startPos) / speed;
		TweenPosition tween = TweenPosition.Begin(flyObj, flyTime, targetPos);

		// The method is bound by name, and the three parameters fill its target, arrow and key
		// arguments in that order.
		EventDelegate onFinish = new EventDelegate(this, "OnFlayAttackSoldierFinishCallback");
		onFinish.parameters[0] = new EventDelegate.Parameter((object)target);
		onFinish.parameters[1] = new EventDelegate.Parameter((object)flyObj);
		onFinish.parameters[2] = new EventDelegate.Parameter((object)evtHasCode);
		tween.AddOnFinished(onFinish);
		// The flight follows Time.timeScale rather than real time.
		tween.ignoreTimeScale = false;
	}

	private void OnFlayAttackSoldierFinishCallback(Soldier enemty, GameObject flyObj, long evtHashCode)
	{
		if (enemty == null)
		{
			return;
		}

		ExecutorDelegate evt = null;
		if (dictEvt.ContainsKey(evtHashCode))
		{
			evt = dictEvt[evtHashCode];
		}

		// A destroyed main-city attacker skips hurt handling: the callback runs now with the
		// target and the arrow is removed.
		if (mBehavior.GetAttribute<FightAttribute>().armyType == CArmyType.Zhucheng && mBehavior.IsDestroied())
		{
			if (evt != null)
			{
				Hashtable hs = new Hashtable();
				hs.Add("soldier", enemty);
				evt.Do(new ExecuteArgs(hs));
				dictEvt.Remove(evtHashCode);
			}
			Destroy(flyObj);
			return;
		}

		float hurtTime = 0f;
		// A target already marked for death plays death and its callback runs with no hurt delay.
		if (enemty.bReadyforDeath || enemty.bRealforDeath)
		{
			enemty.DoDeathState(0);
		}
		else
		{
			FightAttribute attr = enemty.parent.GetAttribute<FightAttribute>();
			// The callback waits for the hurt animation length taken for this army type and area.
			hurtTime = BattleUtil.GetHurtTime(attr.armyType, attr.areaSwap);
			enemty.parent.behavior.UpdateLifeBar(enemty.GetHurtValue());
			enemty.DoHurtState(0);
		}

		if (evt != null)
		{
			StartCoroutine(OnFlyAttackCallback(evt, enemty, evtHashCode, hurtTime));
		}

		Destroy(flyObj);
	}

	private IEnumerator OnFlyAttackCallback(ExecutorDelegate evt, Soldier enemty, long hashCode, float delay)
	{
		yield return new WaitForSeconds(delay);

		Hashtable hs = new Hashtable();
		hs.Add("soldier", enemty);
		evt.Do(new ExecuteArgs(hs));
		dictEvt.Remove(hashCode);
	}

	private void PlayAttackSoundMusic()
	{
		mBehavior.PlaySound(ArmyUtil.GetAttackSound(mBehavior.GetAttribute<FightAttribute>().armyType), 0);
	}
}
