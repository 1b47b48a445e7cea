/*
 * Turns battle state into numbers for the battle flow: action costs, trap damage, rage (nuqi)
 * gains and resets, merge healing, and hurt values for ballista, ram and catapult attacks. Most
 * multipliers come from CaculatorConf, GameConfig terrain tables or tactics records in
 * BattlePrevData. Tactics values are stored as percentages and divided by 100 before use. Hurt
 * values are worked out by CaculatorEx or Caculator2, and the methods here round them, scale them
 * and fix their sign. Rage methods follow one pattern: once an attacker's nuqiVal reaches 1, they
 * return its negated value so the caller can empty the bar instead of adding to it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗中的强化效果转换为相应的参数
/// 地图上的强化效果参数可以查看WorldUtil.GetTerrainResources
/// </summary>
public class Caculator
{
    /// <summary>
    /// 攻击方式计算
    /// </summary>
    /// <param name="attacker">攻击方</param>
    /// <param name="defencer">防御方</param>
    /// <returns></returns>
    public static float CalAttackAction(ArmyUnit attacker, ArmyUnit defencer = null)
    {
        float ret = 0f;
        // Only the attacker's FightAttribute is read. For example, a cavalry unit with
        // curActionVal 3 costs 2, and one with 1 still costs 1.
        FightAttribute attackAtt = attacker.GetAttribute<FightAttribute>();
        // 骑兵技能消耗体力减少1
        if (attackAtt.isCavalryUnit)
        {
            // Cavalry costs one action less than curActionVal, but never less than 1.
            ret = Mathf.Max(1f, attackAtt.curActionVal - 1);
            return ret;
        }
        return attackAtt.curActionVal;
    }

    /// <summary>
    /// 自动寻路消耗
    /// </summary>
    /// <returns></returns>
    public static double MoveActionCost(PathNode pathNode, bool logical)
    {
        double cost = 0.0f;
        return cost;
    }

    /// <summary>
    /// 城防消耗
    /// </summary>
    /// <returns></returns>
    public static float ErectActionCost(bool bToErect)
    {
        // Erecting costs one action and not erecting costs nothing.
        return bToErect ? 1.0f : 0.0f;
    }

    /// <summary>
    /// 搭云梯城防伤害
    /// </summary>
    /// <returns></returns>
    public static float ErectAttackCost()
    {
        return 1.0f;
    }

    //陷阱机制改成按血量万分比计算
    //计算炸药桶的机制
    //计算炸药桶减损后的值
    private static int CaculateSnareValue(int trapID)
    {
        // The tactics getter is always called with isAI false, so the player-side mitigation
        // record applies. Example: effect value 10 and a tactics value of 20 (0.2) give
        // RoundToInt(10 * 0.8) = 8.
        int result = Mathf.RoundToInt(TrapUtil.GetEffectValue(trapID) * (1f - GetTacticsPowderKegMitigateValue(false)));
        return result;
    }
    //让外界使用不用显示倍数
    public static int CaculateSnareValue(ComAttribute ca, FightAttribute fa, int trapID)
    {
        // Disarming cancels the trap entirely, before its type is even read.
        if (fa.IsDistarmEnable()) {
            return 0;
        }
        int fTrapHurt = 0;
        TrapEffectType type = TrapUtil.GetEffectType(trapID);

        // Desc_1 scales the mitigated effect by one percent of max life. Desc_3 uses the raw
        // effect value with no mitigation. Any other type leaves the hurt at 0.
        if (type == TrapEffectType.Desc_1)
        {
            float value = ca.maxLifeValue / 100.0f;
            // Example: maxLifeValue 2000 gives 20 per point, so a mitigated value of 8 hurts 160.
            fTrapHurt = Mathf.RoundToInt(CaculateSnareValue(trapID) * value);
        }
        else if (type == TrapEffectType.Desc_3)
        {
            fTrapHurt = TrapUtil.GetEffectValue(trapID);
        }
        // Damage is returned negated, so the example above yields -160 as a change to life.
        return -fTrapHurt;
    }

    /// <summary>
    /// 铁蒺藜陷阱伤害
    /// 50% 最大兵力和 50% 当前兵力
    /// 此为最大兵力部分
    /// </summary>
    /// <param name="unit"></param>
    /// <param name="trapID"></param>
    /// <returns></returns>
    public static int CaculateChestTreadValue(ArmyUnit unit, int trapID)
    {
        float value = unit.GetAttribute<ComAttribute>().maxLifeValue / 100.0f;
        // Example: maxLifeValue 1000 (10 per point), effect value 5 and a chest tactics value of
        // 20 give RoundToInt(5 * 1.2 * 10) = 60. The result is positive, unlike
        // CaculateSnareValue.
        int result = Mathf.RoundToInt(TrapUtil.GetEffectValue(trapID) * (1 + GetTacticsChestAdditionalValue(false)) * value);
        return result;
    }


    //计算抛石车的机制
    //获取战法中增加攻城的值
    public static float GetTacticsSiegeValue(bool isAI)
    {
        float result = 0f;
        // Each tactics getter below has the same shape. It looks up the record under a fixed key
        // for the given side and returns Tactics_value / 100, so 25 becomes 0.25. A missing record
        // gives 0, which adds nothing when the caller uses 1 + value.
        tactics_data data = BattlePrevData.GetTacticsData(1, isAI);
        if (data != null)
        {
            result = data.Tactics_value / 100f;
        }
        return result;
    }
    /// <summary>
    /// 战法中驻扎增加的防御伤害值
    /// </summary>
    /// <returns></returns>
    public static float GetTacticsStationedValue(bool isAI)
    {
        float result = 0f;
        tactics_data data = BattlePrevData.GetTacticsData(2, isAI);
        if (data != null)
        {
            result = data.Tactics_value / 100f;
        }
        return result;
    }
    //获取战法中减轻炸药桶的值
    public static float GetTacticsPowderKegMitigateValue(bool isAI)
    {
        float result = 0f;
        tactics_data data = BattlePrevData.GetTacticsData(4, isAI);
        if (data != null)
        {
            result = data.Tactics_value / 100f;
        }
        return result;
    }
    //获取战法中加强陷阱的兵力损失
    public static float GetTacticsChestAdditionalValue(bool isAI)
    {
        float result = 0f;
        tactics_data data = BattlePrevData.GetTacticsData(5, isAI);
        if (data != null)
        {
            result = data.Tactics_value / 100f;
        }
        return result;
    }

    //获取战法中提升增援的部兵力
    public static float GetTacticsMergeValue(bool isAI)
    {
        float result = 0f;
        tactics_data data = BattlePrevData.GetTacticsData(3, isAI);
        if (data != null)
        {
            result = data.Tactics_value / 100f;
        }
        return result;
    }
    
	/// <summary>
	/// 地形强化
	/// </summary>
	/// <param name="idx"></param>
	/// <returns></returns>
    public static float GetTerrAmendValue(int idx)
    {
        // Reads the terrain type of the hex at idx and parses its battle_amend column as an
        // integer percentage. int.Parse throws if the config cell is not an integer.
        PlaneHexMap.HexNode hex = WorldUtil.GetHexNode(idx);
        int terrainType = (int)hex.terrainType();
        int amend = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][terrainType.ToString()][Terrain_Template.battle_amend]);
        // Example: an amend of 15 becomes 0.15, which callers add to a 1 + addition multiplier.
        float result = amend / 100f;
        return result;
    }

    /// <summary>
    /// 获取建筑上增加的地形强化
    /// 已经不需要通过建筑id计算，直接取值就好了
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public static float GetTerrAmendValueOnBuildingOnIdx(int id) 
    {
        // Unlike GetTerrAmendValue, this parses the cell as a float and returns it without
        // dividing by 100.
        float amend = Single.Parse(GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][id.ToString()][Terrain_Template.battle_amend]);
        return amend;
    }

    /// <summary>
    /// 获取建筑上增加的地形强化
    /// </summary>
    /// <param name="isAI"></param>
    /// <returns></returns>
    public static float GetTerrAmendValueOnBuildingOnIdx(bool isAI) 
    {
        // AI units get the defender-side building config and others get the attacker-side one. The
        // int battleAmend is returned as is, not divided by 100.
        if (isAI) 
        {
            return CaculatorConf.terrainAttrWithBuildDefencer.battleAmend;
        }
        else 
        {
            return CaculatorConf.terrainAttrWithBuildAttacker.battleAmend;
        }
    }

    /// <summary>
    /// 计算部队合并时回血量
    /// </summary>
    /// <param name="fromUnit"></param>
    /// <param name="toUnit"></param>
    /// <returns></returns>
    public static int GetMergeAddLifeValue(ArmyUnit fromUnit, ArmyUnit toUnit)
    {
        int lifeVal = 0;
        //合并时额外的兵力系数
        float mergeFactorWithTactics = GetTacticsMergeValue(toUnit.GetAttribute<ComAttribute>().isAI);
        // The combined life is boosted by the receiving unit's merge tactics, and the receiver's
        // current life is then subtracted. The result is what the receiver gains. Example: from
        // 300 and to 500 with factor 0.1 give (int)(800 * 1.1) - 500 = 380. The int cast
        // truncates.
        lifeVal = (int)((fromUnit.GetAttribute<ComAttribute>().lifeValue + toUnit.GetAttribute<ComAttribute>().lifeValue) * (1f + mergeFactorWithTactics));
        lifeVal -= toUnit.GetAttribute<ComAttribute>().lifeValue;
        return lifeVal;
    }

    //抛石机
    /// <summary>
    /// 抛石车每次命中攻击者所需的怒气值
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <returns></returns>
    public static float CaculateAttackerPerHitNuqiValByBallisa(ArmyUnit attacker, ArmyUnit defencer, ref float outValue)
    {
        float fNuqiVal = 0f;
        FightAttribute fa_attacker = attacker.GetAttribute<FightAttribute>();
        // A full bar (nuqiVal at least 1) overwrites outValue with the negated rage and returns
        // it, which resets the bar. Otherwise rage is added to outValue, so the caller can
        // accumulate it across several hits.
        if (fa_attacker.nuqiVal >= 1)
        {
            outValue = -fa_attacker.nuqiVal;
            fNuqiVal = outValue;
            return fNuqiVal;
        }
        else if (defencer != null)
        {
            FightAttribute fa_defencer = defencer.GetAttribute<FightAttribute>();
            // City walls earn a fixed amount. Other targets use the attacker type's rate, scaled
            // by the building factor when the target is a facility and by nuqiKillFactor when the
            // hit destroyed it.
            if (defencer.GetAttribute<FightAttribute>().armyType == CArmyType.CityWall)
            {
                fNuqiVal = CaculatorConf.erectAttackCityWallNuqiVal;
            }
            else
            {
                float fHitBuildingFactorWithType = CaculatorConf.BuildingHitNuqiFactor(fa_attacker.armyType);
                float fBuildingHitNuqiFactor = fa_defencer.forceType == ForceType.Facity ? fHitBuildingFactorWithType : 1f;
                float fNuqiKillFactor = defencer.IsDestroied() ? CaculatorConf.nuqiKillFactor : 1.0f;
                fNuqiVal = CaculatorConf.AttackNuqiVal(fa_attacker.armyType, fBuildingHitNuqiFactor) * fNuqiKillFactor;
            }
            outValue += fNuqiVal;
        }
        // When rage is not full and defencer is null, the result is 0 and outValue is left
        // unchanged.
        return fNuqiVal;
    }

    public static float CaculateAttackerPerHitNuqiValByBallisa2(ArmyUnit attacker, ArmyUnit defencer)
    {
        // The local accumulator starts at 0, so this returns only the single-hit value and
        // discards the accumulated total.
        float outValue = 0.0f;

        return CaculateAttackerPerHitNuqiValByBallisa(attacker, defencer, ref outValue);
    }
    /// <summary>
    /// 抛石车每次获得怒气值计算
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="lstDefs"></param>
    /// <returns></returns>
    public static float CaculateAtkNuqiValByBallisa(ArmyUnit attacker, List<int> lstDefs)
    {
        float fNuqiVal = 0f;

        FightAttribute fa_attacker = attacker.GetAttribute<FightAttribute>();
        // A full bar returns the reset value before any defender is examined.
        if (fa_attacker.nuqiVal >= 1)
        {
            fNuqiVal = -fa_attacker.nuqiVal;
            return fNuqiVal;
        }

        float fHitBuildingFactorWithType = CaculatorConf.BuildingHitNuqiFactor(fa_attacker.armyType);

        // Each listed id is resolved through HubDataUtil. Missing or destroyed units add nothing,
        // so an empty list or a list of dead units yields 0.
        for (int i = 0; i < lstDefs.Count; i++)
        {
            int id = lstDefs[i];
            ArmyUnit defencer = HubDataUtil.Get_ArmyUnit(id);
            if (defencer == null || defencer.IsDestroied())
            {
                continue;
            }
            FightAttribute fa_defencer = defencer.GetAttribute<FightAttribute>();
            float fBuildingHitNuqiFactor = fa_defencer.forceType == ForceType.Facity ? fHitBuildingFactorWithType : 1f;
            fNuqiVal += CaculatorConf.AttackNuqiVal(fa_attacker.armyType, fBuildingHitNuqiFactor);
        }
        return fNuqiVal;
    }

    public static float CaculateAtkNuqiValByBallisa2(ArmyUnit attacker)
    {
        return CaculatorConf.dictErectDestroyBuildingNuQi[3];
    }


    /// <summary>
    /// 抛石车每次获得怒气值计算
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <returns></returns>
    public static float CaculateDefNuqiValByBallisa(ArmyUnit attacker, ArmyUnit defencer, int level)
    {
        // Null or destroyed defenders gain no rage. Otherwise the gain depends only on the
        // defender's army type.
        if (defencer == null || defencer.IsDestroied())
        {
            return 0.0f;
        }
        return CaculatorConf.DefendNuqiVal(defencer.GetAttribute<FightAttribute>().armyType);
    }

    public static float CaculateDefNuqiValByBallisa2(ArmyUnit attacker, ArmyUnit defencer, int level)
    {
        return CaculateDefNuqiValByBallisa(attacker, defencer, level);
    }


    /// <summary>
    /// 计算伤害的公式
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <param name="randomValue"></param>
    /// <param name="fHurtValue"></param>
    /// <param name="fSelfHurtValue"></param>
    public static void CaculateDamageAttackedByBallisa(ArmyUnit attacker, ArmyUnit defencer, float randomValue,
                                int level, ref int fHurtValue, ref int fSelfHurtValue)
    {
        float fHurtV = 0f;
        float fSelfHurtV = 0f;
        CaculatorEx.CaculateHurtValue(attacker, defencer, randomValue,
            ref fHurtV, ref fSelfHurtV);
        fSelfHurtValue = Mathf.RoundToInt(fSelfHurtV);
        // Self hurt is rounded as is, while the hurt on the defender is first scaled by the
        // ballista level factor.
        fHurtValue = Mathf.RoundToInt(fHurtV * CaculatorConf.BallistaLevelFactor(level));
    }

    public static void CaculateDamageAttackedByBallisa(ArmyUnit attacker, ArmyUnit defencer, float randomValue,
                                int level, float originalNuqi, float ballistaAttackFactor, ref int fHurtValue, ref int fSelfHurtValue)
    {
        float fHurtV = 0f;
        float fSelfHurtV = 0f;
        CaculatorEx.CaculateHurtValue(attacker, defencer, randomValue,
            originalNuqi, ballistaAttackFactor, ref fHurtV, ref fSelfHurtV);
        // This overload truncates with int casts instead of rounding, so 12.7 becomes 12 here but
        // 13 in the overload above.
        fSelfHurtValue = (int)fSelfHurtV;
        fHurtValue = (int)(fHurtV * CaculatorConf.BallistaLevelFactor(level));
    }

    public static void CaculateHurtValAttackedByBallisa2(ArmyUnit attacker, ArmyUnit defencer, float randomValue,
                                int level, ref int fHurtValue, ref int fSelfHurtValue)
    {
        CaculateDamageAttackedByBallisa(attacker, defencer, randomValue, level, ref fHurtValue, ref fSelfHurtValue);
    }

    public static void CaculateHurtValAttackedByBallisa2(ArmyUnit attacker, ArmyUnit defencer, float randomValue,
                                int level, float originalNuqi, float ballistaAttackFactor, ref int fHurtValue, ref int fSelfHurtValue)
    {
        float fHurtV = 0f;
        float fSelfHurtV = 0f;
        CaculatorEx.CaculateHurtValue(attacker, defencer, randomValue,
            originalNuqi, ballistaAttackFactor, ref fHurtV, ref fSelfHurtV);
        fSelfHurtValue = Mathf.RoundToInt(fSelfHurtV);
        // Same as the truncating overload, except it uses Ballista2LevelFactor and rounds to the
        // nearest integer.
        fHurtValue = Mathf.RoundToInt(fHurtV * CaculatorConf.Ballista2LevelFactor(level));
    }

    //冲车
    /// <summary>
    /// 冲车每次获得怒气值计算
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <returns></returns>
    public static float CaculateAttackerNuqiValOnEachHitTarget(ArmyUnit attacker,ArmyUnit defencer, bool bNewStart)
    {
        float fNuqiVal = 0f;
        FightAttribute fa_attacker = attacker.GetAttribute<FightAttribute>();

        // A reset happens only on a new start with a full bar. A full bar without bNewStart falls
        // through and returns 0, because the next branch requires rage below 1.
        if(bNewStart && fa_attacker.nuqiVal >=1)
        {
            fNuqiVal = -fa_attacker.nuqiVal;
        }
        else if(defencer != null && !defencer.IsDestroied() && fa_attacker.nuqiVal < 1 &&
            attacker.GetAttribute<ComAttribute>().isAI != defencer.GetAttribute<ComAttribute>().isAI)
        {
            if (defencer.GetAttribute<ComAttribute>().isStaticBuilding)
            {
                // Static buildings earn a fixed amount from the dictionary entry under key 7. They
                // are checked before city walls, so a static building never takes the wall value.
                fNuqiVal = CaculatorConf.dictErectDestroyBuildingNuQi[7];
            }
            else if (defencer.GetAttribute<FightAttribute>().armyType == CArmyType.CityWall)
            {
                fNuqiVal = CaculatorConf.erectAttackCityWallNuqiVal;
            }
            else
            {
                FightAttribute fa_defencer = defencer.GetAttribute<FightAttribute>();
                float fHitBuildingFactorWithType = CaculatorConf.BuildingHitNuqiFactor(fa_attacker.armyType);
                float fBuildingHitNuqiFactor = fa_defencer.forceType == ForceType.Facity ? fHitBuildingFactorWithType : 1f;
                float fNuqiKillFactor = defencer.IsDestroied() ? CaculatorConf.nuqiKillFactor : 1.0f;
                fNuqiVal = CaculatorConf.AttackNuqiVal(fa_attacker.armyType, fBuildingHitNuqiFactor) * fNuqiKillFactor;
            }
        }
        return fNuqiVal;
    }

    //投石车
    /// <summary>
    /// 投石车伤害到目标获取的怒气值计算
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <returns></returns>
    public static float CaculateDefencerNuqiValOnHittedByCatapult(ArmyUnit attacker, ArmyUnit defencer)
    {
        float fDefencerNuqiVal = 0f;
        if (defencer == null || defencer.IsDestroied())
        {
            return fDefencerNuqiVal;
        }
        // Null, destroyed or static-building targets gain no rage from a catapult hit.
        if (!defencer.GetAttribute<ComAttribute>().isStaticBuilding)
        {
            fDefencerNuqiVal = CaculatorConf.DefendNuqiVal(defencer.GetAttribute<FightAttribute>().armyType);
        }
        return fDefencerNuqiVal;
    }

    //投石车机制
    /// <summary>
    /// 计算建筑城防伤害
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="buildUnit"></param>
    /// <param name="randomValue"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int CaculateDamageAttackedByBallisa(ArmyUnit attacker, ArmyUnit buildUnit, float randomValue,
                                    int level)
    {
        // The result equals the building's remaining lifeValue, negated, so adding it to that life
        // brings it to zero. Only buildUnit affects the value.
        int fHurtValue = -Mathf.RoundToInt((float)buildUnit.GetAttribute<ComAttribute>().lifeValue);
        return fHurtValue;
    }

    /// <summary>
    /// 计算建筑城防伤害
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="buildUnit"></param>
    /// <param name="randomValue"></param>
    /// <param name="level"></param>
    /// <returns></returns>
    public static int CaculateDamageAttackedByBallisa2(ArmyUnit attacker, ArmyUnit buildUnit, float randomValue,
                                    int level)
    {
        int fHurtValue = -Mathf.RoundToInt((float)buildUnit.GetAttribute<ComAttribute>().lifeValue);
        return fHurtValue;
    }

    //投石车
    /// <summary>
    /// 计算投石车伤害到目标的伤害值
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <param name="randomValue"></param>
    /// <returns></returns>
    public static int CaculateHurtValOnEachTargettedByCatapult(ArmyUnit attacker, ArmyUnit defencer, float randomValue,
                                    bool bZooz, float originalNuqiVal, bool bActiveCatapultBuff)
    {
        if (defencer.GetAttribute<ComAttribute>().isStaticBuilding)
        {
            // Static buildings take hurt equal to their remaining life, returned as a positive
            // number rather than negated as in the methods above.
            return Mathf.RoundToInt((float)defencer.GetAttribute<ComAttribute>().lifeValue);
        }
        float fAtkVal = 0f;
        float fAmendVal = 0f;

        // An active catapult buff takes priority and uses the attacker's own factor. Otherwise
        // bZooz picks between the two configured factors.
        float attcalFactor = bActiveCatapultBuff ? attacker.GetAttribute<FightAttribute>().catapultAttackFactor :
                             bZooz ? CaculatorConf.catapultZoozFactor : CaculatorConf.cacapultRoundFactor;

        if (defencer.GetAttribute<FightAttribute>().armyType == CArmyType.Zhucheng)
        {
            // Zhucheng defenders triple the factor after it is chosen, so it also applies to the
            // buffed factor.
            attcalFactor *= 3;
        }
        CaculatorEx.CaculateHurtValue(attacker, defencer, randomValue, originalNuqiVal, ref fAtkVal, ref fAmendVal);
        // Example: fAtkVal 40 and a factor of 1.5 against a Zhucheng give RoundToInt(40 * 4.5) =
        // 180.
        return Mathf.RoundToInt(fAtkVal * attcalFactor);
    }

    /// <summary>
    /// 计算投石车攻击信息
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="buildUnit"></param>
    /// <returns></returns>
    public static int CaculateDamageAttackedByCatapult(ArmyUnit attacker, ArmyUnit buildUnit)
    {
        int fHurtValue = -Mathf.RoundToInt((float)buildUnit.GetAttribute<ComAttribute>().lifeValue);
        return fHurtValue;
    }

    /// <summary>
    /// 计算怒气值
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    public static void CaculateNuqiVal(ArmyUnit attacker, ArmyUnit defencer, ref float atkNuqi, ref float defNuqi)
    {
        FightAttribute fa_attacker = attacker.GetAttribute<FightAttribute>();
        FightAttribute fa_defencer = defencer.GetAttribute<FightAttribute>();

        // 判断怒气值是否已满 
        if (fa_attacker.nuqiVal >= 1)
        {
            // A full bar returns the negated rage to reset it, skipping the gain and kill-factor
            // steps.
            atkNuqi = -fa_attacker.nuqiVal;
        }
        else
        {
            if (defencer.GetAttribute<FightAttribute>().armyType == CArmyType.CityWall)
            {
                atkNuqi = CaculatorConf.comAttackCityWallNuqiVal;
            }
            else
            {
                atkNuqi = CaculatorConf.AttackNuqiVal(fa_attacker.armyType, 1f);
                //远程攻击拖动自己获取怒气值

                if (fa_attacker.attackType != (int)AttackType.AttackType_Melee)
                {
                    // Ranged and other non-melee attackers earn extra rage on top of the base
                    // amount.
                    atkNuqi += CaculatorConf.BeatBackNuqiVal(fa_attacker.armyType);
                }
            }
			//杀死目标获取额外怒气值
			float fNuqiKillFactor = defencer.IsDestroied() ? CaculatorConf.nuqiKillFactor : 1.0f;
			// The kill factor applies to both the city-wall value and the type-based value.
			atkNuqi = atkNuqi * fNuqiKillFactor;
        }

        //防御方怒气值计算
        defNuqi = CaculatorConf.DefendNuqiVal(fa_defencer.armyType);
    }


    /// <summary>
    /// 计算协攻怒气
    /// </summary>
    /// <param name="assister">协攻攻击方</param>
    /// <returns></returns>
    public static float CaculatePincer(ArmyUnit assister)
    {
        FightAttribute fa_assister = assister.GetAttribute<FightAttribute>();
        float pincerVal = CaculatorConf.PincerNuqiVal(fa_assister.armyType);
        return pincerVal;
    }

    public static void CaculateHurtValue(ArmyUnit attacker, ArmyUnit defencer, float fRandom, ref float attackHurtValue, ref float selfHurtValue, float NuqiFactor)
    {
        // Only parameter order changes: NuqiFactor is moved ahead of the ref outputs for
        // Caculator2.
        Caculator2.CaculateHurtValue(attacker, defencer, fRandom, NuqiFactor, ref attackHurtValue, ref selfHurtValue);
    }

    public static void CaculateHurtValue(ArmyUnit attacker, ArmyUnit defencer, float fRandom, float NuqiFactor,
                                float ballista2Factor, ref float attackHurtValue, ref float selfHurtValue)
    {
        Caculator2.CaculateHurtValue(attacker, defencer, fRandom, NuqiFactor, ballista2Factor, ref attackHurtValue, ref selfHurtValue);
    }

    /// <summary>
    /// 是否是新手引导关卡
    /// </summary>
    private static bool curLevelIsNewbeGuide(long level, int battleMode)
    {
        // A level counts as a guide level only in battle mode 0 and only when its id is a key in
        // the Newbe_Level table.
        if (battleMode == 0 && GameConfig.GeneralConfig[ConfigTableName.Newbe_Level].ContainsKey(level.ToString()))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    private static float AttackHurtValue(ArmyUnit attacker, ArmyUnit defencer, float fRandom, float NuqiFactor)
    {
        float addition = 0f;
        float forceAttacker = GetAttackFinalFoceValue(attacker, defencer);
        float forceDefencer = GetDefenceFinalForceValue(attacker, defencer);
        // The force ratio is shifted by 3 and raised to the fourth power. A ratio of 1 gives 4^4 =
        // 256, so proportion / 512 + 0.5 = 1 and the forces stay neutral.
        float proportion = forceAttacker / forceDefencer + 3;
        proportion = Mathf.Pow(proportion, 4);

        float lifeFactorAtt = attacker.GetAttribute<ComAttribute>().lifeValue;
        if (lifeFactorAtt > 100)
        {
            lifeFactorAtt = 100;
        }
        // Life above 100 is capped, so the life term ranges from 0.66 up to about 0.99. Example:
        // fRandom 0.5, neutral forces and life 100 give 25 * 1 * 99.33 / 100 ≈ 24.8.
        float fAtkVal = (20f + 10f * fRandom) * (proportion / 512 + 0.5f) * (lifeFactorAtt / 3 + 66) / 100;
        if (defencer.GetAttribute<FightAttribute>().forceType == ForceType.Facity)
        {
            // Against facilities, the attacker's Construction_damage percentage is added when
            // mAttacker_addition exists, and 0 is added otherwise.
            float fRoadConstructionFactor = null != BattlePrevData.mAttacker_addition ? BattlePrevData.mAttacker_addition.Construction_damage / 100f : 0f;
            addition += fRoadConstructionFactor;
        }
        fAtkVal *= (1f + addition);
        //怒气值的影响
        fAtkVal *= NuqiFactor;
        return fAtkVal;
    }

    private static float SelfHurtValue(ArmyUnit attacker, ArmyUnit defencer, float fRandom)
    {
        float forceAttacker = GetAttackFinalFoceValue(attacker, defencer);
        float forceDefencer = GetDefenceFinalForceValue(attacker, defencer);
        float proportion = forceAttacker / forceDefencer + 3;
        proportion = Mathf.Pow(proportion, 4);

        float lifeFactorDef = defencer.GetAttribute<ComAttribute>().lifeValue;
        if (lifeFactorDef > 100)
        {
            lifeFactorDef = 100;
        }
        // This mirrors AttackHurtValue but divides by the force term, so a stronger attacker takes
        // less self hurt. The life cap uses the defender's life instead.
        float fSelfVal = (20f + 10f * fRandom) / (proportion / 512 + 0.5f) * (lifeFactorDef / 3 + 66) / 100;
        return fSelfVal;
    }

    private static float GetAttackFinalFoceValue(ArmyUnit attacker, ArmyUnit defencer)
    {
        float siegeAttackVal = GetAttackerBaseFightValue(attacker);
        float addition = 0f;
        int siegeCount = StrategyHelper.GetSiegeAttackMemberCount(attacker, defencer);
        // Siege bonuses apply only when at least one siege member is counted. The first member
        // brings the tactics value and each extra member adds siegeAttackFactor. Example: 3
        // members add tactics + 2 * siegeAttackFactor.
        if (siegeCount > 0)
        {
            addition += GetTacticsSiegeValue(attacker.GetAttribute<ComAttribute>().isAI);
            addition += (siegeCount - 1) * CaculatorConf.siegeAttackFactor;
        }
        FightAttribute fa_attacker = attacker.GetAttribute<FightAttribute>();
        FightAttribute fa_defencer = defencer.GetAttribute<FightAttribute>();
        if (fa_attacker.isSpearmanUnit && fa_defencer.isCavalryUnit)
        {
            addition += CaculatorConf.spearmanVsCavalryFactor;
        }
        if (fa_attacker.isErectUnit && fa_defencer.isFacityUnit)
        {
            addition += CaculatorConf.erectVsFacityFactor;
        }
        if (fa_attacker.isScoutUnit && fa_defencer.armyType == CArmyType.Zhucheng)
        {
            addition += CaculatorConf.scoutVsCastle;
        }

        // All bonuses are added together before multiplying, so they stack additively and not
        // multiplicatively.
        return siegeAttackVal * (1f + addition);
    }

    private static float GetDefenceFinalForceValue(ArmyUnit attacker, ArmyUnit defencer)
    {
        float forceDefence = GetDefencerBaseFightValue(defencer);
        float addition = 0f;
        if (defencer.isStationed)
        {
            // The stationed bonus is looked up with the attacker's isAI flag, not the defender's.
            addition += GetTacticsStationedValue(attacker.GetAttribute<ComAttribute>().isAI);
        }

        //地形可以减免守方伤害的值
        ComAttribute comAtt = defencer.GetAttribute<ComAttribute>();
        //首先看是否有建筑
        ArmyUnit unit = HubDataUtil.Get_BuildingUnit(comAtt.curPosIdx);
        // A building on the defender's hex adds the side-specific building amend. Terrain amend is
        // added whether or not a building is present.
        if (unit != null)
        {
            addition += GetTerrAmendValueOnBuildingOnIdx(defencer.GetAttribute<ComAttribute>().isAI);
        }
        addition += GetTerrAmendValue(comAtt.curPosIdx);

        return forceDefence * (1f + addition);
    }

    private static float GetAttackerBaseFightValue(ArmyUnit attacker)
    {
        return 0f;
    }
    private static float GetDefencerBaseFightValue(ArmyUnit defencer)
    {
        return 0f;
    }
}
