/*
 * Builds tactic ids arithmetically and reads their values from the Tactics_Template table;
 * Number_Limits only names columns.
 */
using UnityEngine;

public class Tactics_Template
{
    public static readonly string id = "id";
    public static readonly string tactics_type = "tactics_type";
    public static readonly string tactics_level = "tactics_level";
    public static readonly string tactics_value = "tactics_value";

    /// <summary>
    /// The id is type times 100 plus level, so type 3 at level 5 gives 305; levels must stay within
    /// 0 to 99 to keep ids distinct.
    /// </summary>
    public static int GetID(int type, int level)
    {
        return type * 100 + level;
    }
    public static int GetValue(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Tactics_Template][id.ToString()][tactics_value]);
    }
}

public class Number_Limits
{
    public static readonly string building_id = "building_id";
    public static readonly string limits_data = "limits_data";
}
