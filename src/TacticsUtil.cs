/*
 * Reads tactics rows from the Tactics_Template config table. The level list collects levels of one
 * tactics type by scanning the rows. The effect value is looked up by an id built from type and
 * level.
 */
using System.Collections.Generic;
using UnityEngine;

public class TacticsUtil
{
    public static List<int> GetTacticsLevelList(int type)
    {
        bool isDone = false;
        List<int> results = new List<int>();
        ConfigTable tacticsTable = GameConfig.GeneralConfig[ConfigTableName.Tactics_Template];
        // Stops at the end of the first run of rows with this type, so it relies on rows being
        // grouped by type. With row types 1, 1, 2, 1 and type 1, only the first two levels are
        // returned.
        foreach (var line in tacticsTable.Values)
        {
            int t_type = int.Parse(line[Tactics_Template.tactics_type]);
            int t_level = int.Parse(line[Tactics_Template.tactics_level]);
            if (t_type == type)
            {
                isDone = true;
                results.Add(t_level);
            }
            if (isDone && t_type != type)
                break;
        }

        return results;
    }

    public static int GetTacticsEffectValue(int tacticsType, int level)
    {
        int result = 0;
        // Type 3 at level 5 gives key "305"; a missing row or a non-numeric value throws.
        int tacticsId = tacticsType * 100 + level;
        result = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Tactics_Template][tacticsId.ToString()][Tactics_Template.tactics_value]);
        return result;
    }
}
