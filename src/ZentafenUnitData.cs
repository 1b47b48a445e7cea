/*
 * Answers per-object questions about army units and buildings from config tables. ZentafenUnitData
 * splits an object id into an editor object type and a template id, then asks ArmyUtil or
 * Construction.BuildingConfig. For combat values it maps the object to a fight id and reads that
 * row of the Fight table through FightTempUtil; body sizes come from Battle_Deploy, keyed by the
 * numeric CArmyType. ZentafenUnitTemUtil exposes part of this as static calls over one shared
 * instance. A fight id of 0 means no combat record, and several getters then return 0 without
 * reading the Fight table.
 */
using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using HoneyComb;
using PlaneHexMap;
using BehaviorDesigner.Runtime.Tasks;
using LitJson;

public class ZentafenUnitData : IZentafenUnitData
{
    /// <summary>
    /// Objects that are neither ARMY nor BUILDING give CArmyType.None.
    /// </summary>
    public CArmyType GetArmyType(int objID)
    {
        CArmyType army_type = CArmyType.None;
        editor_object_type obj_type = ObjectUtil.ObejctId2Type(objID);
        int template_id = ObjectUtil.ObjectId2TemplateId(objID);
        if (obj_type == editor_object_type.ARMY)
        {
            army_type = ArmyUtil.GetArmyType(template_id);
        }
        else if (obj_type == editor_object_type.BUILDING)
        {
            // Building types are shifted into CArmyType by adding 1000, so building type 3 becomes
            // (CArmyType)1003, and the Battle_Deploy lookups below use that number as their row
            // key.
            army_type = (CArmyType)(1000 + (int)Construction.BuildingConfig.BuildingId2Type(template_id));
        }
        return army_type;
    }

    public int GetArmyUnitLevel(int objID)
    {
        // Objects of any other type report level 0.
        int level = 0;
        editor_object_type obj_type = ObjectUtil.ObejctId2Type(objID);
        int template_id = ObjectUtil.ObjectId2TemplateId(objID);
        if (obj_type == editor_object_type.ARMY)
        {
            level = ArmyUtil.GetArmyLevel(template_id);
        }
        else if (obj_type == editor_object_type.BUILDING)
        {
            level = Construction.BuildingConfig.BuildingId2Level(template_id);
        }
        return level;
    }

    public string GetArmyUnitName(int objID)
    {
        // Buildings are named by their building type rather than their template id, and other
        // object types give an empty string.
        string name = string.Empty;
        editor_object_type obj_type = ObjectUtil.ObejctId2Type(objID);
        int template_id = ObjectUtil.ObjectId2TemplateId(objID);
        if (obj_type == editor_object_type.ARMY)
        {
            name = ArmyUtil.GetName(template_id);
        }
        else if (obj_type == editor_object_type.BUILDING)
        {
            name = Construction.BuildingConfig.GetBuildingName(Construction.BuildingConfig.BuildingId2Type(template_id));
        }
        return name;
    }

    public int GetFightID(int objID)
    {
        // 0 is the no-combat value: other object types keep it, and the guarded getters below test
        // for it.
        int fightid = 0;
        editor_object_type obj_type = ObjectUtil.ObejctId2Type(objID);
        int template_id = ObjectUtil.ObjectId2TemplateId(objID);
        if (obj_type == editor_object_type.ARMY)
        {
            // For armies the fight id comes from ArmyUtil, and for buildings from BuildingConfig,
            // both looked up by template id.
            fightid = ArmyUtil.GetFightID(template_id);
        }
        else if (obj_type == editor_object_type.BUILDING)
        {
            fightid = Construction.BuildingConfig.GetFightID(template_id);
        }
        return fightid;
    }

    public int GetMeleeAttackVal(int objID)
    {
        int val = 0;
        return val;
    }

    public int GetRemoteAttackVal(int objID)
    {
        int val = 0;
        return val;
    }

    public int GetArmyUnitHP(int objID)
    {
        // Not guarded against fight id 0, so an object without combat data looks up Fight row "0".
        int fightid = GetFightID(objID);
        return FightTempUtil.GetHP(fightid);
    }

    public int GetAttackMinVal(int objID)
    {
        int val = 0;
        // Lower end of the damage range from the Fight row. Like GetAttackMaxVal, it has no check
        // for fight id 0.
        int fightid = GetFightID(objID);
        val = FightTempUtil.GetAttackMinVal(fightid);
        return val;
    }

    public int GetAttackMaxVal(int objID)
    {
        int val = 0;
        int fightid = GetFightID(objID);
        val = FightTempUtil.GetAttackMaxVal(fightid);
        return val;
    }

    public ForceType GetForceType(int objID)
    {
        int val = 0;
        int fightid = GetFightID(objID);
        if (fightid != 0)
        {
            // The stored integer is cast to ForceType as it is, so without a fight id the result
            // is (ForceType)0.
            val = FightTempUtil.GetForceType(fightid);
        }

        return (ForceType)val;
    }

    public int GetAttackType(int objID)
    {
        int val = 0;
        int fightid = GetFightID(objID);
        if (fightid != 0)
        {
            val = FightTempUtil.GetAttackType(fightid);
        }
        return val;
    }

    /// <summary>
    /// 攻击范围
    /// </summary>
    /// <param name="objID"></param>
    /// <returns></returns>
    public int GetAttackRangeVal(int objID)
    {
        int val = 0;
        int fightid = GetFightID(objID);
        if (fightid != 0)
        {
            // The Fight table's max_range column is what gets reported as the attack range.
            val = FightTempUtil.GetMaxAttackRange(fightid);
        }
        return val;
    }

    public int GetMinAttackRangeVal(int objID)
    {
        int val = 0;
        int fightid = GetFightID(objID);
        if (fightid != 0)
        {
            val = FightTempUtil.GetMinAttackRange(fightid);
        }
        return val;
    }

    public float GetActionVal(int objID)
    {
        // The table holds an integer action value, which is widened to float on return.
        int val = 0;
        int fightid = GetFightID(objID);
        if (fightid != 0)
        {
            val = FightTempUtil.GetActionVal(fightid);
        }
        return val;
    }

    public int GetVision(int objID)
    {
        int val = 0;
        int fightid = GetFightID(objID);
        if (fightid != 0)
        {
            val = FightTempUtil.GetVisionVal(fightid);
        }

        return val;
    }

	/// <summary>
    /// 得到缴械时间限制，只有侦查兵才有此值
    /// </summary>
    /// <param name="objID"></param>
    /// <returns></returns>
    public int GetDisarmLimit(int objID)
    {
        int val = 0;

        // Only the Zhenchabing army type reads a disarm limit; every other type gets 0.
        if (GetArmyType(objID) == CArmyType.Zhenchabing)
        {
            val = FightTempUtil.GetDisarmLimit(GetFightID(objID));
        }
        return val;
    }

    public bool IsHasFightAttributeArmyUnit(int objID)
    {
        // True when the object maps to any non-zero fight id.
        return !(GetFightID(objID) == 0);
    }

    public float GetArmyRadiusWidth(CArmyType army_type)
    {
        int type = (int)army_type;
        // Keyed by the CArmyType number as text, e.g. "1003" for a building of type 3. float.Parse
        // throws if the cell is not a number.
        float width = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.radius_width]);
        return width;
    }

    /// <summary>
    /// 得到第二防区
    /// </summary>
    /// <param name="army_type"></param>
    /// <returns></returns>
    public float GetArmyRadiusExtensionWidth(CArmyType army_type)
    {
        int type = (int)army_type;
        // Same row lookup as GetArmyRadiusWidth, reading the radius_extension column.
        float width = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.radius_extension]);
        return width;
    }

    public float GetArmyHeight(CArmyType army_type)
    {
        int type = (int)army_type;
        // Same Battle_Deploy row, height column.
        float height = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.height]);
        return height;
    }

    public float GetArmyForzenHeight(CArmyType army_type)
    {
        int type = (int)army_type;
        // Same Battle_Deploy row, frozen_height column.
        float height = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.frozen_height]);
        return height;
    }

    /// <summary>
    /// 攻击回合CD
    /// </summary>
    /// <param name="objID"></param>
    /// <returns></returns>
    public int GetRoundsCDforAttack(int objID)
    {
        // Reads the cd_attack column of the Fight row without checking for a zero fight id.
        int val = FightTempUtil.GetRoundsCDforAttack(GetFightID(objID));
        return val;
    }

    /// <summary>
    /// 移动回合CD
    /// </summary>
    /// <param name="objID"></param>
    /// <returns></returns>
    public int GetRoundsCDforMove(int objID)
    {
        return 0;
    }


    /// <summary>
    /// 哨兵作战单位特有，护卫范围
    /// </summary>
    /// <param name="objID"></param>
    /// <returns></returns>
    public int GetGuardRange(int objID)
    {
        // Reads the guard_ran column of the unit's Fight row, also without checking for a zero
        // fight id.
        int val = FightTempUtil.GetGuardRange(GetFightID(objID));
        return val;
    }
}

/// <summary>
/// Static facade over one shared ZentafenUnitData instance.
/// </summary>
public class ZentafenUnitTemUtil
{
    /// <summary>
    /// The single shared instance that every static method below forwards to.
    /// </summary>
    private static IZentafenUnitData data = new ZentafenUnitData();

    public static int GetMeleeAttackVal(int objID)
    {
        return data.GetMeleeAttackVal(objID);
    }

    public static int GetRemoteAttackVal(int objID)
    {
        return data.GetRemoteAttackVal(objID);
    }

    /// <summary>
    /// GetDisarmLimit, GetRoundsCDforAttack, GetRoundsCDforMove and GetGuardRange have no static
    /// counterpart here, so callers needing them must go through an IZentafenUnitData instance.
    /// </summary>
    public static CArmyType GetArmyType(int objID)
    {
        return data.GetArmyType(objID);
    }

    public static int GetAttackMinVal(int objID)
    {
        return data.GetAttackMinVal(objID);
    }

    public static int GetAttackMaxVal(int objID)
    {
        return data.GetAttackMaxVal(objID);
    }

    public static ForceType GetForceType(int objID)
    {
        return data.GetForceType(objID);
    }

    public static int GetAttackType(int objID)
    {
        return data.GetAttackType(objID);
    }

    public static int GetAttackRangeVal(int objID)
    {
        return data.GetAttackRangeVal(objID);
    }

    public static int GetMinAttackRangeVal(int objID)
    {
        return data.GetMinAttackRangeVal(objID);
    }

    public static int GetArmyUnitHP(int objID)
    {
        return data.GetArmyUnitHP(objID);
    }

    public static float GetActionVal(int objID)
    {
        return data.GetActionVal(objID);
    }

    public static int GetVision(int objID)
    {
        return data.GetVision(objID);
    }

    public static bool IsHasFightAttributeArmyUnit(int objID)
    {
        return data.IsHasFightAttributeArmyUnit(objID);
    }

    public static float GetArmyRadiusWidth(CArmyType army_type)
    {
        return data.GetArmyRadiusWidth(army_type);
    }

    public static float GetArmyRadiusExtensionWidth(CArmyType army_type)
    {
        return data.GetArmyRadiusExtensionWidth(army_type);
    }

    public static float GetArmyHeight(CArmyType army_type)
    {
        return data.GetArmyHeight(army_type);
    }

    public static float GetArmyForzenHeight(CArmyType army_type)
    {
        return data.GetArmyForzenHeight(army_type);
    }

    public static string GetArmyUnitName(int objID)
    {
        return data.GetArmyUnitName(objID);
    }

    public static int GetArmyUnitLevel(int objID)
    {
        return data.GetArmyUnitLevel(objID);
    }

    public static int GetFightID(int objID)
    {
        return data.GetFightID(objID);
    }

}

public class FightTempUtil
{

    /// <summary>
    /// These are public and not readonly, so any code can change them at run time.
    /// </summary>
    public static int TRAP_FIGHT_ID = 200000;
    public static int BUILDING_FIGHT_ID = 300000;

    /// <summary>
    /// Each getter below reads one column of the Fight table row whose key is the fight id as text.
    /// int.Parse throws on text that is not an integer.
    /// </summary>
    public static int GetMeleeAttackVal(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.meleeattack]);
    }

    public static int GetRemoteAttackVal(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.remote_attack]);

  	}
    public static int GetDisarmLimit(int fightID)
    {
        return -1;
    }

    public static int GetForceType(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.force_type]);
    }

    public static int GetAttackType(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.attack_type]);
    }

    /// <summary>
    /// 远程攻击最小距离
    /// </summary>
    /// <param name="fightID"></param>
    /// <returns></returns>
    public static int GetMinAttackRange(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.min_range]);
    }

    /// <summary>
    /// 远程攻击最大距离
    /// </summary>
    /// <param name="fightID"></param>
    /// <returns></returns>
    public static int GetMaxAttackRange(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.max_range]);
    }

    /// <summary>
    /// 行动力值
    /// </summary>
    /// <param name="fightID"></param>
    /// <returns></returns>
    public static int GetActionVal(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.actionValue]);
    }

    /// <summary>
    /// 视野
    /// </summary>
    /// <param name="fightID"></param>
    /// <returns></returns>
    public static int GetVisionVal(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.vision]);
    }

    /// <summary>
    /// 伤害范围最小值
    /// </summary>
    /// <param name="fightID"></param>
    /// <returns></returns>
    public static int GetAttackMinVal(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.attack_min]);
    }

    /// <summary>
    /// 伤害范围最大值
    /// </summary>
    /// <param name="fightID"></param>
    /// <returns></returns>
    public static int GetAttackMaxVal(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.attack_max]);
    }

    /// <summary>
    /// 得到血量
    /// </summary>
    /// <param name="fightID"></param>
    /// <returns></returns>
    public static int GetHP(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.hp]);
    }

    /// <summary>
    /// 攻击回合CD
    /// </summary>
    /// <param name="fightID"></param>
    /// <returns></returns>
    public static int GetRoundsCDforAttack(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.cd_attack]);
    }

    /// <summary>
    /// 攻击类型（1、单次2、持续3、分裂）
    /// </summary>
    /// <param name="fightID"></param>
    /// <returns></returns>
    public static int GetAoeType(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.aoe_type]);
    }

    public static List<int> GetAoeRan(int fightID)
    {
        // The aoe_ran cell holds a JSON array of integers, so "[1,2]" becomes a two-element list.
        List<int> ran = JsonMapper.ToObject<List<int>>(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.aoe_ran]);
        return ran;
    }

    /// <summary>
    /// 发起攻击时触发的状态
    /// </summary>
    /// <param name="fightID"></param>
    /// <returns></returns>
    public static int GetAoeTri(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.aoe_tri]);
    }

    public static int GetGlobalBuff(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.buf]);
    }

    public static int GetGuardRange(int fightID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Fight][fightID.ToString()][Fight_Temp.guard_ran]);
    }
}
