/*
 * Reads steps of the Newbie_Guide table by guide id, each getter indexing the row keyed by the
 * id's decimal text. Numeric cells are parsed, and the type and arrowdir values are cast to
 * Guide.GuideArrowType and Guide.ArrowDir without range checks. The scene, name and two param
 * cells are returned as raw text for callers to interpret.
 */
using UnityEngine;

public class Newbie_Guide
{
    public static readonly string id = "id";
    public static readonly string task = "task";
    public static readonly string scene = "scene";
    public static readonly string mask = "mask";
    public static readonly string name = "name";
    public static readonly string type = "type";
    public static readonly string arrowdir = "arrowdir";
    public static readonly string param1 = "param1";
    public static readonly string param2 = "param2";

    /// <summary>
    /// Parses with uint.Parse, so a negative or non-numeric task cell throws.
    /// </summary>
    public static uint GetTaskID(uint id)
    {
        return uint.Parse(GameConfig.GeneralConfig[ConfigTableName.Newbie_Guide][id.ToString()][task]);
    }
    public static string GetSceneID(uint id)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Newbie_Guide][id.ToString()][scene];
    }
    public static Guide.GuideArrowType GetType(uint id)
    {
        int a = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Newbie_Guide][id.ToString()][type]);
        return (Guide.GuideArrowType)a;
    }
    /// <summary>
    /// Any non-zero mask cell, negative values included, gives true; only 0 gives false.
    /// </summary>
    public static bool Mask(uint id)
    {
        int a = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Newbie_Guide][id.ToString()][mask]);
        return !(a == 0);
    }
    public static Guide.ArrowDir GetArrowDir(uint id)
    {
        int a = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Newbie_Guide][id.ToString()][arrowdir]);
        return (Guide.ArrowDir)a;
    }

    public static string GetName(uint id)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Newbie_Guide][id.ToString()][name];
    }
    public static string GetParam1(uint id)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Newbie_Guide][id.ToString()][param1];
    }
    public static string GetParam2(uint id)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Newbie_Guide][id.ToString()][param2];
    }

}
