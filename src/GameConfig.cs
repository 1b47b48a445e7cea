/*
 * Turns the raw JSON text of the general config tables into keyed row tables, then fills the typed
 * GameConfigs tables. LoadConfigs walks each table name in GameConfigSource.GeneralTables and
 * parses it with ReadTable into the shared static data. It then passes one GeneralConfigReader to
 * Config.Instance.Set for each typed class. GameConfigSource must fill GeneralTables first. The
 * _isLoaded flag limits loading to one pass until ClearConfigs resets it.
 */
using System.Collections.Generic;
using System.IO;
using System;
using GameConfigs;
public class GameConfig
{
    static bool _isLoaded = false;
    /// <summary>
    /// Matches the first "{"name":value" pair in a row's JSON; quotes around the value are
    /// optional, and the value stops at a quote, comma or brace. For
    /// {"facade_id":101,"name":"tree"} this gives name "facade_id" and value "101".
    /// </summary>
    static System.Text.RegularExpressions.Regex _r = new System.Text.RegularExpressions.Regex(@"{\""(?<name>[^\""{}]+)\"":[\""]{0,1}(?<value>[^\"",{}]+)[\""]{0,1}"); 
    static GeneralConfig data = new GeneralConfig();
    static Dictionary<string, string> tablesPath = new Dictionary<string, string>();

    public static GeneralConfig GeneralConfig
    {
        get
        {
            // Loads lazily on first read, except in the Windows editor, where the collection stays
            // empty unless something else has already filled it.
            if (data.Count <= 0)
            {
                if (UnityEngine.Application.platform != UnityEngine.RuntimePlatform.WindowsEditor)
                {
                    LoadConfigs();
                }
            }
            return data;
        }
    }

    static bool AddTable(string name, string path)
    {
        if (!tablesPath.ContainsKey(name))
        {
            tablesPath.Add(name, path);
            return true;
        }
        return false;
    }

    public static void ClearConfigs()
    {
        // Resetting the flag lets the next LoadConfigs call parse every table again.
        _isLoaded = false;
        data.Clear();
    }

    public static void LoadConfigs()
    {
        float startTime = UnityEngine.Time.realtimeSinceStartup;
        if (_isLoaded)
        {
            return;
        }

        // The flag is set before any table is parsed, so a table that fails is not retried until
        // ClearConfigs runs.
        _isLoaded = true;

        GeneralConfigReader source = new GeneralConfigReader();
        foreach (var path in GameConfigSource.GeneralTables.Keys)
        {
            // Tables already parsed with a non-null entry are skipped; only new names are read
            // from the source text.
            if (!data.ContainsKey(path) || data[path] == null)
            {
                var jsonText = source.GetConfigText(path);
                ReadTable(path, jsonText);
            }
        }
        LoadNewConfig(source);

        LogDebug.Log("读取配置耗时 === " + (UnityEngine.Time.realtimeSinceStartup - startTime));
    }

    static string GetFirstFieldName(string jsonText)
    {
        var m = _r.Match(jsonText);
        if (m.Success)
        {
            return m.Groups["name"].Value;
        }
        return string.Empty;
    }

    static string GetFirstFieldValue(string jsonText)
    {
        var m = _r.Match(jsonText);
        if (m.Success)
        {
            return m.Groups["value"].Value;
        }
        return string.Empty;
    }

    //加载josn表
    static void LoadNewConfig(GameConfigs.IConfigReader reader)
    {
        // Each Set call gets the same reader, which serves raw text from
        // GameConfigSource.GeneralTables by table name.
        UnityEngine.Debug.Log("load new table");
        GameConfigs.Config.Instance.Set<GameConfigs.Building>(reader);
        GameConfigs.Config.Instance.Set<GameConfigs.BuildingType>(reader);
        GameConfigs.Config.Instance.Set<GameConfigs.City>(reader);
        GameConfigs.Config.Instance.Set<GameConfigs.ObjectPerform>(reader);
        GameConfigs.Config.Instance.Set<GameConfigs.ArmyType>(reader);
        GameConfigs.Config.Instance.Set<GameConfigs.Army>(reader);
        GameConfigs.Config.Instance.Set<GameConfigs.BlockType>(reader);
        GameConfigs.Config.Instance.Set<GameConfigs.TodoList>(reader);
        GameConfigs.Config.Instance.Set<GameConfigs.TerrainType>(reader);
        GameConfigs.Config.Instance.Set<GameConfigs.Buy>(reader);
    }

    /// <summary>
    /// Expects a JSON array of row objects. Each row is keyed by the value of its first field, so
    /// the column order in the file decides the key.
    /// </summary>
    static bool ReadTable(string name, string context)
    {
        try
        {
            ConfigTable ct = new ConfigTable(name);
            LitJson.JsonData jo = LitJson.JsonMapper.ToObject(context);
            for (int i = 0; i < jo.Count; ++i)
            {
                LitJson.JsonData row = jo[i];
                string json = row.ToJson();
                string key = GetFirstFieldValue(json);
                var iStr = row.GetObject();
                var dic = new System.Collections.Generic.Dictionary<string, LitJson.JsonData>();
                foreach (var s in iStr)
                {
                    dic.Add(s.Key, s.Value);
                }
                // A duplicate key drops the whole table: false is returned before data[name] is
                // assigned.
                if (ct.ContainsKey(key))
                {
                    LogDebug.LogError(name +" read error!");
                    LogDebug.LogError("key:" + key + "  duplicate definition");
                    return false;
                }
                ct[key] = new ConfigRow(key, dic);
                ct[key].table_name = name;
            }
            data[name] = ct;
            return true;
        }
        catch (IOException e)
        {
            throw e;
        }
        catch (Exception e)
        {
            LogDebug.LogError(name +" loaded error" + e.ToString());
            return false;
        }
    }
}
