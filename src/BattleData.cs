/*
 * Names the columns of the battle tuning, level, trap and camera config tables, so callers read
 * cells by these strings instead of literals. Only Level_Extension reads data itself: GetArmys
 * turns a level's comma-separated army list into integers. Several field names differ from the
 * column text they hold, so match on the string value when tracing a column.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Keys for per-unit battle tuning: animation and move speed, body size, action timings, sounds,
/// skill trigger times, gains on attack, beatback, defend and pincer, and buff ids.
/// </summary>
public class Battle_Deploy
{
    /// <summary>
    /// The field anim_speed reads the column normal_animspeed; radius_width and radius_extension
    /// below read width and width_extension.
    /// </summary>
    public static readonly string anim_speed = "normal_animspeed";
    public static readonly string move_speed = "move_speed";
    public static readonly string radius_width = "width";
    public static readonly string radius_extension = "width_extension";
    public static readonly string height = "height";
    public static readonly string frozen_height = "frozen_height";
    public static readonly string frozen_time = "frozen_time";
    public static readonly string atk_ac_limit = "atk_ac_limit";
    public static readonly string atk_dc_limit = "atk_dc_limit";
    public static readonly string normal_atk_time = "normal_atk_time";
    public static readonly string strike_atk_time = "strike_atk_time";
    public static readonly string hurt_act_time = "hurt_act_time";
    public static readonly string idle_act_time = "idle_act_time";
    public static readonly string common_skill = "common_skill";
    public static readonly string strike_skill = "strike_skill";
    public static readonly string move_sound = "move_sound";
    public static readonly string attack_sound = "attack_sound";
    public static readonly string erect_sound = "erect_sound";
    public static readonly string hurt_sound = "hurt_sound";
    public static readonly string death_sound = "death_sound";
    public static readonly string merge_sound = "merge_sound";
    public static readonly string pitch_sound = "pitch_sound";
    public static readonly string inves_sound = "inves_sound";
    public static readonly string catapult_streatch = "catapult_streatch";
    //2D技能相关参数
    public static readonly string killshot_triggertime = "killshot_triggertime";
    public static readonly string slown_triggertime = "slown_triggertime";
    public static readonly string strike_slow_triggertime = "strike_slow_triggertime";
    public static readonly string slow_factor = "slow_factor";
    /// <summary>
    /// The field anger_eff reads the column anger.
    /// </summary>
    public static readonly string anger_eff = "anger";
    //buffid
    public static readonly string buff = "buff";
    public static readonly string buff0 = "buff0";
    public static readonly string attack_nuqi = "attack_nuqi";
    public static readonly string beatback_nuqi = "beatback_nuqi";
    public static readonly string defend_nuqi = "defend_nuqi";
    public static readonly string pincer_nuqi = "pincer_nuqi";

    public static readonly string building_hit_factor = "building_hit_factor";
    public static readonly string outrimsplash = "outrimsplash";
}

/// <summary>
/// Keys for a level's extra battle data, plus a helper that parses its army list.
/// </summary>
public class Level_Extension
{
    public static readonly string level_id = "level_id";
    public static readonly string level_name = "name";
    public static readonly string armys = "armys";
    public static readonly string enemy_data = "enemy_data";
    public static readonly string retreat_pos = "retreat_pos";
    /// <summary>
    /// The field is_temamthrough holds the column text is_teamthrough.
    /// </summary>
    public static readonly string is_temamthrough = "is_teamthrough";

    /// <summary>
    /// Splits the level's armys cell on commas and parses each piece, keeping order and duplicates;
    /// "101,102,101" gives [101, 102, 101].
    /// </summary>
    public static List<int> GetArmys(long levelId)
    {
        List<int> armys = new List<int>();
        // The row is keyed by the level id's decimal text, so a long id such as 20001 reads row
        // "20001".
        string str = GameConfig.GeneralConfig[ConfigTableName.Level_Extension][levelId.ToString()][Level_Extension.armys];
        string[] arr = str.Split(',');
        foreach (string armyid in arr)
        {
            // An empty cell splits into one empty piece, and int.Parse throws FormatException on
            // it, as it does on any non-numeric piece; spaces around a number are accepted.
            armys.Add(int.Parse(armyid));
        }
        return armys;
    }
}
/// <summary>
/// Keys for a battle trap's tip text, its 2D and 3D effects with their offsets, and the sound
/// played on entry.
/// </summary>
public class Battle_Deploy_Trap
{
    public static string id = "id";
    public static string tip = "tip";
    public static string eff3d = "eff3d";
    public static string eff3d_offset = "eff3d_offset";
    public static string eff2d = "eff2d";
    public static string eff2d_offset = "eff2d_offset";
    public static string in_sound = "in_sound";
}


/// <summary>
/// Keys for battle camera settings: map size, radius and the vertical limits.
/// </summary>
public class BattleCameraConfig
{
    public static readonly string map_size = "map_size";
    public static readonly string radius = "radius";
    public static readonly string limit_y_min = "limit_y_min";
    public static readonly string limit_y_max = "limit_y_max";
    public static readonly string invs_v = "invs_v";
}


/// <summary>
/// Keys for a level row; the field map_id reads the column map_tplt_id.
/// </summary>
public class Level
{
    public static readonly string map_id = "map_tplt_id";
    public static readonly string name = "name";
    public static readonly string assist_attack = "assist_attack";
    public static readonly string garrison = "garrison";
    public static readonly string combin = "combin";
    public static readonly string gold_award = "gold_award";
    public static readonly string wood_award = "wood_award";
    public static readonly string stone_award = "stone_award";
    public static readonly string level_type = "level_type";
    public static readonly string max_stronghold_level = "max_stronghold_level";
}
