/*
 * Holds column-key strings for game configuration tables, plus static helpers that read terrain,
 * world-map and level rows from GameConfig.GeneralConfig. A helper picks a table by its
 * ConfigTableName, picks a row by the id's decimal text, picks a cell by one of these keys, and
 * parses it as an int where a number is needed. Only terrain move costs are cached: the first
 * GetMoveCost call builds a dictionary from the whole Terrain_Type table, and later calls read
 * from that dictionary.
 */
using System.Collections.Generic;

public class OtherConfigs
{
    public static readonly string SubPath = string.Empty;
    /// <summary>
    /// Five ConfigTableName entries, kept in the order written; readonly fixes the list instance
    /// but its contents can still be changed.
    /// </summary>
    public static readonly List<string> name_list = new List<string>
    {
        ConfigTableName.BattleConf,
        ConfigTableName.CaculaotorConf,
        ConfigTableName.Start_GreatWar,
        ConfigTableName.PVPMap_Template,
        ConfigTableName.ArmyHall
    };
}

public class Object_Perform
{
    /// <summary>
    /// Each field maps a C# member name to the literal column key used to index a config row.
    /// </summary>
    public static readonly string Resource_id = "resource_id";
    public static readonly string Name = "name";
    public static readonly string Icon = "icon";
    public static readonly string Scheme = "scheme";
    public static readonly string Model = "model";
    public static readonly string Protrait = "protrait";
    public static readonly string Explain = "explain";
}

public class Mercenary_Template
{
    public static readonly string Mercenary_id = "mercenary_id";
    /// <summary>
    /// The member is Template_id, but the key it holds is "npc_template_id", so lookups go by that
    /// key.
    /// </summary>
    public static readonly string Template_id = "npc_template_id";
    public static readonly string Level_min = "level_min";
    public static readonly string Level_max = "level_max";
    public static readonly string Random_weight = "random_weight";
    public static readonly string Cost_type = "cost_type";
    public static readonly string Cost_count = "cost_count";
}

public class Reinforcemennt_Instance
{
    public static readonly string Reinforcement_id = "reinforcement_id";
    public static readonly string Friend_name = "friend_name";
    public static readonly string Friend_level = "friend_level";
    /// <summary>
    /// As in Mercenary_Template, this member holds the "npc_template_id" key.
    /// </summary>
    public static readonly string Template_id = "npc_template_id";
    public static readonly string Icon_id = "icon_id";
}

public class Cost_Type
{
    public static readonly string Type = "type";
    public static readonly string Name = "name";
    public static readonly string Icon_small = "icon_small";
    public static readonly string Icon_normal = "icon_normal";
    public static readonly string Altas = "altas";
}

public class Object_Template
{
    public static readonly string Template_id = "template_id";
    public static readonly string Name = "name";
    public static readonly string Layer = "layer";
    public static readonly string MutexLayer = "mutex_layer";
    public static readonly string MutexObject = "mutex_object";
    public static readonly string ConexistLayer = "coexist_layer";
    public static readonly string ConexistObject = "coexist_object";
    /// <summary>
    /// The stored key is spelled "performence_id", and row lookups must match that text exactly.
    /// </summary>
    public static readonly string Perform_id = "performence_id";
    public static readonly string Occupy = "occupy";
    public static readonly string Type = "type";
    public static readonly string Subtype = "subtype";
}

public class Terrain_Template//地块
{
    public static readonly string terrain_id = "terrain_id";
    public static readonly string move_cost = "move_cost";
    public static readonly string battle_amend = "battle_amend";
    public static readonly string name = "name";
    public static readonly string mutex_id = "mutex_id";
    public static readonly string facade_id = "facade_id";
    public static readonly string height = "height";
    public static readonly string barrier = "barrier";

    /// <summary>
    /// Maps the terrain_id column value to its move cost; it stays null until the first GetMoveCost
    /// call fills it.
    /// </summary>
    private static Dictionary<int, int> mMoveCost;

    /// <summary>
    /// On the first call, every row of Terrain_Type is parsed into mMoveCost, and a later row with
    /// the same terrain_id overwrites an earlier one. Table edits made after that call are not
    /// seen. For a row with terrain_id "3" and move_cost "2", GetMoveCost(3) returns 2. An id
    /// missing from the cache throws KeyNotFoundException.
    /// </summary>
    public static int GetMoveCost(int id)
    {
        if (mMoveCost == null)
        {
            mMoveCost = new Dictionary<int, int>();
            ConfigTable table = GameConfig.GeneralConfig[ConfigTableName.Terrain_Type];
            foreach (var row in table)
            {
                int key = int.Parse(row.Value[terrain_id]);
                int mc = int.Parse(row.Value[move_cost]);
                mMoveCost[key] = mc;
            }
        }
        return mMoveCost[id];
    }

    /// <summary>
    /// Unlike GetMoveCost, this getter and the three that follow read the row on every call, keyed
    /// by id.ToString() rather than by the terrain_id column. int.Parse throws FormatException on a
    /// cell that is not an integer.
    /// </summary>
    public static int GetBattleAmend(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][id.ToString()][battle_amend]);
    }

    public static int GetFacadeID(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][id.ToString()][facade_id]);
    }

    public static int GetHeight(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][id.ToString()][height]);
    }

    public static int GetBarrier(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Terrain_Type][id.ToString()][barrier]);
    }
}

public class World_Map_Template
{
    public static readonly string id = "id";
    /// <summary>
    /// Holds the same key as id, so GetPlanetID returns the row's "id" cell.
    /// </summary>
    public static readonly string planet_id = "id";
    public static readonly string grid_type = "grid_type";
    public static readonly string terrain_type = "terrain_type";
    public static readonly string show_type = "show_type";
    public static readonly string forground = "forground";
    public static readonly string area = "area";

    public static int GetPlanetID(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.World_Map_Template][id.ToString()][planet_id]);
    }

    public static int GetGridID(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.World_Map_Template][id.ToString()][grid_type]);
    }

    /// <summary>
    /// This is the only getter here that checks for the row first. An id with no row, such as 42 in
    /// a table without "42", returns 0 instead of reaching the indexer.
    /// </summary>
    public static int GetArea(int id)
    {
        if(GameConfig.GeneralConfig[ConfigTableName.World_Map_Template].ContainsKey(id.ToString()))
            return int.Parse(GameConfig.GeneralConfig[ConfigTableName.World_Map_Template][id.ToString()][area]);
        return 0;
    }
}

public class World_Map_Level
{
    public static readonly string id = "id";
    public static readonly string name = "name";
    public static readonly string level = "level";
    public static readonly string terrain_type = "terrain_type";
    public static readonly string level_type = "level_type";
    public static readonly string map_tplt_id = "map_tplt_id";
    public static readonly string ai_type = "ai_type";
    public static readonly string gold_award = "gold_award";
    public static readonly string performance = "performance";

    /// <summary>
    /// Returns the raw cell text, with no parsing.
    /// </summary>
    public static string GetName(int id)
    {
        return GameConfig.GeneralConfig[ConfigTableName.World_Level_Template][id.ToString()][name];
    }

    /// <summary>
    /// Takes the row key as a string and uses it as is, so it must match the table's key text
    /// exactly.
    /// </summary>
    public static int GetMapID(string id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.World_Level_Template][id][map_tplt_id]);
    }

    public static int GetPerformance(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.World_Level_Template][id.ToString()][performance]);
    }
}

public class Object_LocalPosition
{
    /// <summary>
    /// Keys for the three local coordinate columns of an object row.
    /// </summary>
    public static readonly string local_x = "local_x";
    public static readonly string local_y = "local_y";
    public static readonly string local_z = "local_z";
}

public class WorldMapInitExplore
{
    public static readonly string id = "id";
    public static readonly string depth = "depth";
}

public class Major_City
{
    /// <summary>
    /// Keys for the columns describing a building placed in a city hole.
    /// </summary>
    public static readonly string hole_id = "hole_id";
    public static readonly string building_type = "building_type";
    public static readonly string position = "position";
    public static readonly string direction = "direction";
    public static readonly string scale = "scale";
    public static readonly string stronghold_level = "stronghold_level";
}
