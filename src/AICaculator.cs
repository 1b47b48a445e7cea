/*
 * Scores the battle for the AI. It sums unit strength and recent damage for each side into two
 * ratios, and turns them into an attack, retreat or defense stance. It also gives numeric worth
 * values that rank attacks, chases, moves, stations and kills. Which side counts as its own comes
 * from BattleController's operation flags, and units come from HubDataUtil's army dictionaries.
 * Most worth formulas subtract or divide by hex distances to the city unit and to a side's units.
 */
using UnityEngine;
using PlaneHexMap;
using System.Collections.Generic;
using HoneyComb;


public class AICaculator
{
	#region 基础权值计算
	/// <summary>
	/// Strength is the sum of the two attack bounds, times remaining life, times a factor for the
	/// force type; attack 10 to 20 with life 5 gives 30 * 5 = 150 before the factor.
	/// </summary>
	public static float UnitPower(ArmyUnit unit)
	{
		float value_power = 0;
		ComAttribute comAttr = unit.GetAttribute<ComAttribute>();
		FightAttribute fightAttr = unit.GetAttribute<FightAttribute>();
		value_power = (fightAttr.minAttackVal + fightAttr.maxAttackVal) * comAttr.lifeValue*
			Factor.StrengthFactor(fightAttr.forceType);
		return value_power;
	}

	/// <summary>
	/// Sums UnitPower over the side picked by isEnemyOperation; destroyed units and FightFacility
	/// units add nothing, so an empty side gives 0.
	/// </summary>
	public static float AllMyUnitsPower()
	{
		float value_all = 0;
		bool isAI = BattleController.Instance ().isEnemyOperation == true;
		var dictArmyUnits = HubDataUtil.Get_DictArmyUnits (isAI);
		var iter = dictArmyUnits.GetEnumerator ();
		while (iter.MoveNext()) 
		{
			if (!iter.Current.Value.IsDestroied ()) {
				if (iter.Current.Value.GetAttribute<FightAttribute> ().belongType != BelongType.FightFacility)
					value_all += UnitPower (iter.Current.Value);
			}
		}
		return value_all;
	}

	/// <summary>
	/// Same sum as AllMyUnitsPower, taken over the opposite side's dictionary.
	/// </summary>
	public static float AllEnemyUnitsPower()
	{
		float value_all = 0;
		bool isAI = BattleController.Instance ().isEnemyOperation == true;
		var dictArmyUnits = HubDataUtil.Get_DictArmyUnits (!isAI);
		var iter = dictArmyUnits.GetEnumerator ();
		while (iter.MoveNext()) 
		{
			if (!iter.Current.Value.IsDestroied ()) 
			{
				if (iter.Current.Value.GetAttribute<FightAttribute> ().belongType != BelongType.FightFacility)
					value_all += UnitPower (iter.Current.Value);
			}
		}
		return value_all;
	}

	public static float UnitPowerRatio()
	{
		float value_raio = 0.0f;
		// Both sums get 1 added, so a side with no units never causes a division by zero; enemy
		// 299 against own 99 gives 300 / 100 = 3, so a larger ratio means the other side is
		// stronger.
		value_raio = (AllEnemyUnitsPower()+1)/ (AllMyUnitsPower()+1);
		return value_raio;
	}

	/// <summary>
	/// Adds hurtAttakValue from the two rounds before the current one; a round with no record adds
	/// 0, so in round 1 (rounds 0 and -1 are asked for) the sum can be 0.
	/// </summary>
	public static float DamageOnLastTwoRound(bool isAI)
	{
		float value_all = 0;
		int RoundIndex = BattleController.Instance().RoundIndex;
		RoundHurtInfo roundHurtInfo = HubDataUtil.Get_RoundHurtInfo(RoundIndex - 1, isAI);
		if (roundHurtInfo!=null)
		{
			value_all = roundHurtInfo.hurtAttakValue;
		}
		roundHurtInfo = HubDataUtil.Get_RoundHurtInfo(RoundIndex - 2, isAI);
		if (roundHurtInfo != null)
		{
			value_all += roundHurtInfo.hurtAttakValue;
		}
		return value_all;
	}

	public static float DamageRatio()
	{

		float value_raio = 0.0f;
		// The side here comes from isMyOperation, not from isEnemyOperation as in the power sums.
		bool isAI = BattleController.Instance().isMyOperation==true?false:true;
		var myDamageValue = DamageOnLastTwoRound(!isAI);
		var enemyDamageValue = DamageOnLastTwoRound(isAI);
		// Own damage plus 1 over the other side's plus 1; 9 against 4 gives 10 / 5 = 2.
		value_raio = (myDamageValue+1)/ (enemyDamageValue+1);
		return value_raio;
	}
	#endregion 基础权值计算

	#region 基本策略

	/// <summary>
	/// Always 7, which GetStartegy handles as the three-way weighted draw.
	/// </summary>
	static int GetPVPStrategy()
	{
		int strategy = 7;
		return strategy;
	}

	/// <summary>
	/// In a simulator run the AI type comes from AIController; otherwise it is text from the
	/// World_Level_Template row keyed by the island's Level_player_id, and int.Parse throws if that
	/// text is not a number.
	/// </summary>
	static int GetPVEStrategy()
	{
		int strategy = 1;
		if (BattleSimulator.simulatorType != SimulatorType.Simulator_Unknown) 
		{
			strategy = AIController.Instance ().SimuAiType;
		}
		else 
		{
			long islandID = BattleReport.Instance().Data().island.data.Level_player_id;
			strategy = int.Parse(GameConfig.GeneralConfig[ConfigTableName.World_Level_Template][islandID.ToString()][World_Map_Level.ai_type]);
		}
		return strategy;
	}

	/// <summary>
	/// Chooses the turn's stance. Value is 50 for each ratio point, so two ratios of 1 give 100.
	/// Attack weight is 3*(115-Value) and retreat weight is 3*(Value-110), each kept within 0..100.
	/// Defense gets whatever is left below 100. For example, Value 100 gives attack 45, retreat 0
	/// and defense 55.
	/// </summary>
	public static AI_Strategy GetStartegy()
	{

		// Defense is only the starting value; every branch below assigns a stance.
		AI_Strategy aiStrategy = AI_Strategy.Defense;

		float forceRatio = UnitPowerRatio();
		float damageRatio = DamageRatio();

		float Value = (forceRatio + damageRatio) * 50f;
		float attackvalue = Mathf.Max(0f, (115f - Value) * 3f);
		attackvalue = attackvalue > 100f ? 100f :attackvalue;
		float retreatvalue = Mathf.Max(0f, (Value - 110f) * 3f);
		retreatvalue = retreatvalue > 100f ? 100f : retreatvalue;
		float defensevalue = Mathf.Max(0f,100f - attackvalue - retreatvalue);


		var battlecontroler = BattleController.Instance();

		// When isMyOperation is set the id is 1, a fixed attack; otherwise PvE uses the level's AI
		// type and PvP uses 7. Ids 1, 2 and 4 pick a stance outright, 3, 5 and 6 draw between two
		// stances, and any other id draws among all three.
		int aiStrId = battlecontroler.isMyOperation ? 1 : (PlaneHexMap.WorldBattle.GetInstance().IsBattlePve() ? GetPVEStrategy() : GetPVPStrategy());
		if (aiStrId == 1 || aiStrId == 2 || aiStrId == 4)
		{
			aiStrategy = aiStrId == 1 ? AI_Strategy.Attack : (aiStrId == 2 ? AI_Strategy.Retreat : AI_Strategy.Defense);
		}
		else 
		{
			float total=0f;
			if (aiStrId == 3)
			{
				total = attackvalue + retreatvalue;
				float randValue = IRandomUtil.Range (0f, total);
				if (randValue <= attackvalue)
				{
					aiStrategy = AI_Strategy.Attack;
				}
				else
				{
					aiStrategy = AI_Strategy.Retreat;
				}
			}
			else if (aiStrId == 5)
			{
				total = attackvalue + defensevalue;
				float randValue =IRandomUtil.Range (0f, total);
				if (randValue <= attackvalue)
				{
					aiStrategy = AI_Strategy.Attack;
				}
				else
				{
					aiStrategy = AI_Strategy.Defense;
				}
			}
			else if (aiStrId == 6)
			{
				total = retreatvalue + defensevalue;
				float randValue = IRandomUtil.Range (0f, total);
				if (randValue <= retreatvalue)
				{
					aiStrategy = AI_Strategy.Retreat;
				}
				else
				{
					aiStrategy = AI_Strategy.Defense;
				}
			}
			else
			{
				// The draw falls into consecutive bands: up to attack gives Attack, up to attack
				// plus retreat gives Retreat, and the rest gives Defense. At Value 100 the bands
				// are 0..45 for attack and 45..100 for defense.
				total = attackvalue + retreatvalue + defensevalue;
				float randValue = IRandomUtil.Range(0f, total);
				if (randValue <= attackvalue)
				{
					aiStrategy = AI_Strategy.Attack;
				} 
				else if (randValue <= total - defensevalue)
				{
					aiStrategy = AI_Strategy.Retreat;
				}
				else
				{
					aiStrategy = AI_Strategy.Defense;
				}
			}
		}
		return aiStrategy;
	}

	#endregion 基本策略

	#region 行动权值计算


	/// <summary>
	/// Base worth is the action factor times the elite factor, plus life. Under Attack an AI unit
	/// gains 15 per hex from the city and a non-AI unit loses 15; Retreat flips the signs, and any
	/// other stance ignores distance. Base 40 at 3 hexes gives 85 or -5.
	/// </summary>
	public static float ActionWeightWorthValue( ArmyUnit unit)
	{
		float value_worth = 0f;
		AI_Strategy strategy = AIController.Instance().curStrategy;
		ComAttribute comAttr = unit.GetAttribute<ComAttribute>();
		FightAttribute fightAttribute = unit.GetAttribute<FightAttribute>();
		if (strategy == AI_Strategy.Attack)
		{
			if (comAttr.isAI)
			{
				var distance = GetDistanceToCity(comAttr.curPosIdx);
				value_worth = Factor.ActionFactor(fightAttribute.forceType) * Factor.EliteFactor() + comAttr.lifeValue + distance * 15;
			}
			else
			{
				var distance = GetDistanceToCity(comAttr.curPosIdx);
				value_worth = Factor.ActionFactor(fightAttribute.forceType) * Factor.EliteFactor() + comAttr.lifeValue  - distance * 15;
			}
		}
		else if (strategy == AI_Strategy.Retreat)
		{
			if (comAttr.isAI)
			{
				var distance = GetDistanceToCity(comAttr.curPosIdx);
				value_worth = Factor.ActionFactor(fightAttribute.forceType) * Factor.EliteFactor() + comAttr.lifeValue - distance * 15;
			}
			else
			{
				var distance = GetDistanceToCity(comAttr.curPosIdx);
				value_worth = Factor.ActionFactor(fightAttribute.forceType) * Factor.EliteFactor() + comAttr.lifeValue + distance * 15;
			}
		}
		else
		{
			value_worth = Factor.ActionFactor(fightAttribute.forceType) * Factor.EliteFactor() + comAttr.lifeValue;
		}
		return value_worth;
	}

	#endregion 行动权值计算

	#region 攻击权值计算 

	/// <summary>
	/// CaculatorEx fills damage dealt and damage taken for this random value through the ref
	/// arguments. The result is priority * 5 * (dealt+1)/(taken+1), so dealing 19 and taking 4 at
	/// priority 1 gives 5 * 20 / 5 = 20.
	/// </summary>
	public static float AttackWorthValue( ArmyUnit attacker, ArmyUnit defencer,float fRandom)
	{
		float value_worth = 0f;
        float hurtValue = 0f;
        float takeHurtValue = 0f;
		FightAttribute fightAttribute = defencer.GetAttribute<FightAttribute>();
        CaculatorEx.CaculateHurtValue(attacker, defencer, fRandom, ref hurtValue, ref takeHurtValue);
        value_worth = Factor.PriorityFactorEx(fightAttribute.forceType,fightAttribute.armyType)*5*(hurtValue+1)/(takeHurtValue+1);

		return value_worth;
	}

	#endregion 攻击权值计算

	#region 战略占点

	/// <summary>
	/// 战略占点计算权值
	/// </summary>
	public static float StragtegyWorthValue(PlaneHexMap.HexNode hexNode)
	{
		float value_worth = 0f;
		int terrainType = (int)hexNode.terrainType();
		// The terrain's battle_amend is read from config as text and parsed; the station and move
		// scores add it to their base in the same way.
		int offsetFactor = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][terrainType.ToString()][Terrain_Template.battle_amend]);
			

        bool isAI = BattleController.Instance().isMyOperation == true ? false : true;
		
		// The distance is the summed hexes to every live unit on the operating side plus the hexes
		// to the city; a bonus of 10 at distance 5 gives 60 / 6 = 10.
		float distance =  GetDistanceToAllMyUnits(hexNode.Index(), isAI) + GetDistanceToCity(hexNode.Index());
		value_worth = (50 + offsetFactor) / (distance + 1);

		return value_worth;
	}
	#endregion 战略点计算

	#region 追击权值计算
	/// <summary>
	/// The round count is the number of rounds needed to reach the search's GetClosetFarIndex for
	/// the target. Worth is (200 - 15 per hex from the target to the city - 50 per round) times the
	/// priority and refrain factors: 2 hexes and 1 round give 120 times the factors, and a target
	/// that is far off or slow to reach scores below zero.
	/// </summary>
	public static float ChaseWorthValue (ArmyUnit attacker, ArmyUnit defencer,GraphSearch search)
	{
		float value_worth = 0f;

		ComAttribute comAttr = defencer.GetAttribute<ComAttribute>();
		FightAttribute fightAttr = defencer.GetAttribute<FightAttribute>();

		int farIdx = search.GetClosetFarIndex (defencer.GetAttribute<ComAttribute> ().clientID);

		int roundCount = search.GetRoundCount (farIdx, true);

		value_worth =  (200 - GetDistanceToCity(comAttr.curPosIdx) * 15 - roundCount *50) * Factor.PriorityFactorEx(fightAttr.forceType,fightAttr.armyType) *Factor.RefrainFactor();
		return value_worth;
	}

	#endregion 追击权值计算

	#region 驻守权值计算

	public static float StationWorthValue( ArmyUnit unit,int belongGridIndex,GraphSearch search)
	{
		float value_worth = 0f;
		ComAttribute comAttr = unit.GetAttribute <ComAttribute>();
		var distance =  GetDistanceToCity(belongGridIndex) + GetDistanceToAllMyUnits(belongGridIndex, unit.GetAttribute<ComAttribute>().isAI);
		PlaneHexMap.HexNode hexNode = WorldUtil.GetHexNode(belongGridIndex);

		// A unit already standing on the cell needs no search, so its round count is 0.
		var roundCount = comAttr.curPosIdx == belongGridIndex ? 0 : search.GetRoundCount(belongGridIndex, false);
		
		int terrainType = (int)hexNode.terrainType();
		int offsetFactor = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][terrainType.ToString()][Terrain_Template.battle_amend]);

		// A bonus of 10, one round and distance 4 give 60 / 3 / 5 = 4.
		value_worth = ((float)(50 + offsetFactor)) / ((float)(roundCount + 2)) / (distance + 1);

        return value_worth;
	}

	#endregion 驻守权值计算

	#region 移动权值计算

	/// <summary>
	/// Starts at 500, takes off 50 per enemy that AttackEnemysCount reports for the node and 15 per
	/// hex of summed distance, then adds the terrain bonus; 2 enemies, distance 6 and bonus 10 give
	/// 320.
	/// </summary>
	public static float MoveWorthValue( ArmyUnit unit,PlaneHexMap. HexNode targetNode,bool bAI,GraphSearch search)
	{
		float value_worth = 0f;
        int terrainType = (int)targetNode.terrainType();
		float offsetFactor =int.Parse( GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][terrainType.ToString()][Terrain_Template.battle_amend]);
        int attackCount = WorldAttackUtil.AttackEnemysCount(search, unit, targetNode.Index());
		bool isAI = BattleController.Instance().isMyOperation==true?false:true;
		int distance =  GetDistanceToAllMyUnits(targetNode.Index(), isAI) + GetDistanceToCity(targetNode.Index());
		value_worth =  (500 - attackCount*50 - distance * 15 + offsetFactor);

        return value_worth;
	}

	#endregion 移动权值计算
	/// <summary>
	/// The target's remaining life times its priority factor.
	/// </summary>
	public static float KillWorthValue( ArmyUnit target)
	{
		float value_worth = 0;
		FightAttribute fightAttr = target.GetAttribute<FightAttribute>();
		value_worth =target.GetAttribute<ComAttribute>().lifeValue*Factor.PriorityFactorEx(fightAttr.forceType,fightAttr.armyType);
		return value_worth;
	}

	#region 距离计算
	/// <summary>
	/// Returns 0 when there is no city unit, so every city-distance term then drops out.
	/// </summary>
	public static int GetDistanceToCity( int gridIndex)
	{
		int distance = 0;
		ArmyUnit cityUnit = HubDataUtil.Get_CityArmyUnit();
		if (cityUnit != null)
		{
			distance = WorldCoordUtil.GetDistance (gridIndex, cityUnit.GetAttribute <ComAttribute>().curPosIdx);
		}
		return distance;
	}

	public static int GetDistanceToUnit(int curGridIndex, int targetIndex)
	{
		int distance = WorldCoordUtil.GetDistance(curGridIndex, targetIndex);
		return distance;
	}

	/// <summary>
	/// Sums the hex distances to each live unit of the chosen side, facilities included; a unit on
	/// the cell itself adds 0, and an empty side gives 0.
	/// </summary>
	public static int GetDistanceToAllMyUnits(int belongGridIndex, bool isAI)
	{
		int distance = 0;
		var dictArmyUnits = HubDataUtil.Get_DictArmyUnits (isAI);
		var iter = dictArmyUnits.GetEnumerator ();
		while (iter.MoveNext()) 
		{
			if (!iter.Current.Value.IsDestroied ()) {
				distance += GetDistanceToUnit (belongGridIndex, iter.Current.Value.GetAttribute<ComAttribute> ().curPosIdx);
			}
		}
		return distance;
	}

	/// <summary>
	/// Same sum as GetDistanceToAllMyUnits; the side it measures depends only on the flag, and the
	/// total is returned as a float.
	/// </summary>
	public static float GetDistanceToAllEnemyUnits(int belongGridIndex,bool isAI)
	{
		int distance = 0;
		var dictArmyUnits = HubDataUtil.Get_DictArmyUnits (isAI);
		var iter = dictArmyUnits.GetEnumerator ();
		while (iter.MoveNext()) 
		{
			if (!iter.Current.Value.IsDestroied ()) {
				distance += GetDistanceToUnit (belongGridIndex, iter.Current.Value.GetAttribute<ComAttribute> ().curPosIdx);
			}
		}
		return distance;
	}
	#endregion 距离计算
		
	#region 查找可攻击目标
	/// <summary>
	/// Looks at each cell in the band from minAttackRan to maxAttackRan. It skips empty cells,
	/// units of the same side and destroyed units, and non-AI units also skip cells hidden by fog.
	/// Returns an empty list when nothing qualifies.
	/// </summary>
	public static List< ArmyUnit> GetCanAttackEnemys1(ArmyUnit unit)
	{
		List<ArmyUnit> targetEmnys = new List<ArmyUnit> ();
		ComAttribute comAttri = unit.GetAttribute<ComAttribute> ();
		FightAttribute fightAttri = unit.GetAttribute<FightAttribute> ();
		List<int> tIdxs = WorldAttackUtil.GetRegionAttackByIndex (comAttri.curPosIdx, fightAttri.minAttackRan, fightAttri.maxAttackRan);
		for (int i = 0; i < tIdxs.Count; ++i) 
		{
			int tIdx = tIdxs [i];
			PlaneHexMap.HexNode hexNode = WorldUtil.GetHexNode (tIdx);
			ArmyUnit tUnit = HubDataUtil.Get_ArmyUnit (PlaneHexMap.WorldArmyUtil.GetArmyID (hexNode));
			if (tUnit == null || tUnit.GetAttribute<ComAttribute> ().isAI == comAttri.isAI || tUnit.IsDestroied())
				continue;

			if (fightAttri.isErectUnit) 
			{
				if (IsFilterErectTargetforAttack (unit, hexNode.Index()))
					continue;
			}

			if (!comAttri.isAI) 
			{
				if (!WorldFogUtil.IsVisible (tIdx)) 
				{
					continue;
				}
			}
			targetEmnys.Add (tUnit);
		}
		return targetEmnys;
	}
	#endregion

	/// <summary>
	/// Each value from GetCanAttackEnemys goes straight to Get_ArmyUnit as an army id, and the
	/// range and fog checks use the target's own position. Returns null when the search gives null,
	/// otherwise a list that may be empty.
	/// </summary>
	public static List< ArmyUnit> GetCanAttackEnemys2(ArmyUnit unit,GraphSearch search)
	{
		List<ArmyUnit> targetEmnys = null;
		ComAttribute comAttri = unit.GetAttribute<ComAttribute> ();
		FightAttribute fightAttri = unit.GetAttribute<FightAttribute> ();

		List<int> tIdxs = WorldAttackUtil.GetCanAttackEnemys (comAttri.curPosIdx,search);

		if (tIdxs != null) 
		{
			targetEmnys = new List<ArmyUnit> ();
			for (int i = 0; i < tIdxs.Count; ++i) 
			{
				int tIdx = tIdxs [i];
				ArmyUnit tUnit = HubDataUtil.Get_ArmyUnit (tIdx);
				if (tUnit == null || tUnit.GetAttribute<ComAttribute> ().isAI == comAttri.isAI || tUnit.IsDestroied())
					continue;

				int checkIndex = tUnit.GetAttribute<ComAttribute> ().curPosIdx;

				if (fightAttri.isErectUnit) 
				{
					if (IsFilterErectTargetforAttack (unit, checkIndex))
						continue;
				}

				if (!comAttri.isAI) 
				{
					if (!WorldFogUtil.IsVisible (checkIndex)) 
					{
						continue;
					}
				}
				targetEmnys.Add (tUnit);
			}
		}
		return targetEmnys;
	}

	/// <summary>
	/// 过滤箭塔不可攻击目标
	/// </summary>
	/// <returns><c>true</c>, if filter erect target for attack was ised, <c>false</c> otherwise.</returns>
	/// <param name="unit">Unit.</param>
	/// <param name="idx">攻击目标的坐标Index， 也可以理解为目标的索引</param>
	static bool IsFilterErectTargetforAttack(ArmyUnit unit,int idx)
	{
		ComAttribute comAttri = unit.GetAttribute<ComAttribute> ();
		FightAttribute fightAttri = unit.GetAttribute<FightAttribute> ();

		// A true result removes the target. Only Nuche and Toushiche are checked; any other erect
		// unit keeps every target.
		if (fightAttri.armyType == CArmyType.Nuche) 
		{
			//判断弩车攻击范围  弩车不可攻击 [minAttackRan-1,maxAttackRan]以外的敌方单位
			if (!BallistaCalUtil.IsContainInBallistaShootingRange (comAttri.curPosIdx, idx,fightAttri.minAttackRan,fightAttri.maxAttackRan)) 
			{
				return true;
			}
		}
		else if(fightAttri.armyType == CArmyType.Toushiche)
		{
			if (!Catapult.IsInAttackRange (comAttri.curPosIdx, idx, fightAttri.minAttackRan, fightAttri.maxAttackRan)) 
			{
				return true;
			}
		}
		return false;
	}

}
