/*
 * Reads fog rows from the World_Fog table by fog id; GetGold parses the gold cell and
 * GetRadarLevel the radar_level cell, each as an integer.
 */
using UnityEngine;

public class World_Fog
{
    public static readonly string fog_id = "fog_id";
    public static readonly string radar_level = "radar_level";
    public static readonly string gold = "gold";
    public static readonly string grid_id = "grid_id";

    public static int GetGold(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.World_Fog][id.ToString()][gold]);
    }
    public static int GetRadarLevel(int id)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.World_Fog][id.ToString()][radar_level]);
    }

}
