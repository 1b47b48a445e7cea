/*
 * Reads the Level_Extension config table, keyed by level id as text, and turns a level's row into
 * enemy info, a team pass-through flag or a BSHandlerArgs2 bundle. ConvertPos is the shared "x,y"
 * parser that the level editor info types also call.
 */
using UnityEngine;
using HoneyComb;
using System.Collections.Generic;
using LitJson;
using System;

public class LevelExUtil
{
    public static E_AInfo GetEnemyInfo(long levelID, int idx)
    {
        E_AInfo info = null;
       
        ConfigTable dict = GameConfig.GeneralConfig[ConfigTableName.Level_Extension];
        if (dict.ContainsKey(levelID.ToString()))
        {
			 // enemy_data holds a JSON array of "x,y:life" strings in which a 0 entry is a
			 // placeholder. The first entry whose hex index equals idx wins, and null is returned
			 // when the level has no row or nothing matches.
			 JsonData rData = JsonMapper.ToObject(new JsonReader(dict[levelID.ToString()][Level_Extension.enemy_data]));
			 for(int i =0;i<rData.Count;i++)
			 {
				string temp_data = rData[i].ToString();
				if(temp_data.Equals("0"))
				{
					continue;
				}
				
				E_AInfo temp_info = new E_AInfo(temp_data);
				if(WorldUtil.GetIndex(temp_info.pos.ToVector3i())== idx)
				{
					info = temp_info;

					break;
				}
			 }
        }
        return info;
    }

    public static bool IsTeamPassThrough(long levelID)
    {
        bool ret = true;
        ConfigTable dict = GameConfig.GeneralConfig[ConfigTableName.Level_Extension];
        if (dict.ContainsKey(levelID.ToString()))
        {
            // A level with no row counts as pass-through. bool.Parse throws unless the stored text
            // is true or false, in any letter case.
            ret = bool.Parse(dict[levelID.ToString()][Level_Extension.is_temamthrough]);
        }
        return ret;
    }

    public static BSHandlerArgs2 GetArgs2(long levelID)
    {

        ConfigTable dict = GameConfig.GeneralConfig[ConfigTableName.Level_Extension];
        if (dict.ContainsKey(levelID.ToString()))
        {
            string szPos = dict[levelID.ToString()][Level_Extension.retreat_pos];
            bool bPassThrough = bool.Parse(dict[levelID.ToString()][Level_Extension.is_temamthrough]);
            string szEnemy = dict[levelID.ToString()][Level_Extension.enemy_data];
            BSHandlerArgs2 info = new BSHandlerArgs2(ConvertPos(szPos).ToVector3i(), bPassThrough, ParseEnemyConf(szEnemy));
            return info;
        }
        return null;
    }

    private static Dictionary<Vector2i, int> ParseEnemyConf(string szEnemy)
    {
        Dictionary<Vector2i, int> dict = null;
        // Only null, empty or the exact text [0] yield null. Every other entry must contain a
        // colon, and a position listed twice makes Dictionary.Add throw.
        if (!string.IsNullOrEmpty(szEnemy) && !szEnemy.Equals("[0]"))
        {
            dict = new Dictionary<Vector2i, int>();
            List<string> v = JsonMapper.ToObject<List<string>>(szEnemy);
            for (int i = 0; i < v.Count; i++)
            {
                string[] arr = v[i].Split(':');
                Vector2i pos = ConvertPos(arr[0]);
                int lifeVal = int.Parse(arr[1]);
                dict.Add(pos, lifeVal);
            }
        }

        return dict;
    }

    public static Vector2i ConvertPos(string sz)
    {
        Vector2i ret = Vector2i.zero;
       
        string[] szArr = sz.Split(',');
        // Text without a comma leaves (0,0), and extra parts are ignored, so "3,-2,7" gives
        // (3,-2).
        if (szArr.Length > 1)
        {
            ret.x = int.Parse(szArr[0]);
            ret.y = int.Parse(szArr[1]);
        }
		return ret;
    }
}
