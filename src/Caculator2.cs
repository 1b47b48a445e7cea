/*
 * Computes the hurt an attacker deals and the self hurt it takes back, with randomised attack
 * rolls for the attacker, the defender and any siege helpers. The main entry multiplies the attack
 * by unit buffs, restraint between unit kinds, siege help, type, scout, terrain and rage factors.
 * Self hurt comes from the defender's own roll, is reduced by life steal, and the pair is then
 * adjusted for mutual kills and guide levels. The ballista overload passes its extra factor
 * through the static _ballistaAttackFactor. It sets the factor, calls the main entry and then
 * clears it, so the factor only applies during that one call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 战斗中的强化效果转换为相应的参数
/// 地图上的强化效果参数可以查看WorldUtil.GetTerrainResources
/// </summary>
public class Caculator2
{
    /// <summary>
    /// Holds the extra ballista multiplier only while the seven-argument overload is running.
    /// Callers of the six-argument overload directly see 0, which gives a multiplier of 1.
    /// </summary>
    static float _ballistaAttackFactor = 0.0f;

    /// <summary>
    /// 抛石车的攻击系数
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <param name="fRandom"></param>
    /// <param name="NuqiFactor"></param>
    /// <param name="ballistaAttackFactor"></param>
    /// <param name="attackHurtValue"></param>
    /// <param name="selfHurtValue"></param>
    public static void CaculateHurtValue(ArmyUnit attacker, ArmyUnit defencer, float fRandom, float NuqiFactor,
                                                                                                    float ballistaAttackFactor, ref float attackHurtValue, ref float selfHurtValue)
    {
        _ballistaAttackFactor = ballistaAttackFactor;
        CaculateHurtValue(attacker, defencer, fRandom, NuqiFactor, ref attackHurtValue, ref selfHurtValue);
        _ballistaAttackFactor = 0.0f;
    }

    /// <summary>
    /// 攻击、自伤只受战斗属性；战法对于建筑、攻城影响；地形、怒气对于攻击、自伤
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <param name="fRandom"></param>
    /// <param name="NuqiFactor"></param>
    /// <param name="attackHurtValue"></param>
    /// <param name="selfHurtValue"></param>
    public static void CaculateHurtValue(ArmyUnit attacker, ArmyUnit defencer, float fRandom, float NuqiFactor,
                                                                                            ref float attackHurtValue, ref float selfHurtValue)
    {
        //输出伤害
        float atkHurt = CaculateAttackVal(attacker, defencer, NuqiFactor);
        atkHurt *= (1f + _ballistaAttackFactor);
        //反伤伤害
        float selfHurt = 0;
        // Reflected hurt applies only when the attacker has no damageAvoid and the defender has
        // attackActive.
        if (!attacker.GetAttribute<FightAttribute>().damageAvoid && defencer.GetAttribute<FightAttribute>().attackActive)
        {
            selfHurt = CaculateSelfHurtVal(attacker, defencer);
        }
        //吸血加血
        selfHurt -= attacker.GetAttribute<FightAttribute>().suckFactor * atkHurt;

        int attcakerLife = attacker.GetAttribute<ComAttribute>().lifeValue;
        int defencerLife = defencer.GetAttribute<ComAttribute>().lifeValue;

        attackHurtValue = atkHurt;
        //暂时采取简单处理
        //若反伤和伤害都能打死对方，那么攻击方只剩1
        if (attcakerLife <= selfHurt && defencerLife <= atkHurt)
        {
            selfHurtValue = attcakerLife - 1;
        }
        else
        {
            selfHurtValue = selfHurt;
        }
        // On this guide level, AI attackers deal only 1 and take nothing, and player attackers
        // take exactly 1 while their hurt is unchanged.
        if (NewbiewLevelUtil.IsNewbiewLevel2004_Ex())
        {
            if (attacker.GetAttribute<ComAttribute>().isAI)
            {
                attackHurtValue = 1f;
                selfHurtValue = 0;
            }
            else
            {
                selfHurtValue = 1f;
            }
        }
    }

    /// <summary>
    /// 计算攻击者兵力损失
    /// </summary>
    /// <param name="attacker">攻击方</param>
    /// <param name="defencer">防御方</param>
    /// <returns>攻击方损失的兵力</returns>
    private static float CaculateAttackVal(ArmyUnit attacker, ArmyUnit defencer, float NuqiFactor)
    {
        FightAttribute attackFA = attacker.GetAttribute<FightAttribute>();
        // This is the defender's ComAttribute, so the terrain factor below uses the defender's
        // position.
        ComAttribute attackCA = defencer.GetAttribute<ComAttribute>();
        //基础战力计算(浮动战力 = 随机在下限和上限之间的值)
        float fAtk = UnityEngine.Random.Range(attackFA.minAttackVal, attackFA.maxAttackVal);
        //攻城技能
        fAtk *= (1f + attackFA.attackFactorBuffVal);
        //兵种克制
        fAtk *= GetAttackRestrainFactor(attacker, defencer);
        //配合（攻城）
        fAtk += CaculateSiegeAttackValue(attacker, defencer);
        //攻击类型系数计算
        fAtk *= GetAttackFactor(attackFA.armyType);
        //侦查（有且仅有一个敌军单位存在的时候）
        fAtk *= GetScoutAttackFactor(attacker, defencer);
        //地形修正
        fAtk *= GetTerrainFactor(attackCA.curPosIdx);
        //怒气
        //fNu可能存在幅度很大的值，需要警惕
        fAtk *= NuqiFactor;

        return fAtk;
    }

    /// <summary>
    /// 计算受攻击方反弹伤害
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <returns></returns>
    private static float CaculateSelfHurtVal(ArmyUnit attacker, ArmyUnit defencer)
    {
        float fSelf = 0.0f;
        // Remote attackers take no reflected hurt at all.
        if (attacker.GetAttribute<FightAttribute>().GetAttackType() != AttackType.AttackType_Remote)
        {
            FightAttribute attackFA = attacker.GetAttribute<FightAttribute>();
            FightAttribute defencerFA = defencer.GetAttribute<FightAttribute>();
            //基础战力计算(浮动战力 = 随机在下限和上限之间的值)
            fSelf = UnityEngine.Random.Range(defencerFA.minAttackVal, defencerFA.maxAttackVal);
            if (defencerFA.armyType == CArmyType.Qibing)
            {
                // Qibing defenders have their reflected roll divided by a special factor.
                fSelf /= CaculatorConf.def_qibing_special_factor;
            }
            //攻城技能
            fSelf *= (1f + defencerFA.attackFactorBuffVal);
            //反伤系数
            fSelf *= 0.5f;
            //攻击类型系数计算
            fSelf *= CaculatorConf.GetDefAttackFactor(attackFA.armyType);
            //防守类型系数
            fSelf *= CaculatorConf.GetDefDefAttackFactor(defencerFA.armyType);
            //兵种克制(防卫方受到攻击方的兵种克制伤害加成)
            fSelf *= GetDefendRestrainFactor(attacker, defencer);
        }
        return fSelf;
    }

    /// <summary>
    /// 地形修正
    /// </summary>
    /// <param name="idx"></param>
    /// <returns></returns>
    private static float GetTerrainFactor(int idx)
    {
        float result = 1f;
        // The initial 1 is overwritten by the config factor for the hex's terrain type.
        result = CaculatorConf.GetAttackFactorWhenDefonTerrain(WorldUtil.GetHexNode(idx).terrainType());
        return result;
    }

	/// <summary>
	/// 配合系数计算（攻城）
	/// </summary>
	/// <param name="attacker"></param>
	/// <param name="defencer"></param>
	/// <returns></returns>
    private static float CaculateSiegeAttackValue(ArmyUnit attacker, ArmyUnit defencer)
    {
        float siegeAttackVal = 0f;
        //攻城（被攻击目标的四个方向，相邻层，攻城）类型方的部队最大攻击力 * 100（攻城基础系数）
        List<ArmyUnit> units = StrategyHelper.GetSiegeAttackers(attacker, defencer);
        if (units != null)
        {
            for (int i = 0; i < units.Count; i++)
            {
                ArmyUnit unit = units[i];
                FightAttribute fa = unit.GetAttribute<FightAttribute>();
                //浮动战力 * 攻城系数 * 兵种克制
                float fSiege = UnityEngine.Random.Range(fa.minAttackVal, fa.maxAttackVal);
                fSiege *= (1f + fa.attackFactorBuffVal);
                siegeAttackVal += fSiege * GetSiegeFactor(fa.armyType) * GetAttackRestrainFactor(attacker, defencer);
            }
        }
        //战法加成(如果攻击方是AI方，那么就应该是守方战法增益提升，以防止负数的情况)
        siegeAttackVal *= Caculator.GetTacticsSiegeValue(attacker.GetAttribute<ComAttribute>().isAI);
        return siegeAttackVal;
    }

    private static float GetSiegeFactor(CArmyType type)
    {
        float factor = CaculatorConf.GetSiegeAttackFactor(type);
        return factor;
    }

    private static float GetAttackFactor(CArmyType aType)
    {
        float factor = CaculatorConf.GetAttackFactor(aType);
        return factor;
    }

    /// <summary>
    /// 侦查系数计算
    /// </summary>
    /// <param name="attacker"></param>
    /// <param name="defencer"></param>
    /// <returns></returns>
    private static float GetScoutAttackFactor(ArmyUnit attacker, ArmyUnit defencer)
    {
        float factor = 1f;
        //侦察没有的话，就是1
        if (attacker.GetAttribute<FightAttribute>().isScoutUnit && StrategyHelper.IsAroundSingle(defencer))
        {
            factor = CaculatorConf.scout_attack_single_enemy;
        }
        return factor;
    }

    private static float GetAttackRestrainFactor(ArmyUnit attacker, ArmyUnit defencer)
    {
        float result = 1f;
        FightAttribute aAtt = attacker.GetAttribute<FightAttribute>();
        FightAttribute dAtt = defencer.GetAttribute<FightAttribute>();
        // The branches are checked in order and the first match wins, so each pairing gets exactly
        // one factor and unmatched pairings keep 1.
        if (aAtt.isSpearmanUnit && dAtt.isCavalryUnit)
        {
            result = CaculatorConf.spearman_restrain_cavalry;
        }
        else if (aAtt.isCavalryUnit && dAtt.isMeleeUnit)
        {
            result = CaculatorConf.cavalry_restrain_melee;
        }
        else if (aAtt.isMeleeUnit && dAtt.isSpearmanUnit)
        {
            result = CaculatorConf.melee_restrain_spearman;
        }

        else if (aAtt.armyType == CArmyType.Toushiche && dAtt.isFacityUnit)
        {
            result = CaculatorConf.tsc_restrain_facity;
        }
        else if (aAtt.armyType == CArmyType.Nuche && dAtt.isFacityUnit)
        {
            result = CaculatorConf.nc_restrain_facity;
        }
        else if (aAtt.armyType == CArmyType.Nujianta && dAtt.armyType == CArmyType.Qibing)
        {
            result = CaculatorConf.nujian_restrain_qibing;
        }
        return result;
    }

    private static float GetDefendRestrainFactor(ArmyUnit attacker, ArmyUnit defencer)
    {
        float result = 1f;
        FightAttribute aAtt = attacker.GetAttribute<FightAttribute>();
        FightAttribute dAtt = defencer.GetAttribute<FightAttribute>();
        // These mirror the attack restraints from the defender's side, reusing the same config
        // factors for the reversed pairings.
        if (aAtt.isSpearmanUnit && dAtt.isMeleeUnit)
        {
            result = CaculatorConf.melee_restrain_spearman;
        }
        else if (aAtt.isMeleeUnit && dAtt.isCavalryUnit)
        {
            result = CaculatorConf.cavalry_restrain_melee;

        }
        else if (aAtt.isCavalryUnit && dAtt.isSpearmanUnit)
        {
            result = CaculatorConf.spearman_restrain_cavalry;
        }
        return result;
    }

}

/// <summary>
/// 城池哨塔峰之类的Cell请使用此结构体
/// </summary>
public struct TerrainAttrWithBuild
{
    /// <summary>
    /// 影响范围内行动力消耗
    /// </summary>
    public int moveCost;
    /// <summary>
    /// 影响范围内伤害折减
    /// </summary>
    public int battleAmend;

    /// <summary>
    /// Both values are stored unscaled. Caculator reads battleAmend as a float without dividing it
    /// by 100.
    /// </summary>
    public TerrainAttrWithBuild(int moveCost, int battleAmend)
    {
        this.moveCost = moveCost;
        this.battleAmend = battleAmend;
    }
}
