/*
 * Reads building config rows and names the columns of the building, mutex and achievement tables.
 * Each Building_Template getter takes a building id, reads that row of the Building table and
 * parses the cell as an integer. Several build on others: GetProduceType and GetProduceSpeed reuse
 * the effect sub-type and effect value, and GetStore dispatches to one of three store getters by
 * resource type. A cell that is not a plain integer throws FormatException from int.Parse.
 */
using UnityEngine;

/// <summary>
/// Keys and getters for one building row, looked up by building id; id 2003 reads row "2003".
/// </summary>
public class Building_Template
{
    public static readonly string building_id = "building_id";
    public static readonly string building_type = "building_type";
    public static readonly string building_level = "building_level";
    public static readonly string stronghold_level = "stronghold_level";
    public static readonly string player_level = "player_level";
    public static readonly string stone_cost = "stone_cost";
    public static readonly string wood_cost = "wood_cost";
    public static readonly string build_time = "build_time";
    public static readonly string award_exp = "award_exp";
    public static readonly string facade_id = "facade_id";

    public static readonly string effect_type = "effect_type";
    public static readonly string effect_sub_type = "effect_sub_type";
    public static readonly string effect_value = "effect_value";
    public static readonly string store_type = "store_type";
    public static readonly string gold_store = "gold_store";
    public static readonly string wood_store = "wood_store";
    public static readonly string stone_store = "stone_store";
    public static readonly string hp = "hp";
    public static readonly string combat = "combat";
    public static readonly string fight_id = "fight_id";
    public static readonly string fight_template = "fight_template";
    public static readonly string fight_type = "fight_type";

    public static int GetEffectType(int buildID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building][buildID.ToString()][effect_type]);
    }
    public static int GetEffectSubType(int buildID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building][buildID.ToString()][effect_sub_type]);
    }
    /// <summary>
    /// Casts the effect sub-type number to resource_type. The cast does not check the value, so a
    /// number with no enum member still returns without error.
    /// </summary>
    public static resource_type GetProduceType(int buildID)
    {
        int res = GetEffectSubType(buildID);
        return (resource_type)res;
    }
    public static int GetEffectValue(int buildID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building][buildID.ToString()][effect_value]);
    }
    /// <summary>
    /// A building's produce speed is its generic effect value, with no conversion.
    /// </summary>
    public static int GetProduceSpeed(int buildID)
    {
        return GetEffectValue(buildID);
    }
    public static int GetFightType(int buildID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building][buildID.ToString()][fight_type]);
    }
    /// <summary>
    /// Maps gold, wood and stone to their store columns; any other resource_type falls through.
    /// </summary>
    public static int GetStore(int buildID, resource_type type)
    {
        if (type == resource_type.GOLD)
            return GetGoldStore(buildID);
        else if (type == resource_type.WOOD)
            return GetWoodStore(buildID);
        else if (type == resource_type.STONE)
            return GetStoneStore(buildID);

        // An unhandled type is logged and yields 0, so the caller gets a zero store amount rather
        // than an exception.
        LogDebug.LogError("Res type Err");
        return 0;
    }
    /// <summary>
    /// Casts the store_type number to building_store_type without checking its range.
    /// </summary>
    public static building_store_type GetStoreType(int buildID)
    {
        int res = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building][buildID.ToString()][store_type]);
        return (building_store_type)res;
    }
    public static int GetGoldStore(int buildID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building][buildID.ToString()][gold_store]);
    }
    public static int GetWoodStore(int buildID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building][buildID.ToString()][wood_store]);
    }
    public static int GetStoneStore(int buildID)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building][buildID.ToString()][stone_store]);
    }
}

/// <summary>
/// Keys pairing a mutex id with its mutex_object column.
/// </summary>
public class Obejct_Mutex
{
    public static readonly string mutex_id = "mutex_id";
    public static readonly string mutex_object = "mutex_object";
}

/// <summary>
/// Keys for an achievement row: type, star, condition, diamond reward, name, description and icon;
/// the field desc reads the column description.
/// </summary>
public class Achievement_Template
{
    public static readonly string id = "id";
    public static readonly string type = "type";
    public static readonly string star = "star";
    public static readonly string condition = "condition";
    public static readonly string diamond = "diamond";
    public static readonly string name = "name";
    public static readonly string desc = "description";
    public static readonly string icon = "icon";
}
