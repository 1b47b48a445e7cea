/*
 * Models one editable row of the Level_Extension table and writes the whole table back to
 * level_extension.json. A_AInfo and E_AInfo parse and print the colon-separated attacker and enemy
 * strings. Level_ExItem gathers them with the retreat position, pass-through flag and level name,
 * and turns them into JSON. LevelExtensionTool.Save rebuilds every existing row as a Level_ExItem,
 * puts the edited item in place of the row with the same level name or appends it, and rewrites
 * the file.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;
using HoneyComb;

public class A_AInfo
{
    public bool valid = false;
    public long objID = 0;
    public force_class fclass = force_class.OWN_FORCE;
    public Vector2i pos = Vector2i.zero;
    public A_AInfo()
    {
    }

    /// <summary>
    /// Expects "objID:force:x,y", so "5001:1:3,4" gives objID 5001, force 1 and pos (3,4). With
    /// fewer than three parts, such as the 0 placeholder, valid stays false and the defaults
    /// remain.
    /// </summary>
    public A_AInfo(string sz)
    {
        string[] arr = sz.Split(':');
        if (arr.Length > 2)
        {
            valid = true;
            objID = long.Parse(arr[0]);
            fclass = (force_class)(int.Parse(arr[1]));
            pos = LevelExUtil.ConvertPos(arr[2]);
        }
    }

    public string ConvertToStr()
    {
        // Produces the same layout the string constructor reads, so the two round-trip.
        string v = string.Format("{0}:{1}:{2},{3}", objID, (int)fclass, pos.x, pos.y);

        return v;
    }
}


public class E_AInfo
{
    public bool valid = false;
    public Vector2i pos = Vector2i.zero;
    public int plife = 100;

    public E_AInfo() { }

    public E_AInfo(Vector2i pos, int plife)
    {
        this.valid = true;
        this.pos = pos;
        this.plife = plife;
    }

    /// <summary>
    /// Expects "x,y:life", so "2,5:80" gives pos (2,5) and plife 80. With fewer than two parts,
    /// valid stays false and plife keeps 100.
    /// </summary>
    public E_AInfo(string sz)
    {
        string[] arr = sz.Split(':');
        if (arr.Length > 1)
        {
            this.valid = true;
            pos = LevelExUtil.ConvertPos(arr[0]);
            plife = int.Parse(arr[1]);
        }
    }

    public string ConverToStr()
    {
        string v = string.Format("{0},{1}:{2}",pos.x,pos.y,plife);
        return v;
    }
}

public class Level_ExItem
{
    public long level_id = -1;
    public List<A_AInfo> armys = new List<A_AInfo>();
    public List<E_AInfo> enemy_data = new List<E_AInfo>();
    /// <summary>
    /// (-10000, -10000) marks an unset retreat position, and IsValid treats any other value as
    /// content.
    /// </summary>
    public Vector2i retreat_pos = new Vector2i(-10000, -10000);
    public bool isTeamThrough = true;
    public string levelName = string.Empty;
    public Level_ExItem() { }

    public bool IsValid()
    {
        // Valid means a non-empty level name plus at least one value that differs from its
        // default: an attacker, an enemy, a set retreat position or pass-through turned off.
        return (armys.Count > 0 || enemy_data.Count > 0 || (retreat_pos.x != -10000 || retreat_pos.y != -10000) || isTeamThrough == false)
            && levelName.Length > 0;
    }

    public string[] GetAttackersInfo() { 
        List<string> v = new List<string>();
        for (int i = 0; i < armys.Count; i++)
	    {
		    v.Add(armys[i].ConvertToStr());
	    }
        return v.ToArray();
    }

    public string[] GetEnemysInfo() {
        List<string> v = new List<string>();

        for (int i = 0; i < enemy_data.Count; i++)
        {
            v.Add(enemy_data[i].ConverToStr());
        }
        return v.ToArray();
    }

    public JsonData ToData()
    {
        JsonData va = new JsonData();
        va[Level_Extension.level_id] = level_id;
        va[Level_Extension.armys] = new JsonData();
        va[Level_Extension.armys].SetJsonType(JsonType.Array);
        // Invalid entries are written as 0 and an empty list as a single 0, so the stored arrays
        // are never empty. Reading a 0 back builds an invalid info, which ToData writes as 0
        // again.
        if (armys.Count > 0)
        {
            for (int i = 0; i < armys.Count; i++)
            {
                if (armys[i].valid)
                {
                    va[Level_Extension.armys].Add(armys[i].ConvertToStr());
                }else{
                    va[Level_Extension.armys].Add(0);
                }
            }
        }
        else
        {
            va[Level_Extension.armys].Add(0);
        }

        va[Level_Extension.enemy_data] = new JsonData();
        va[Level_Extension.enemy_data].SetJsonType(JsonType.Array);
        if (enemy_data.Count > 0)
        { 
            for (int i = 0; i < enemy_data.Count; i++)
            {
                if (enemy_data[i].valid)
                {
                    va[Level_Extension.enemy_data].Add(enemy_data[i].ConverToStr());
                }
                else
                {
                    va[Level_Extension.enemy_data].Add(0);
                }
            }
        }
        else
        {
            va[Level_Extension.enemy_data].Add(0);
        }
       
        // Stored as "x,y" text, the form LevelExUtil.ConvertPos parses.
        va[Level_Extension.retreat_pos] = string.Format("{0},{1}",retreat_pos.x,retreat_pos.y);
        va[Level_Extension.is_temamthrough] = isTeamThrough;

        va[Level_Extension.level_name] = levelName;
        return va;
    }

}

public class LevelExtensionTool
{
    public static long FindLevelByName(string name)
    {
        // -2 is returned when no row carries this name. Rows lacking a level_name column are
        // skipped, and because the loop has no break, the key of the last matching row wins.
        long val = -2;

        ConfigTable dict = GameConfig.GeneralConfig[ConfigTableName.Level_Extension];
        foreach (var v in dict)
        {
			if(!v.Value.ContainsKey(Level_Extension.level_name))
				continue;
	     	string ln = v.Value[Level_Extension.level_name];
			if(string.Equals(ln, name)){
				val = long.Parse(v.Key);
				
			}
        }

	    return val;
    }

    public static void  Save(ref Level_ExItem item)
    {
        if (item!= null && item.IsValid())
        {
            // A new level gets id 1000000 plus the number of rows already in the table, so with
            // five existing rows it becomes 1000005.
            long defaultBeginStartId = 1000000;
            List<Level_ExItem> items = new List<Level_ExItem>();
            ConfigTable dict = GameConfig.GeneralConfig[ConfigTableName.Level_Extension];
			bool findOut = false;
			long keyid = FindLevelByName(item.levelName);
            foreach (var v in dict)
            {
				long cid = long.Parse(v.Key);
				// The row whose key equals the id found by name is replaced by the edited item,
				// which takes over that key. Every other row is parsed back from its stored text.
				if(keyid == cid){
					findOut = true;
					item.level_id = keyid;
					items.Add(item);
				}else{
	                Level_ExItem lv = new Level_ExItem();
    	            lv.level_id = long.Parse(v.Key);
        	        JsonData rData = JsonMapper.ToObject(new JsonReader(v.Value[Level_Extension.armys]));

            	    for (int i = 0; i < rData.Count; i++)
                	{
                    	lv.armys.Add(new A_AInfo(rData[i].ToString()));
                	}

                	rData = JsonMapper.ToObject(new JsonReader(v.Value[Level_Extension.enemy_data]));
                	for (int i = 0; i < rData.Count; i++)
                	{
	                    lv.enemy_data.Add(new E_AInfo(rData[i].ToString()));
    	            }
        	        lv.retreat_pos = LevelExUtil.ConvertPos(v.Value[Level_Extension.retreat_pos]);
           	     	lv.isTeamThrough = bool.Parse(v.Value[Level_Extension.is_temamthrough]);
					// Rows without a level_name column keep an empty name.
					if(v.Value.ContainsKey(Level_Extension.level_name))
						lv.levelName = v.Value[Level_Extension.level_name];
            	    items.Add(lv);
				}
            }

			if(!findOut)
			{
				item.level_id = defaultBeginStartId + items.Count;
				items.Add(item);
			}

			string ea = PathConst.GetFullPath("Config/ConfigData/level_extension.json");

			JsonData allData = new JsonData();
			allData.SetJsonType(JsonType.Array);
			for (int i = 0; i < items.Count; i++)
			{
				allData.Add(items[i].ToData());
			}

			// All rows, the edited one included, go to the file as one JSON array in UTF-8.
			FileHelper.WriteStream (ea, allData.ToJsonRaw (), 
			                        System.Text.Encoding.UTF8);
        }
    }
}
