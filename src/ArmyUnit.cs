/*
 * Holds one army unit's game data: attribute objects stored by type, the action state, the
 * behavior and the nuqi skill. Value updates read the FightAttribute or ComAttribute from that
 * store, change it, clamp where needed and return the change actually applied, so callers can show
 * the real delta. Nuqi changes also run the skill's buff hook. Life changes rescale max life by
 * merge count and report to the battle counter. Destroy hands off to the behavior before removing
 * the unit from the hub registry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ArmyUnit
{
	protected bool mbPitchSelected = false;//锁定当前对象
	protected bool mbStationed = false;//驻守状态
	protected State mState;//当前兵团动作状态
	protected BaseBehavior mBehavior;//适配器类型
	/// <summary>
	/// Every nuqi update and prebuff request goes through this skill object, and the setter can
	/// replace it.
	/// </summary>
	protected NativeNuQiSkill _nuQiSkill = new NativeNuQiSkill(null,0);
	
	/// <summary>
	/// Holds one attribute per type, keyed by the generic argument given to AddAttribute rather
	/// than the object's runtime type, so GetAttribute must ask with that same T.
	/// </summary>
	protected Dictionary<Type,ObjAttribute> dictAttributes = new Dictionary<Type, ObjAttribute>();

	//适配器方法-所有属性集合
	public Dictionary<Type,ObjAttribute> GetAttributeValues()
	{
		return dictAttributes;
	}
	
	//适配器方法-添加属性
	public void AddAttribute<T>(T objAttribute) where T : class
	{
		Type type = typeof(T);
		
		// The as cast yields null if the argument is not an ObjAttribute, and that null is still
		// stored under T.
		ObjAttribute objAttri = objAttribute as ObjAttribute;
		// A second add for the same T replaces the earlier entry instead of throwing.
		if(!dictAttributes.ContainsKey(type)){
			dictAttributes.Add(typeof(T),objAttri);
		}
		else{
			dictAttributes[type] = objAttri;
		}
	}
	
	//适配器方法-获取属性
	public T GetAttribute<T>() where T : class
	{
		Type type = typeof(T);
		if(dictAttributes.ContainsKey(type)){
			// Null comes back both when T was never added and when the stored value is not a T.
			return dictAttributes[type] as T;
		}
		return null;
	}

	public State state
	{
		get
		{
			return mState;
		}
		set
		{
			mState = value;
		}
	}
	
	public BaseBehavior behavior
	{
		get
		{
			return mBehavior;
		}
		set
		{
			mBehavior = value;
		}
	}

	public bool pitchSelected
	{
		get
		{
			return mbPitchSelected;
		}
		set
		{
			mbPitchSelected = value;
		}
	}
	
	//驻守
	public bool isStationed
	{
		get
		{
			return mbStationed;
		}
	}
	
	public NativeNuQiSkill nuQiSkill
	{
		get
		{
			return _nuQiSkill;
		}
		set
		{
			_nuQiSkill = value;
		}
	}
	
	//创建适配器
	public void DoAdapter()
	{
		behavior.DoAdapter();
	}

	//是否兵团是前压单元
	public bool IsErectUnit()
	{
		FightAttribute fighAttri = GetAttribute<FightAttribute>();
		// A unit with no FightAttribute is never counted as erect.
		return (fighAttri!=null)? fighAttri.forceType == ForceType.Erect : false;
	}
	
	//是否愤怒触发值达到
	public bool IsTriggerNuQi()
	{
		FightAttribute fighAttri = GetAttribute<FightAttribute>();
		// InternalUpdateNuqiVal keeps nuqi in 0..1, so triggering means it has reached the cap of
		// 1.
		return (fighAttri != null) ? fighAttri.nuqiVal>=1.0f : false;
	}
	
	//判断是否为消耗愤怒的状态
	public void SetGenTriCD(bool val)
	{
		FightAttribute fighAttri = GetAttribute<FightAttribute>();
		if(fighAttri!=null)
		{
			fighAttri.SetTriggerGCD(val);
		}
	}
	
	//更新行动力值Update Action Value
	public float UpdateActionValue(float value)
	{		
		// Requires a FightAttribute. Nothing is clamped, so the returned delta is value up to
		// float rounding, e.g. 30 plus -10 gives 20 and returns -10.
		FightAttribute fighAttri = GetAttribute<FightAttribute>();		
		//old action value
		float fOldValue = fighAttri.curActionVal;
		fighAttri.curActionVal += value;
		
		//now value-old value
		return fighAttri.curActionVal - fOldValue;
	}
	
	//累积解除压制计数器
	public void IncsDisarmCounter()
	{
		FightAttribute fighAttri = GetAttribute<FightAttribute>();
		
		// Only scout units accumulate the counter, and it stops at disarmLimit, e.g. with limit 3
		// a count of 3 stays 3.
		if(!fighAttri.isScoutUnit)
			return;
		
		fighAttri.disarmCounter++;
		if(fighAttri.disarmCounter >= fighAttri.disarmLimit)
			fighAttri.disarmCounter = fighAttri.disarmLimit;
	}
	
	//最基本的愤怒值
	private float InternalUpdateNuqiVal(float val)
	{
		FightAttribute fighAttri = GetAttribute<FightAttribute>();
		//old value
		float fOldValue = fighAttri.nuqiVal;
		// Clamps into 0..1 and returns the change actually applied: at 0.8, adding 0.5 sets 1.0
		// and returns about 0.2.
		if(fighAttri.nuqiVal + val > 1.0f) fighAttri.nuqiVal = 1.0f;
		else if(fighAttri.nuqiVal + val < 0f) fighAttri.nuqiVal = 0f;
		else fighAttri.nuqiVal += val;
		
		//now value-old value
		return fighAttri.nuqiVal - fOldValue;
	}
	
	//更新愤怒值Update Nuqi Value
	public float UpdateNuqiVal(float val)
	{
		// The buff hook runs after every update, even when clamping made the change zero.
		float ret = InternalUpdateNuqiVal(val);
		_nuQiSkill.GeneralBuffsOnNuQiTrigger(this);
		return ret;
	}
	
	public void GeneralPrevBuffs(ArmyUnit defencer = null)
	{
		_nuQiSkill.GeneralPrevBuffs(this,defencer);
	}
	
	//更新你生命值
	public int UpdateLifeValue(float val)
	{
		//血量可以小数，但加入血条达即为整数（比如血量70.5）
		int fval = Mathf.RoundToInt(val);
		
		ComAttribute comAttr = GetAttribute<ComAttribute>();
		FightAttribute fightAttr = GetAttribute<FightAttribute>();
		// Max life is recomputed on each call, e.g. limit 100 with two merge entries gives 300,
		// and with none it is the limit itself.
		comAttr.maxLifeValue = (fightAttr!=null && fightAttr.lstMergeDatas.Count>0)?
								comAttr.limitLifeValue*(fightAttr.lstMergeDatas.Count+1) : comAttr.limitLifeValue;
		//oldlife
		float fOldValue = comAttr.lifeValue;
		
		//curlife
		comAttr.lifeValue += fval; 
		//current
		if(comAttr.lifeValue <= 0)
			comAttr.lifeValue = 0;
		else if(comAttr.lifeValue >= comAttr.maxLifeValue)
			comAttr.lifeValue = comAttr.maxLifeValue;
		
		//add death cout
		BattleStatisticalCounter.Instance().UnitDeathCount(this);
		
		//adjustment lifevalue
		return (int)(comAttr.lifeValue - fOldValue);
	}
	
	//刷新普攻计数
	public void UpdateAttackCount(int count)
	{
		GetAttribute<FightAttribute>().attackCount += count;
	}
	
	//刷新当前所在位置的数据
	public void UpdatePosition(int idx)
	{
		GetAttribute<ComAttribute>().curPosIdx = idx;
	}
	
	//刷新当前上一次所在位置的数据
	public void UpdateLastPosition(int idx)
	{
		GetAttribute<ComAttribute>().lastPosIdx = idx;
	}
	
	//士兵是否死亡完成
	public bool IsDestroied()
	{
		return GetAttribute<ComAttribute>().lifeValue <= 0;
	}
	
	//销毁
	public void Destroy(float delaytime = 0f, bool actionPlay = true, bool bRemove = true, bool notifyEvt = true)
	{
		float tdelay = 0f;
		//兵团对象的销毁时机 与 建筑单元对象的销毁时机 不需要做区分（因在不遮挡其他对象显示）
		if(behavior.adapter != null && behavior.adapter.GetAdapterMode()==BViewMode.View_3D && 
		   behavior.GetAttribute<FightAttribute>().belongType != BelongType.FightFacility)
			tdelay = delaytime;
		
		behavior.Destroy(actionPlay,tdelay, notifyEvt);
		// With bRemove false the unit stays in the hub registry under its clientID.
		if(bRemove)
		    HubDataUtil.Remove_ArmyUnit(behavior.GetAttribute<ComAttribute>().clientID);
	}
	
	//刷新兵团行为状态
	public void RecoverStatus(bool allRound)
	{
		// A retreated unit keeps its state, selection and stationed flag unchanged.
		if(mState == State.Retrated) return;

		state = State.Idle;
		mbPitchSelected = false;
		
		ComAttribute com = GetAttribute<ComAttribute>();
		FightAttribute fightAttr = GetAttribute<FightAttribute>();
		// A full round also decides stationing. That needs the action value exactly at its limit,
		// a non-facility unit, and the stationed tactic for the unit's side (the flag passed is
		// !isAI). A half round leaves mbStationed as it was.
		if(allRound)
		{
			//aoe，满行动力状态下，且可进入驻守则驻守
            mbStationed = (fightAttr.curActionVal == fightAttr.limitActionVal) 
                && (fightAttr.belongType != BelongType.FightFacility)
                && (BattlePrevData.ContainsTactics((int)ePVPTactics.VPT_Stationed,!com.isAI));
			fightAttr.RoundRecover();
		}
		else
			fightAttr.HalfRoundRecover();
	}
}
