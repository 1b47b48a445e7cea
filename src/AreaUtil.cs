/*
 * Reads the Area config table by key, returning either the parsed area id or a country name.
 */
using System;
using UnityEngine;


public class AreaUtil
{
    public static int GetAreaID(string key)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Area][key.ToString()][Area_Temp.area_id]);
    }


    public string GetCountry(string key)
    {
        // Only the exact suffix "Ch" selects the Chinese name column; every other language gets
        // the English one.
        if (I2.Loc.ScriptLocalization.Get("Normal/LanguagesSuf").Equals("Ch"))
        {
            return GameConfig.GeneralConfig[ConfigTableName.Area][key.ToString()][Area_Temp.country_name_cn];
        }
        else
        {

            return GameConfig.GeneralConfig[ConfigTableName.Area][key.ToString()][Area_Temp.country_name_en];

        }
    }
}
