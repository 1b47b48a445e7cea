/*
 * Turns an attacker and defender pair, set through Set, SetRandom, SetManual and SetMovePath, into
 * an AttackCommand while applying its effects to live unit data. Build spends action value,
 * optionally moves the attacker along the path, and damages both units plus any global buff. It
 * then updates nuqi, may run the attacker's nuqi skill, and handles deaths, vision, buff snapshots
 * and the attack cooldown. After OnBuildSuccess, Clear resets the fields, so the setters must be
 * called again for each attack.
 */
using UnityEngine;
using System.Collections.Generic;
public class NormalAttackBuildier : IBuildHandler, ICmdBuilder
{
	//AtkUnit_ID
	protected int _atkID;
	//DefUnit_ID
	protected int _defID;
	//AtkActionVal
	protected float _actionVal;
	//RandomVal
	protected float _randomVal;
	//逻辑不需要使用，客户端使用--判断是否手操作
	protected bool _manualOpt;

	protected List<int> _movePath;

	public void Set(int atkID, int defID, float acVal)
	{
		_atkID = atkID;
		_defID = defID;
		_actionVal = acVal;
	}

	public void SetManual(bool ma){
		_manualOpt = ma;
	}

	public void SetRandom(float val){
		_randomVal = val;
	}

	public void SetMovePath(List<int> lPath)
	{
		_movePath = lPath;
	}

	public ICommand Build ()
	{
		ArmyUnit atkUnit = HubDataUtil.Get_ArmyUnit(_atkID);
		ArmyUnit defUnit = HubDataUtil.Get_ArmyUnit(_defID);

		if(null == atkUnit || atkUnit.IsDestroied() || null == defUnit || defUnit.IsDestroied()){return null;}

		ComAttribute atkCom = atkUnit.GetAttribute<ComAttribute>();
		FightAttribute atkFight = atkUnit.GetAttribute<FightAttribute>();
		ComAttribute defCom = defUnit.GetAttribute<ComAttribute>();
		FightAttribute defFight = defUnit.GetAttribute<FightAttribute>();
		
		//attack action caculate
		float atkCostVal = _actionVal + Caculator.CalAttackAction(atkUnit, defUnit);
		// The amount spent is the caller's value plus the calculated attack cost; for example, 2
		// passed in plus 1.5 calculated subtracts 3.5.
		atkUnit.UpdateActionValue(-atkCostVal);

		//3. attack command exec
		AttackCommand atkCmd = new AttackCommand(_atkID, _defID, _randomVal, _manualOpt);

		//3.1 attack move path process
		if(null != _movePath && _movePath.Count > 0)
		{
			int idx = _movePath[_movePath.Count-1];
			
			// The current index is recorded before the move so the old hex node can be cleared
			// with 0 and the clientID placed on the last path entry, the destination.
			atkUnit.UpdateLastPosition(atkCom.curPosIdx);
			atkUnit.UpdatePosition(idx);
			
			atkCmd.SetPathList(_movePath);
			HubDataUtil.SetArmyUnitInHexNode(0, atkCom.lastPosIdx);
			HubDataUtil.SetArmyUnitInHexNode(atkCom.clientID, idx);
		}
		
		//3.2 assitent attack process
		List<int> lstAssistIDs = StrategyHelper.GetSiegeAssistAttackers(atkUnit, defUnit);
		atkCmd.SetAssistAttackersList(lstAssistIDs);

		// Visions are read before the pre-attack buffs are generated, and the vision update near
		// the end passes these earlier values.
		int origAtkVision = atkFight.curVision;
		int origDefVision = defFight.curVision;
		atkUnit.GeneralPrevBuffs(defUnit);
		
		float globalBuffVal = 0f;
		float globalNuqi = 0f;
		float globalNuqi2 = 0f;
		float defNuqi = 0.0f;
		float atkNuqi = 0.0f;
		float atkNuqiVal = 0.0f;

		//2.3 user global buff
		int globalBuffId = FightTempUtil.GetGlobalBuff(atkFight.fightID);
		Buff buff = HubDataUtil.GetGlobalBuffs().General(defCom.curPosIdx, globalBuffId);
		// Only when a global buff is generated at the defender's position does its value add to
		// the defender's damage and DefendNuqiVal add to the defender's nuqi; otherwise both stay
		// 0.
		if(null != buff)
		{
			atkCmd.globalBuff = globalBuffId;

			globalBuffVal = buff.val;

			globalNuqi = CaculatorConf.DefendNuqiVal(defFight.armyType);
		}

		//4. do action command caculate
		//4.1 attack action
		CaculatorEx.CaculateHurtValue(atkUnit,defUnit,atkCmd.randomValue,ref defNuqi,ref atkNuqi);

		// This is read after the hurt calculation but before this attack's nuqi gain is applied,
		// so the skill check uses the earlier value.
		float nuqiVal = atkFight.nuqiVal;

		//4.2 attck aoe caculate
		atkCmd.aoeData = AoeGeneral.General(atkUnit, defUnit, atkCom.curPosIdx, atkCmd.randomValue);

		//attack result process
		atkUnit.UpdateAttackCount(1);
		atkUnit.UpdateLifeValue(-atkNuqi);
		defUnit.UpdateLifeValue(-defNuqi-globalBuffVal);

		// If the cost used up the action value, leaving 0 or less, the unit ends in ST_ATTACK; any
		// value above 0 keeps ST_NORMAL.
		atkUnit.state = atkFight.curActionVal > 0?State.ST_NORMAL:State.ST_ATTACK;
		
		//nuqi increase caculator
		Caculator.CaculateNuqiVal(atkUnit,defUnit,ref  atkNuqiVal,ref  globalNuqi2);

		atkUnit.UpdateNuqiVal(atkNuqiVal);
		defUnit.UpdateNuqiVal(globalNuqi2+globalNuqi);

		//4.5 nuqi check
		if(nuqiVal >= 1.0f)
		{
			atkUnit.nuQiSkill.RunOnce();
		}

		//5. command update
		atkCmd.actionCost = atkCostVal;
		atkCmd.selfHurtValue = -(int)Mathf.RoundToInt(atkNuqi);
		// Hurt is stored as a negative whole number; for example, 12.4 damage plus a global buff
		// value of 3 gives -15.
		atkCmd.defHurtValue = -(int)Mathf.RoundToInt(defNuqi + globalBuffVal);
		atkCmd.atkNuqiVal = atkNuqiVal;
		atkCmd.defNuqiVal = globalNuqi2 + globalNuqi;
		
		//6. battle report data add
		int curRoundIdx = BattleController.Instance().RoundIndex;
		HubDataUtil.Add_RoundHurtInfo(curRoundIdx, defNuqi);
		
		//7. unit destory check
		if(atkUnit.IsDestroied())
		{
			BattleReport.Instance().AddDeathforceData(atkUnit);
			HubDataUtil.SetArmyUnitInHexNode(0, atkCom.curPosIdx);
		}
		if(defUnit.IsDestroied())
		{
			BattleReport.Instance().AddDeathforceData(defUnit);
			HubDataUtil.SetArmyUnitInHexNode(0, defCom.curPosIdx);
		}

		//8. vision update
		ComAttribute com = atkCom.isAI ? defCom : atkCom;
		FightAttribute sklFight = atkCom.isAI?defFight:atkFight;
		int sklVision = atkCom.isAI?origDefVision:origAtkVision;
		bool bOn = com.lifeValue <= 0 ? false : true;

		//9. buff update flag
		ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(com, sklFight, sklVision, bOn);
		atkCmd.dictBuffs[_atkID] = atkUnit.nuQiSkill.GetBuffs();
		atkCmd.dictBuffs[_defID] = defUnit.nuQiSkill.GetBuffs();
		
		atkCmd.lstLimitRoundsCD[(int)LimitRoundTag.Tag_AttackCD] = atkFight.limitRoundAttackCD;
		atkFight.SetRoundsCDforAttack(atkFight.limitRoundAttackCD, false);

		atkCmd.CaculateDependID();
		OnBuildSuccess(atkCmd);
		
		Clear();

		return atkCmd;
	}

	public void Clear()
	{
		TemClear();
		
		_atkID			= 0;
		_defID			= 0;
		_randomVal 		= 0f;
		_movePath		= null;
	}
}
