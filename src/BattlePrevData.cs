/*
 * Static store shared by battle setup and battle code: both sides' tactics lists, attacker and
 * defender additions, and rage skill id lists. Setup code fills it, either from live data or from
 * level configuration. Battle code then queries tactics by type and rage ids by army type. Tactics
 * and additions can be written to compact JSON and read back.
 */
using System.Collections.Generic;
using LitJson;

public class BattlePrevData
{
	public static defender_addition mDefencer_addition;
    public static attacker_addition mAttacker_addition;

	public BattlePrevData()
    {

    }

    public static List<tactics_data> mMyTacticsData = null;
	public static List<tactics_data> mEnemyTacticsData = null;

    protected static List<int> mAttacker_lstNuQi	=	new List<int>();
    protected static List<int> mDefencer_lstNuQi	=	new List<int>();


	public static void Destroy() 
	{
		// Clears additions and tactics only; the rage id lists keep their last values.
		mDefencer_addition				= null;
		mAttacker_addition				= null;

		mMyTacticsData					= null;
		mEnemyTacticsData				= null;
	}

	//TacticType tacticyType  the tacticType = MakeUpPower.tacticType
	public static bool ContainsTactics(int tacticyType, bool isNoAI)
	{
		// isNoAI true searches the player's own tactics, false searches the enemy's.
		if (isNoAI)
			return IsContainsTactics(tacticyType, mMyTacticsData);

		return IsContainsTactics(tacticyType, mEnemyTacticsData);
	}

	private	static	bool	IsContainsTactics(int tacType, List<tactics_data> lstTactics)
	{
		// A null or empty list returns false; otherwise the first entry with the matching type
		// ends the search.
		if (lstTactics != null && lstTactics.Count > 0)
		{
			for (int i = 0; i < lstTactics.Count; i++) 
			{
				tactics_data item = lstTactics[i];
				if (item.Tactics_type == tacType)
					return true;
			}
		}
		
		return false;
	}

	public static void SetDefencer_Addition(int castleHP, int towerHP)
	{
		mDefencer_addition = new defender_addition();
		mDefencer_addition.Castle_hp = castleHP;
		mDefencer_addition.Tower_hp = towerHP;
	}

    public static void SetAttacker_Addition(int construction_damage) 
    {
        mAttacker_addition = new attacker_addition();
        mAttacker_addition.Construction_damage = construction_damage;
    }

	public static void SetTacticsData(List<tactics_data> lstDatas1, List<tactics_data> lstDatas2)
	{
		mMyTacticsData = lstDatas1;
		mEnemyTacticsData = lstDatas2;
	}

    //isAI 是否是敌方
    public static int GetNuQiId(CArmyType armyType, bool bAI)
    {
        // bAI true reads the defender's list, false the attacker's.
        List<int> temList = bAI ? mDefencer_lstNuQi : mAttacker_lstNuQi;

        if (temList == null)
            return 0;

        for (int i = 0; i < temList.Count; ++i)
        {
			int lId = temList[i];

            // An id belongs to the army type given by its hundreds part: 305 / 100 = 3 matches
            // army type 3. The first match is returned, and 0 means none, including for a null
            // list.
            if (lId / 100 == (int)armyType)
            {
                return lId;
            }
        }
        return 0;
    }


    public static void SetNuQiIds(List<int> lstAtk, List<int> lstDef)
    {
		// Lists are stored by reference and may be null.
		mAttacker_lstNuQi = lstAtk;
		mDefencer_lstNuQi = lstDef;
    }


	//-----------------------------------模拟战斗---------------------------
	public static void SetPVETacticsData(long level)
	{
		// Builds a fresh enemy list of three entries, Donard, Combined and Garrison, each valued
		// from the Level config row keyed by the level as a string; int.Parse throws if a value is
		// not numeric.
		mEnemyTacticsData = new List<tactics_data>();

		tactics_data data = new tactics_data();
		data.Tactics_type = (int)TacticType.Donard;
		data.Tactics_value = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level][level.ToString()][Level.assist_attack]);
		mEnemyTacticsData.Add(data);
		
		tactics_data data2 = new tactics_data();
		data2.Tactics_type = (int)TacticType.Combined;
		data2.Tactics_value = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level][level.ToString()][Level.combin]);
		mEnemyTacticsData.Add(data2);
		
		tactics_data data3 = new tactics_data();
		data3.Tactics_type = (int)TacticType.Garrison;
		data3.Tactics_value = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level][level.ToString()][Level.garrison]);
		mEnemyTacticsData.Add(data3);
	}

	public static void SetMyTacticsData(List<tactics_data> lstDatas)
	{
		mMyTacticsData = lstDatas;
	}

	public static void	SetPVEDefender_Addition(long level) 
	{
		// The level argument is ignored; the defender bonus is always zero castle and tower HP.
		mDefencer_addition = new defender_addition();
		mDefencer_addition.Castle_hp = 0;
		mDefencer_addition.Tower_hp = 0;
	}
	/********************************战斗数据转成报文*********************************/
	/**
	 * 战术相关
	 * @return
	 * 
	 */	
	public static JsonData TacticstoJsonData()
	{
		// Produces {"m": [...], "e": [...]}; a null list leaves its key out and an empty list
		// writes an empty string instead of an array.
		JsonData returnObj = new JsonData();

		if (mMyTacticsData != null)
		{
			if (mMyTacticsData != null && mMyTacticsData.Count > 0)
				returnObj["m"] = TacticsListToJsonData(mMyTacticsData);
			else 
				returnObj["m"] = new JsonData(string.Empty);
		}
		
		if (mEnemyTacticsData != null)
		{
			if (mEnemyTacticsData != null && mEnemyTacticsData.Count > 0)
				returnObj["e"] = TacticsListToJsonData(mEnemyTacticsData);
			else 
				returnObj["e"] = new JsonData(string.Empty);
		}

		return returnObj;
	}

	/**
	 * 额外的战斗数据
	 * @return
	 * 
	 */	
	public static JsonData AdditionalToJsonData()
	{
		// Produces {"a": {"d": damage}, "d": {"c": castle HP, "t": tower HP}}, with 0 written for
		// any addition that is null.
		JsonData returnObj = new JsonData();

		returnObj["a"] = AttackerAdditionalToJsonData();
		returnObj["d"] = DefencerAdditionalToJsonData();

		return returnObj;
	}

	public static void ParseAdditionalJsonData(JsonData data)
	{
		if (data != null)
		{
			// Reads back the layout of AdditionalToJsonData and always replaces both addition
			// objects with new ones.
			int constructionDamage = int.Parse(data["a"]["d"].ToString());
			SetAttacker_Addition(constructionDamage);

			int dCastleHp = int.Parse(data["d"]["c"].ToString());
			int tCastleHp = int.Parse(data["d"]["t"].ToString());
			SetDefencer_Addition(dCastleHp, tCastleHp);
		}
	}
	
	public static void ParseTacticsJsonData(JsonData data)
	{
		if (data != null)
		{
			// Only the keys present replace a list; an empty string value gives an empty list,
			// because SetTacticsData adds items only for arrays.
			if (data.Keys.Contains("m"))
			{
				mMyTacticsData = new List<tactics_data>();
				SetTacticsData(data["m"], ref mMyTacticsData);
			}
			if (data.Keys.Contains("e"))
			{
				mEnemyTacticsData = new List<tactics_data>();
				SetTacticsData(data["e"], ref mEnemyTacticsData);
			}
		}
	}

	private static JsonData TacticsListToJsonData(List<tactics_data> lst)
	{
		JsonData items = new JsonData();

		for (int i = 0; i < lst.Count; i++)
		{
			tactics_data item	= lst[i];
			JsonData itemData	= new JsonData();

			itemData["t"]		= (long)item.Tactics_type;
			itemData["v"]		= (long)item.Tactics_value;

			items.Add(itemData);
		}

		return items;
	}
	private static void SetTacticsData(JsonData data, ref List<tactics_data> lst)
	{
		if (data.IsArray)
		{
			for (int i = 0; i < data.Count; i++)
			{
				var item	= new tactics_data();
				// The type is narrowed to sbyte, so values outside -128..127 wrap, for example 200
				// becomes -56.
				item.Tactics_type	= (sbyte)int.Parse(data[i]["t"].ToString());
				item.Tactics_value	= int.Parse(data[i]["v"].ToString());
				lst.Add(item);
			}
		}
	}
	private static JsonData AttackerAdditionalToJsonData()
	{
		JsonData jd		= new JsonData();
		jd["d"]			= (long)(mAttacker_addition != null ? mAttacker_addition.Construction_damage : 0);

		return jd;
	}
	private static JsonData DefencerAdditionalToJsonData()
	{
		JsonData jd		= new JsonData();
		jd["c"]			= (long)(mDefencer_addition != null ? mDefencer_addition.Castle_hp : 0);
		jd["t"]			= (long)(mDefencer_addition != null ? mDefencer_addition.Tower_hp : 0);
		
		return jd;
	}

	public static tactics_data GetTacticsData(int type, bool isAI)
	{
		// isAI true looks in the enemy list, false in the player's; both use the same search,
		// which returns the first entry of that type or null.
		tactics_data result = null;

		if (isAI)
		{
			result = GetEnemyTacticsData(mEnemyTacticsData, type);
		}
		else
		{
			result = GetEnemyTacticsData(mMyTacticsData, type);
		}

		return result;
	}
	
	private static tactics_data GetEnemyTacticsData(List<tactics_data> lstDatas, int type) 
	{
		tactics_data mEnemyType = null;
		
		if (lstDatas != null)
		{
			for (int i = 0; i < lstDatas.Count; i++)
			{
				tactics_data data = lstDatas[i];
				if (data.Tactics_type == type)
				{
					mEnemyType = data;
					break;
				}
			}
		}
		
		return mEnemyType;
	}
}
