/*
 * Reads per-level numbers from the Level_Exp table. GetExp and GetAttackCost look up the row keyed
 * by the level's decimal text and parse the exp or attack_cost cell, so level 5 reads row "5".
 */
using UnityEngine;

public class Level_Exp
{
    public static readonly string level = "level";
    public static readonly string exp = "exp";
    public static readonly string gold_param = "gold_param";
    public static readonly string wood_param = "wood_param";
    public static readonly string stone_param = "stone_param";
    public static readonly string attack_cost = "attack_cost";

    public static int GetAttackCost(int level)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level_Exp][level.ToString()][attack_cost]);
    }

    public static int GetExp(int level)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level_Exp][level.ToString()][exp]);
    }
}
