/*
 * Builds per-army-type level lists and option labels from the Army config table for dropdown
 * queries. Each getter calls InitSet first, which fills the static dictLevelInfo only on its first
 * call, and later calls return the same cached lists. Rows are grouped by consecutive runs of
 * army_type, so a type that reappears after another type gets a fresh entry without its earlier
 * rows. Getters return 0 or null for types that have no rows.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

/// <summary>
/// 军团下拉查询工具类
/// </summary>
public class ArmyInspectorInfo
{
    public int minLevel;
    public int maxLevel;

    public List<int> lstLevels = new List<int>();
    public List<string> lstLevelsOption = new List<string>();

    public List<int> lstAngers = new List<int>();
    public List<string> lstAngersOption = new List<string>();

    /// <summary>
    /// Add skips duplicates, but InitSet appends to lstLevels directly, so a level repeated in the
    /// table stays repeated in the list.
    /// </summary>
    public void Add(int level)
    {
        if (!lstLevels.Contains(level))
        {
            this.lstLevels.Add(level);
        }
    }

    public void SetMinLevel(int level)
    {
        this.minLevel = level;
    } 
	
	public void SetMaxLevel(int level)
    {
        this.maxLevel = level;
    }
}

public class ArmyInspectorUtil
{
    /// <summary>
    /// This flag is set before the table is read, so an exception while parsing leaves the
    /// dictionary partly filled and later calls do not retry.
    /// </summary>
    public static bool mbInit = false;
    public static Dictionary<CArmyType, ArmyInspectorInfo> dictLevelInfo =
                    new Dictionary<CArmyType, ArmyInspectorInfo>();
   

    public static void InitSet()
    {
        if (!mbInit)
        {
            mbInit = true;
			int maxLevel = 0;
			int minLevel = 100;
            int type = 0;

            var config = GameConfig.GeneralConfig[ConfigTableName.Army];
            foreach (ConfigRow row in config.Values)
            {
                int armyType = int.Parse(row[Army_Temp.army_type]);
                int armyLevel = int.Parse(row[Army_Temp.army_level]);

                if (type != armyType)
                {
                    // A type of 0 means no group has started yet, so the first row has no previous
                    // group to close.
                    if (type != 0)
                    {
                        dictLevelInfo[(CArmyType)type].SetMinLevel(minLevel);
                        dictLevelInfo[(CArmyType)type].SetMaxLevel(maxLevel);
                        maxLevel = 0;
						minLevel = 100;
                    }

                    type = armyType;
                    dictLevelInfo[(CArmyType)type] = new ArmyInspectorInfo();
                }
                if (type == armyType)
                {
                    // Each level becomes a label made of the number plus a fixed suffix. The anger
                    // lists get the same values as the level lists.
                    string strOption =armyLevel+ "级";
                    dictLevelInfo[(CArmyType)type].lstLevels.Add(armyLevel);
                    dictLevelInfo[(CArmyType)type].lstAngers.Add(armyLevel);
                    dictLevelInfo[(CArmyType)type].lstAngersOption.Add(strOption);
                    dictLevelInfo[(CArmyType)type].lstLevelsOption.Add(strOption);
					
					// These branches track the running minimum and maximum. For levels 3, 1, 5 the
					// pair goes (3,3), then (1,3), then (1,5).
					if(armyLevel > maxLevel)
					{
						if(armyLevel < minLevel)
							minLevel = armyLevel;
						maxLevel = armyLevel;
					}
					else
					{
						if(armyLevel < minLevel)
							minLevel = armyLevel;
					}
					// Writing min and max after every row keeps the last type correct, because the
					// loop never closes the final group.
					dictLevelInfo[(CArmyType)type].SetMinLevel(minLevel);
					dictLevelInfo[(CArmyType)type].SetMaxLevel(maxLevel);
                }
            }
        }
    }

    public static int GetArmyMaxLevel(CArmyType type)
    {
        InitSet();
        if (dictLevelInfo.ContainsKey(type))
            return dictLevelInfo[type].maxLevel;
        return 0;
    }

	public static int GetArmyMinLevel(CArmyType type) 
	{
		InitSet();
		if (dictLevelInfo.ContainsKey(type))
			return dictLevelInfo[type].minLevel;
		return 0;
	}

    public static List<int> GetArmyLevelList(CArmyType type)
    {
        InitSet();
        if (dictLevelInfo.ContainsKey(type))
            return dictLevelInfo[type].lstLevels;
        return null;
    }
    public static List<string> GetArmyLevelListOption(CArmyType type)
    {
        InitSet();
        if (dictLevelInfo.ContainsKey(type))
            return dictLevelInfo[type].lstLevelsOption;
        return null;
    }

    public static List<int> GetArmyAngerLevel(CArmyType type)
    {
        InitSet();
        if (dictLevelInfo.ContainsKey(type))
            return dictLevelInfo[type].lstAngers;
        return null;
    }


    /// <summary>
    /// This getter returns a new array on each call, while the other getters hand out the cached
    /// list itself.
    /// </summary>
    public static string[] GetArmyAngerLevelOption(CArmyType type)
    {
        InitSet();
        if (dictLevelInfo.ContainsKey(type))
            return dictLevelInfo[type].lstAngersOption.ToArray();
        return null;
    }


}
