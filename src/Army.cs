/// <summary>
/// Names the columns of the army config tables and reads single cells from them. Army_Type reads
/// the Army_Type table by army type, Army_Temp reads the Army table by army id, and Fight_Temp only
/// names columns. Each getter indexes the table, then the row keyed by the id's decimal text, then
/// the column. The numeric getters run int.Parse on the stored text, so a cell that is not a plain
/// integer throws FormatException.
/// </summary>
public class Army_Type
{
    public static readonly string army_type = "army_type";
    public static readonly string army_name = "army_name";
    public static readonly string description = "description";
    public static readonly string mutex_id = "mutex_id";
    public static readonly string army_quantity = "army_quantity";
    public static readonly string barracks_level = "barracks_level";
    public static readonly string lifebar_length = "lifebar_length";
    public static readonly string restrain_des = "restrain_des";
    public static readonly string garrison_level = "garrison_level";

    /// <summary>
    /// Returns the description cell as stored text, with no parsing; type 3 reads row "3" of the
    /// Army_Type table.
    /// </summary>
    public static string GetDes(int type)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Army_Type][type.ToString()][description];
    }
    /// <summary>
    /// Reads the army_quantity cell as the type's starting count.
    /// </summary>
    public static int GetInitCount(int type)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army_Type][type.ToString()][army_quantity]);
    }
}

/// <summary>
/// Column keys for one army unit; its getters read the table named Army, not Army_Temp, using the
/// army id passed in as the row key.
/// </summary>
public class Army_Temp
{
    public static readonly string army_id = "army_id";
    public static readonly string army_type = "army_type";
    public static readonly string army_level = "army_level";
    public static readonly string need_gold = "need_gold";
    public static readonly string horse = "horse";
    public static readonly string iron = "iron";
    public static readonly string recruit_time = "recruit_time";
    public static readonly string meleeattack = "meleeattack";
    public static readonly string remote_attack = "remote_attack";
    public static readonly string facade_id = "facade_id";
    public static readonly string fight_id = "fight_id";

    /// <summary>
    /// The four getters below share one lookup and differ only in the column they read; army id
    /// 1001 reads row "1001".
    /// </summary>
    public static int GetNeedGold(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][id.ToString()][need_gold]);
    }
    public static int GetRecruitTime(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][id.ToString()][recruit_time]);
    }
    public static int GetMeleeAttack(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][id.ToString()][meleeattack]);
    }
    public static int GetRemoteAttack(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Army][id.ToString()][remote_attack]);
    }
}

/// <summary>
/// Only names fight columns. The field buf reads the column "buff" and guard_ran reads
/// "guard_range", so search by the column text, not by the field name.
/// </summary>
public class Fight_Temp
{
    public static readonly string fight_id = "fight_id";
    public static readonly string force_type = "force_type";

    public static readonly string meleeattack = "meleeattack";
    public static readonly string remote_attack = "remote_attack";

    public static readonly string attack_type = "attack_type";
    public static readonly string min_range = "min_range";
    public static readonly string max_range = "max_range";
    public static readonly string actionValue = "actionValue";
    public static readonly string vision = "vision";
    public static readonly string attack_min = "attack_min";
    public static readonly string attack_max = "attack_max";
    public static readonly string hp = "hp";
    public static readonly string cd_attack = "cd_attack";
    public static readonly string aoe_type = "aoe_type";
    public static readonly string aoe_ran = "aoe_ran";
    public static readonly string aoe_tri = "aoe_tri";
    public static readonly string buf = "buff";
    public static readonly string guard_ran = "guard_range";
}
