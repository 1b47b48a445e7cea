/*
 * Static lookups that turn an army template id or an army type into values from the game's config
 * tables. The Army table gives type, level, fight template and face id; Army_Type gives localized
 * names, descriptions and unlock levels; Object_Perform, reached through the face id, gives model,
 * icon and portrait names; Battle_Deploy, keyed by the army type's integer, gives sound names.
 * Fight stats are forwarded to FightTempUtil through the fight id read from the Army row. Every
 * cell is stored as a string and parsed on read, and two static fields keep sound rotation state
 * that all callers share.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using HoneyComb;

/// <summary>
/// 对应表 army 
/// </summary>
public static class ArmyUtil
{
    /// <summary>
    /// Last pitch-sound index handed out per army type, so GetPitchSound can alternate between
    /// entries; an entry is created the first time a type is asked for and is never removed.
    /// </summary>
    public static Dictionary<CArmyType, int> dictArmyPitchSound = new Dictionary<CArmyType, int>();
    /// <summary>
    /// Position used by GetInvesSound in the comma-separated deploy sound list; starts at 0 and is
    /// rewritten by every call.
    /// </summary>
    public static int invesSoundIndex = 0;

    /// <summary>
    /// 获取兵种类型
    /// </summary>
    /// <returns>The type.</returns>
    /// <param name="tempID">Temp I.</param>
    public static CArmyType GetArmyType(int tempID)
    {
        // The cell holds the type as a decimal string; it is parsed and cast straight to the enum,
        // with no check that the value is a defined CArmyType.
        CArmyType army_type = (CArmyType)(int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][tempID.ToString()][Army_Temp.army_type]));
        return army_type;
    }

    /// <summary>
    /// 通过type获取军队id 对应表army
    /// </summary>
    /// <returns>The I.</returns>
    /// <param name="type">Type.</param>
    public static int GetArmyID(CArmyType type)
    {
        // Ids follow type * 100 + level, so this is the level-1 id; for example type 3 gives 301.
        int armyID = (int)type * 100 + 1;
        return armyID;
    }

    /// <summary>
    /// 通过type和等级获取军队id 对应表 army
    /// </summary>
    /// <returns>The army id.</returns>
    /// <param name="type">Type.</param>
    /// <param name="level">Level.</param>
    public static int GetArmyID(CArmyType type, int level)
    {
        // Same scheme with an explicit level, e.g. type 3 at level 5 gives 305; levels must stay
        // below 100 to keep types apart, since type 3 at level 101 would give 401, the same as
        // type 4 at level 1.
        int armyID = (int)type * 100 + level;
        return armyID;
    }

    /// <summary>
    /// 获取军队等级 对应表 army
    /// </summary>
    /// <returns>The level.</returns>
    /// <param name="tempID">Temp I.</param>
    public static int GetArmyLevel(int tempID)
    {
        // The level is read from the Army row rather than taken from the last two digits of the
        // id.
        int level = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][tempID.ToString()][Army_Temp.army_level]);
        return level;
    }

    /// <summary>
    /// 获取兵种描述
    /// </summary>
    /// <returns>The desc.</returns>
    /// <param name="aType">Army type.</param>
    public static string GetDesc(CArmyType aType)
    {
        int id = (int)aType;
        // Army_Type is keyed by the type's integer, not by a template id; the cell holds a
        // localization term that I2 Localization translates before it is returned.
        string desc = GameConfig.GeneralConfig[ConfigTableName.Army_Type][id.ToString()][Army_Type.description];
        return I2.Loc.ScriptLocalization.Get(desc);
    }

    /// <summary>
    /// 获取军队阵营
    /// </summary>
    /// <returns>The force type.</returns>
    /// <param name="tempID">Temp I.</param>
    public static ForceType GetForceType(int tempID)
    {
        // Two hops: the template id gives the fight id from the Army row, then FightTempUtil reads
        // the faction from that fight template; its int result is cast to ForceType.
        ForceType ft = (ForceType)FightTempUtil.GetForceType(GetFightID(tempID));
        return ft;
    }

    /// <summary>
    /// 通过兵种模板id获取战斗属性模板ID 对应table army
    /// </summary>
    public static int GetFightID(int tempID)
    {
        int fight_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][tempID.ToString()][Army_Temp.fight_id]);
        return fight_id;
    }

    /// <summary>
    /// 获取兵种名称 对应表Army_Type
    /// </summary>
    public static string GetName(int tempID)
    {
        // The name comes from Army_Type, so every level of one type shares it; the template id is
        // first mapped to its type.
        int id = (int)GetArmyType(tempID);
        string name = GameConfig.GeneralConfig[ConfigTableName.Army_Type][id.ToString()][Army_Type.army_name];
        return I2.Loc.ScriptLocalization.Get(name);
    }

    /// <summary>
    /// 获取形象ID  对应表army
    /// </summary>
    /// <returns>The image I.</returns>
    /// <param name="tempID">Temp I.</param>
    public static int GetFaceId(int tempID)
    {
        // The face id is the key into Object_Perform that the model, icon, portrait and scheme
        // getters below all use.
        int face_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][tempID.ToString()][Army_Temp.facade_id]);
        return face_id;
    }

    /// <summary>
    /// 获取3D模型名称
    /// </summary>
    /// <returns>The prefab modle name.</returns>
    /// <param name="tempID">Temp I.</param>
    public static string GetPrefabModleName(int tempID, int areaSwap = 0)
    {
        // The Model cell may list several comma-separated models, one per area variant.
        string modle = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][GetFaceId(tempID).ToString()][Object_Perform.Model];
        string[] modles = modle.Split(',');
        // The first model is the default and is kept when areaSwap is past the end; e.g. "a,b"
        // gives "b" for areaSwap 1 and "a" for areaSwap 3.
        modle = modles[0];
        if (modles.Length > areaSwap)
        {
            modle = modles[areaSwap];
        }

        return modle;
    }

    /// <summary>
    /// 获取军队的2D小方像icon名称  对应表 Object_Perform  
    /// </summary>
    public static string GetSquareIconName(int tempID, CampBelongType cbType = CampBelongType.Camp_Mine, int area = 0)
    {
        int icon = GetFaceId(tempID);
        // Own units always get the first Icon entry and ignore area; enemies and Succor units take
        // the area entry when it exists and then get a suffix.
        string name = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][icon.ToString()][Object_Perform.Icon];
        string[] names = name.Split(',');
        string str_return = names[0];
        if (cbType == CampBelongType.Camp_Enemy)
        {
            if (names.Length > area)
            {
                str_return = names[area];
            }
            // Example: Icon "x,y" with area 1 gives "y_e" for an enemy, "y_a" for Camp_Succor and
            // "x" for Camp_Mine.
            str_return += "_e";
        }
        else if (cbType == CampBelongType.Camp_Succor)
        {
            if (names.Length > area)
            {
                str_return = names[area];
            }
            str_return += "_a";
        }
        return str_return;
    }

    /// <summary>
    /// 获取驻防可增兵及驻守上限
    /// </summary>
    /// <param name="barrack_level"></param>
    public static List<army_type> GetGarrisonAvaliable(int barrack_level)
    {
        // A SortedList keyed by unlock level returns the types ordered by garrison level; two rows
        // with the same garrison level at or below barrack_level make Add throw an
        // ArgumentException, so each level can unlock only one type.
        SortedList<int, army_type> lstAvailbleArmy = new SortedList<int, army_type>();
        ConfigTable conTable = GameConfig.GeneralConfig[ConfigTableName.Army_Type];
        foreach (ConfigRow row in conTable.Values)
        {
            int iLevel = int.Parse(row[Army_Type.garrison_level]);
            // Inclusive: a type whose garrison level equals the barrack level is already
            // available.
            if (iLevel <= barrack_level)
            {
                int armytype = int.Parse(row[Army_Type.army_type]);
                lstAvailbleArmy.Add(iLevel, (army_type)armytype);
            }
        }

        return new List<army_type>(lstAvailbleArmy.Values);
    }

    /// <summary>
    /// 获取兵营可训练兵种
    /// </summary>
    /// <param name="barrack_level"></param>
    public static List<army_type> GetBarrackAvaliable(int barrack_level)
    {
        // Same as the garrison list but filtered and ordered by the barracks_level column, with
        // the same one-type-per-level rule.
        SortedList<int, army_type> lstAvailbleArmy = new SortedList<int, army_type>();
        ConfigTable conTable = GameConfig.GeneralConfig[ConfigTableName.Army_Type];
        foreach (ConfigRow row in conTable.Values)
        {
            int iLevel = int.Parse(row[Army_Type.barracks_level]);
            if (iLevel <= barrack_level)
            {
                int armytype = int.Parse(row[Army_Type.army_type]);
                lstAvailbleArmy.Add(iLevel, (army_type)armytype);
            }
        }
        return new List<army_type>(lstAvailbleArmy.Values);
    }

    /// <summary>
    /// 获取军队的2D圆像icon名称  对应表 Object_Perform  
    /// </summary>
    public static string GetRoundIconName(int tempID, CampBelongType cbType = CampBelongType.Camp_Mine)
    {
        int icon = GetFaceId(tempID);
        string name = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][icon.ToString()][Object_Perform.Icon];
        string[] names = name.Split(',');
        // Round icons always take the first Icon entry, with no area variant.
        string str_return = names[0];
        if (cbType == CampBelongType.Camp_Enemy)
        {
            str_return += "_e";
        }
        else if (cbType == CampBelongType.Camp_Succor)
        {
            str_return += "_a";
        }
        // The camp suffix comes before "_round", e.g. "x_e_round" for an enemy.
        return str_return + "_round";
    }

    /// <summary>
    /// 获取军队的2D半身像icon名称 对应表 Object_Perform  
    /// </summary>
    public static string GetProtrait(int tempID, CampBelongType cbType = CampBelongType.Camp_Mine)
    {
        int icon = GetFaceId(tempID);
        // The Protrait cell is used whole, without splitting, and gets the same camp suffix as the
        // icons.
        string name = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][icon.ToString()][Object_Perform.Protrait];
        if (cbType == CampBelongType.Camp_Enemy)
        {
            name += "_e";
        }
        else if (cbType == CampBelongType.Camp_Succor)
        {
            name += "_a";
        }
        return name;
    }

    /// <summary>
    /// 获取军队的2D战斗像icon名称 对应表 Object_Perform  
    /// </summary>
    public static string Get2DIconName(int tempID)
    {
        int icon = GetFaceId(tempID);
        // Returns the raw Icon cell, including every comma-separated variant.
        string name = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][icon.ToString()][Object_Perform.Icon];
        return name;
    }

    /// <summary>
    /// 获取军队的2D半身像icon名称  对应表 Object_Perform  
    /// </summary>
    public static string GetWholePortrait(int tempID, CampBelongType cbType = CampBelongType.Camp_Mine)
    {
        int icon = GetFaceId(tempID);
        // Reads the same column and appends the same suffixes as GetProtrait, so both return equal
        // strings for equal arguments.
        string name = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][icon.ToString()][Object_Perform.Protrait];
        if (cbType == CampBelongType.Camp_Enemy)
        {
            name += "_e";
        }
        else if (cbType == CampBelongType.Camp_Succor)
        {
            name += "_a";
        }
        return name;
    }

    /// <summary>
    /// 获取segnentArray2中方案索引
    /// </summary>
    public static int GeSchemeIndex(int tempID)
    {
        int icon = GetFaceId(tempID);
        // Reads the Scheme column of the Object_Perform row reached through the face id.
        int index = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Object_Perform][icon.ToString()][Object_Perform.Scheme]);
        return index;
    }

    /// <summary>
    /// 获取军队的攻击类型
    /// </summary>
    public static int GetAttackType(int tempID)
    {
        // Each fight stat getter here resolves the fight id from the Army row and leaves the stat
        // lookup to FightTempUtil.
        int type = FightTempUtil.GetAttackType(GetFightID(tempID));
        return type;
    }

    /// <summary>
    /// 获取近战攻击值
    /// </summary>
    public static int GetMeleeAttackVal(int tempID)
    {
        int val = FightTempUtil.GetMeleeAttackVal(GetFightID(tempID));
        return val;
    }

    /// <summary>
    /// 获取远程攻击值
    /// </summary>
    public static int GetRemoteAttackVal(int tempID)
    {
        int val = FightTempUtil.GetRemoteAttackVal(GetFightID(tempID));
        return val;
    }

    /// <summary>
    /// 获取最大攻击范围 
    /// </summary>
    public static int GetAttackRangeVal(int tempID)
    {
        int val = FightTempUtil.GetMaxAttackRange(GetFightID(tempID));
        return val;
    }

    /// <summary>
    /// 获取最小攻击范围 
    /// </summary>
    public static int GetMinAttackRangeVal(int tempID)
    {
        int val = FightTempUtil.GetMinAttackRange(GetFightID(tempID));
        return val;
    }

    /// <summary>
    /// 获取行动力属性
    /// </summary>
    public static float GetActionVal(int tempID)
    {
        // The int from FightTempUtil is widened to float.
        int val = FightTempUtil.GetActionVal(GetFightID(tempID));
        return val;
    }

    /// <summary>
    /// 获取视野
    /// </summary>
    /// <returns>The vision.</returns>
    /// <param name="tempID">Temp I.</param>
    public static int GetVision(int tempID)
    {
        int val = FightTempUtil.GetVisionVal(GetFightID(tempID));
        return val;
    }

    /// <summary>
    /// 获取布兵声音 对应表 Battle_Deploy
    /// </summary>
    public static string GetInvesSound(CArmyType army_type)
    {
        int type = (int)army_type;
        // The deploy sound cell is a comma-separated list indexed by the shared invesSoundIndex.
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.inves_sound];
        string[] ts = t.Split(',');
        t = ts[invesSoundIndex];
        // The index becomes 1 unless it was 2 or more; starting from 0, the first call returns
        // entry 0 and every later call returns entry 1, so the list needs at least two entries.
        invesSoundIndex = invesSoundIndex >= 2 ? 0 : 1;
        return t;
    }

    /// <summary>
    /// 获取移动声音
    /// </summary>
    public static string GetMovingSound(CArmyType army_type)
    {
        int type = (int)army_type;
        // Battle_Deploy rows are keyed by the army type's integer; this and the sound getters
        // below return the cell as stored.
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.move_sound];
        return t;
    }

    /// <summary>
    /// 获取攻击声音
    /// </summary>
    public static string GetAttackSound(this CArmyType army_type)
    {
        // Declared with this, so it can also be called as an extension on a CArmyType value, like
        // GetHurtSound.
        int type = (int)army_type;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.attack_sound];
        return t;
    }

    /// <summary>
    /// 获取架设声音
    /// </summary>
    /// <returns>The erect sound.</returns>
    /// <param name="army_type">Army_type.</param>
    public static string GetErectSound(CArmyType army_type)
    {
        int type = (int)army_type;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.erect_sound];
        return t;
    }

    /// <summary>
    /// 获取受攻击的配音
    /// </summary>
    /// <returns>The hurt sound.</returns>
    /// <param name="army_type">Army_type.</param>
    public static string GetHurtSound(this CArmyType army_type)
    {
        int type = (int)army_type;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.hurt_sound];
        return t;
    }

    /// <summary>
    /// 获取死亡时声音
    /// </summary>
    /// <returns>The death sound.</returns>
    /// <param name="army_type">Army_type.</param>
    public static string GetDeathSound(CArmyType army_type)
    {
        int type = (int)army_type;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.death_sound];
        return t;
    }

    /// <summary>
    /// 获取合并部队的声音
    /// </summary>
    /// <returns>The merge sound.</returns>
    /// <param name="army_type">Army_type.</param>
    public static string GetMergeSound(CArmyType army_type)
    {
        int type = (int)army_type;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.merge_sound];
        return t;
    }

    /// <summary>
    /// 获取调遣部队出发的声音  army type顺序
    /// </summary>
    /// <returns>The pitch sound.</returns>
    /// <param name="area">区域标识</param>
    public static string GetPitchSound(CArmyType army_type, bool bNuqi = false, int area = 0)
    {
        int type = (int)army_type;
        if (!dictArmyPitchSound.ContainsKey(army_type))
        {
            // An unseen type starts at 0, so its first normal call returns entry 1.
            dictArmyPitchSound.Add(army_type, 0);
        }
        // Normal calls alternate per type: stored 0 gives 1, stored 1 gives 0, then 1 again. An
        // anger call (bNuqi) always takes entry 2 and stores 2, so the next normal call gives 0.
        int index = bNuqi ? 2 : (dictArmyPitchSound[army_type] == 0) ? 1 : 0;
        dictArmyPitchSound[army_type] = index;

        // The cell is split twice: ';' separates area variants and ',' separates the sounds inside
        // one variant; an area past the end falls back to variant 0.
        string[] ts = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.pitch_sound].Split(';');
        string[] temp = ts.Length > area ? ts[area].Split(',') : ts[0].Split(',');

        // A variant with fewer entries than the chosen index yields an empty string, e.g. "s1,s2"
        // asked for the anger entry 2.
        if (index >= temp.Length)
        {
            return string.Empty;
        }
        return temp[index];
    }

    /// <summary>
    /// 操作投石车音效  army type顺序
    /// </summary>
    /// <returns>The catapult operate sound.</returns>
    public static string GetCatapultOprtSound()
    {
        // Reads the catapult column from the fixed Battle_Deploy row "7".
        int type = 7;
        string t = GameConfig.GeneralConfig[ConfigTableName.Battle_Deploy][type.ToString()][Battle_Deploy.catapult_streatch];
        return t;
    }

    /// <summary>
    /// 获取当前Army战力
    /// </summary>
    public static force GetForce(ArmyUnit unit)
    {
        ComAttribute ca = unit.GetAttribute<ComAttribute>();
        FightAttribute fa = unit.GetAttribute<FightAttribute>();

        // The grid position sent is the unit's original hex (originalPosIdx), not where it stands
        // now.
        Vector2i v2iAtkOrgPos = (WorldUtil.GetHexNode(ca.originalPosIdx).position).ToVector2i();

        // Maps the belong type to a numeric force class: Succor 3, HiredSoldier 2, anything else
        // 1.
        force_class belongFilter = (force_class)((fa.belongType == BelongType.Succor) ? 3 : ((fa.belongType == BelongType.HiredSoldier) ? 2 : 1));
        // Anger_id is 0 when the unit has no anger skill; the object id and server id come from
        // ComAttribute and the camp from FightAttribute.
        force atk = new force()
        {
            Army_object_id = ca.objID,
            Anger_id = (unit.nuQiSkill!=null)? unit.nuQiSkill.id : 0,
            Grid_x = v2iAtkOrgPos.x, // 驻源起点
            Grid_y = v2iAtkOrgPos.y, //驻源起点    
            Force_class = belongFilter,
            Ext_id = ca.serverID,
            Camp_id = fa.campID,
        };

        return atk;
    }

    /// <summary>
    /// Pairs the client id from ComAttribute with the force built by GetForce for the same unit.
    /// </summary>
    public static mergeforce GetMergeForce(ArmyUnit unit)
    {
        mergeforce mf = new mergeforce()
        {
            clientID = unit.GetAttribute<ComAttribute>().clientID,
            force = ArmyUtil.GetForce(unit),
        };
        return mf;
    }
}
