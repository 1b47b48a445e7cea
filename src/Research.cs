/// <summary>
/// Reads research config from two tables. Research rows, keyed by research type, give unlock
/// levels, display text and the object a research applies to; GetResearchType scans them to map an
/// object back to its type. Research_Upgrade rows, keyed by upgrade id, give a level's cost, time
/// and reward. GetID scans those rows by type and level and returns -1 when nothing matches, which
/// IsHighest checks for.
/// </summary>
public class Research
{
	public static readonly string research_type = "research_type";
	public static readonly string building_type = "building_type";
	public static readonly string object_type = "object_type";
	public static readonly string object_id = "object_id";
	public static readonly string stronghold_level = "stronghold_level";
	public static readonly string expedition_level = "expedition_level";
    public static readonly string defensive_level = "defensive_level";
    public static readonly string icon = "icon";
    public static readonly string description = "description";
    public static readonly string name = "name";
    public static readonly string des_title = "des_title";
    public static readonly string research_sort = "research_sort";

	public static int GetStrongholdLevel(int researchType)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][stronghold_level]);
	}
    public static int GetResearchSort(int researchType)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][research_sort]);
    }

	public static int GetBuildingType(int researchType)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][building_type]);
	}
	public static int GetObjectType(int researchType)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][object_type]);
	}
	public static int GetObjectID(int researchType)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][object_id]);
	}
	public static int GetExpeditionLevel(int researchType)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][expedition_level]);
	}
	public static int GetDefenseLevel(int researchType)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][defensive_level]);
	}
	public static string GetIcon(int researchType)
	{
		return GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][icon];
	}
    public static string GetDes(int researchType)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][description];
    }
    public static string GetName(int researchType)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][name];
    }
    public static string GetDesTitle(int researchType)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Research][researchType.ToString()][des_title];
    }
    /// <summary>
    /// Searches for the row with object_type 1 and an object_id equal to the army type, so army
    /// type 3 matches object_type 1 with object_id 3.
    /// </summary>
    public static int GetResearchTypeOfArmy(int armyType)
    {
        return GetResearchType(1, armyType);
    }
    public static int GetResearchTypeOfNuqi(int nuqiType)
    {
        return GetResearchType(4, nuqiType);
    }
    /// <summary>
    /// A linear scan that returns the research_type of the first row, in the table's enumeration
    /// order, whose object type and id both match. Every row visited must hold numeric object_type
    /// and object_id cells, or int.Parse throws.
    /// </summary>
    public static int GetResearchType(int type, int objectID)
    {
        ConfigTable table = GameConfig.GeneralConfig[ConfigTableName.Research];
        foreach (var item in table)
        {
            if (type == int.Parse(item.Value[object_type]) && objectID == int.Parse(item.Value[object_id]))
            {
                return int.Parse(item.Value[research_type]);
            }
        }
        // When no row matches, the pair is logged and -1 is returned.
        UnityEngine.Debug.LogError("GetResearchType param err type:" + type + " objectId:" + objectID);
        return -1;
    }
}

/// <summary>
/// Keys and getters for research upgrade rows, each giving a research type and level, looked up by
/// upgrade id.
/// </summary>
public class Research_Upgrade
{
	/// <summary>
	/// Sentinel id that GetID returns when no row has the requested type and level; IsHighest
	/// compares against it.
	/// </summary>
	public static readonly int Highest_ID = -1;
	public static readonly string research_id = "research_id";
	public static readonly string research_type = "research_type";
	public static readonly string research_level = "research_level";
	public static readonly string research_institute_level = "research_institute_level";
	public static readonly string gold = "gold";
	public static readonly string research_time = "research_time";
	public static readonly string award_exp = "award_exp";

	/// <summary>
	/// This static GetType(int) is an overload separate from object.GetType(); it returns the
	/// research_type cell, not a System.Type.
	/// </summary>
	public static int GetType(int id)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research_Upgrade][id.ToString()][research_type]);
	}
	public static int GetLevel(int id)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research_Upgrade][id.ToString()][research_level]);
	}
	public static int GetInstituteLevel(int id)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research_Upgrade][id.ToString()][research_institute_level]);
	}

	public static int GetGold(int id)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research_Upgrade][id.ToString()][gold]);
	}
	public static int GetTime(int id)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research_Upgrade][id.ToString()][research_time]);
	}
	public static int GetAwardExp(int id)
	{
		return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Research_Upgrade][id.ToString()][award_exp]);
	}

	public static bool IsHighest(int id)
	{
		return id == Highest_ID;
	}

	/// <summary>
	/// Scans every row for the first whose research_type and research_level both equal the
	/// arguments and returns its research_id. Asking for level 6 when a type's rows stop at 5
	/// yields Highest_ID.
	/// </summary>
	public static int GetID(int type, int level)
	{
		ConfigTable table = GameConfig.GeneralConfig[ConfigTableName.Research_Upgrade];
		foreach (var item in table)
		{
			if (type == int.Parse(item.Value[research_type]) && level == int.Parse(item.Value[research_level]))
			{
				return int.Parse(item.Value[research_id]);
			}
		}
		return Highest_ID;
	}
    /// <summary>
    /// Finds the row for the same type one level down. For an id at level 3 it calls GetID(type,
    /// 2); at level 1 it asks for level 0, which yields Highest_ID unless a level-0 row exists.
    /// </summary>
    public static int GetPreID(int id)
    {
        int type = GetType(id);
        int level = GetLevel(id);
        int preID = GetID(type, level - 1);
        return preID;
    }
    /// <summary>
    /// True only when the id's research level is exactly 1.
    /// </summary>
    public static bool HasNoPreID(int id)
    {
        int type = GetType(id);
        int level = GetLevel(id);
        return level == 1;
    }
}
