/*
 * Loads the raw text of every config table into per-category dictionaries keyed by bare table
 * name. It has three routes: the LoadLocalTables coroutine fetches files one by one with WWW,
 * LoadWWWConfigs reads them from an asset bundle, and LoadConfigs requests them in one Asset.Load
 * batch. Each route walks five name lists (general, music, language, PVE, other) in the same order
 * and stores each text through its Add*Tables helper. localLoaded and isConfigsLoaded are set to
 * signal completion. GameConfig later parses GeneralTables.
 */
using System.Collections.Generic;
using System.Collections;

public class GameConfigSource
{
    public static bool localLoaded = false;
    public static Dictionary<string, string> GeneralTables { get; set; }

    public static Dictionary<string, string> OtherTables { get; set; }

    public static Dictionary<string, string> AudioTables { get; set; }

    public static Dictionary<string, string> PVETables { get; set; }

    public static Dictionary<string, string> LanTable { get; set; }

    public static string GetLocalURL(string subPath = "", string extension = "json")
    {
        string url = PathConst.OSStreamingAssetsPath() + "Config/ConfigData/" + subPath + "{0}." + extension;

        if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.Android)
        {
            url = "jar:file://" + UnityEngine.Application.dataPath + "!/assets/Config/ConfigData/" + subPath + "{0}." + extension;
        }
        else if (UnityEngine.Application.platform == UnityEngine.RuntimePlatform.IPhonePlayer)
        {
            url = "file://" + url;
        }
        else
        {
            url = "file:///" + url;
        }
        return url;
    }

    /// <summary>
    /// Also returns a format string with a {0} slot, but as a relative resource path. LoadConfigs
    /// uses the formatted path as the key for both Asset.Load and Asset.Get.
    /// </summary>
    public static string GetResouceURL(string subPath = "", string extension = "json")
    {
        return "Config/ConfigData/" + subPath + "{0}." + extension;
    }

    /// <summary>
    /// Callers run this as a coroutine and poll localLoaded, which is false for the whole run and
    /// becomes true only after all five lists are read. Files are fetched one after another, never
    /// in parallel.
    /// </summary>
    public static IEnumerator LoadLocalTables()
    {
        localLoaded = false;
        UnityEngine.WWW www = null;
        string url = string.Empty;
        for (int i = 0; i < ConfigTableName.name_list.Count; i++)
        {
            url = string.Format(GetLocalURL(ConfigTableName.SubPath, "json"), ConfigTableName.name_list[i]);
            if (!string.IsNullOrEmpty(url))
            {
                // The using block disposes the request once its text has been copied and stored.
                using (www = new UnityEngine.WWW(url))
                {
                    // Yields once per frame until the request finishes, so the main thread is
                    // never blocked.
                    while (!www.isDone)
                    {
                        yield return null;
                    }
                    string context = www.text;
                    AddGameTables(ConfigTableName.name_list[i], context);
                }
            }
        }

        for (int i = 0; i < MusicConfigs.name_list.Count; i++)
        {
            url = string.Format(GetLocalURL(MusicConfigs.SubPath, "json"), MusicConfigs.name_list[i]);
            if (!string.IsNullOrEmpty(url))
            {
                using (www = new UnityEngine.WWW(url))
                {
                    while (!www.isDone)
                    {
                        yield return null;
                    }
                    string context = www.text;
                    AddAudioTables(MusicConfigs.name_list[i], context);
                }
            }
        }

        for (int i = 0; i < LanConfigs.name_list.Count; i++)
        {
            // Language tables are the only category read as csv files; all others are json.
            url = string.Format(GetLocalURL(LanConfigs.SubPath, "csv"), LanConfigs.name_list[i]);
            if (!string.IsNullOrEmpty(url))
            {
                using (www = new UnityEngine.WWW(url))
                {
                    while (!www.isDone)
                    {
                        yield return null;
                    }
                    string context = www.text;
                    AddLanTables(LanConfigs.name_list[i], context);
                }
            }
        }

        for (int i = 0; i < PVEConfigs.name_list.Count; i++)
        {
            url = string.Format(GetLocalURL(PVEConfigs.SubPath, "json"), PVEConfigs.name_list[i]);
            if (!string.IsNullOrEmpty(url))
            {
                using (www = new UnityEngine.WWW(url))
                {
                    while (!www.isDone)
                    {
                        // The text is stored under the bare table name from the list, not under
                        // the URL.
                        yield return null;
                    }
                    string context = www.text;
                    AddPVETables(PVEConfigs.name_list[i], context);
                }
            }
        }

        for (int i = 0; i < OtherConfigs.name_list.Count; i++)
        {
            url = string.Format(GetLocalURL(OtherConfigs.SubPath, "json"), OtherConfigs.name_list[i]);
            if (!string.IsNullOrEmpty(url))
            {
                using (www = new UnityEngine.WWW(url))
                {
                    while (!www.isDone)
                    {
                        yield return null;
                    }
                    string context = www.text;
                    AddOtherTables(OtherConfigs.name_list[i], context);
                }
            }
        }

        localLoaded = true;
    }


    /// <summary>
    /// Assets are looked up in the bundle by bare table name. A missing or empty asset throws
    /// ArgumentException and stops the loop. Tables stored before that point stay in their
    /// dictionaries.
    /// </summary>
    public static void LoadWWWConfigs(UnityEngine.WWW config)
    {
        string tableName = string.Empty;
        string context = string.Empty;
        for (int i = 0; i < ConfigTableName.name_list.Count; i++)
        {
            tableName = ConfigTableName.name_list[i];
            UnityEngine.TextAsset asset = config.assetBundle.Load(tableName) as UnityEngine.TextAsset;
            if (asset == null || asset.text.Equals(string.Empty))
            {
                throw new System.ArgumentException("can't find config: " + tableName + " from assetbundle");
            }
            context = asset.text;
            AddGameTables(tableName, context);
        }

        for (int i = 0; i < MusicConfigs.name_list.Count; i++)
        {
            tableName = MusicConfigs.name_list[i];
            UnityEngine.TextAsset asset = config.assetBundle.Load(tableName) as UnityEngine.TextAsset;
            if (asset == null || asset.text.Equals(string.Empty))
            {
                throw new System.ArgumentException("can't find config: " + tableName + " from assetbundle");
            }
            context = asset.text;
            AddAudioTables(tableName, context);
        }

        for (int i = 0; i < LanConfigs.name_list.Count; i++)
        {
            tableName = LanConfigs.name_list[i];
            UnityEngine.TextAsset asset = config.assetBundle.Load(tableName) as UnityEngine.TextAsset;
            if (asset == null || asset.text.Equals(string.Empty))
            {
                throw new System.ArgumentException("can't find config: " + tableName + " from assetbundle");
            }
            context = asset.text;
            AddLanTables(tableName, context);
        }

        for (int i = 0; i < PVEConfigs.name_list.Count; i++)
        {
            tableName = PVEConfigs.name_list[i];
            UnityEngine.TextAsset asset = config.assetBundle.Load(tableName) as UnityEngine.TextAsset;
            if (asset == null || asset.text.Equals(string.Empty))
            {
                throw new System.ArgumentException("can't find config: " + tableName + " from assetbundle");
            }
            context = asset.text;
            AddPVETables(tableName, context);
        }

        for (int i = 0; i < OtherConfigs.name_list.Count; i++)
        {
            tableName = OtherConfigs.name_list[i];
            UnityEngine.TextAsset asset = config.assetBundle.Load(tableName) as UnityEngine.TextAsset;
            if (asset == null || asset.text.Equals(string.Empty))
            {
                throw new System.ArgumentException("can't find config: " + tableName + " from assetbundle");
            }
            context = asset.text;
            AddOtherTables(tableName, context);
        }
    }

    /// <summary>
    /// Set only by the LoadConfigs callback and never reset there, so a second LoadConfigs call
    /// leaves it true while the reload runs.
    /// </summary>
    public static bool isConfigsLoaded;
    private static float startTime;
    public static bool IsConfigLoaded()
    {
        return isConfigsLoaded;
    }

    /// <summary>
    /// Builds one resource path per table and sends them all in a single Asset.Load request. The
    /// delegate passed to Asset.Load reads each asset back with Asset.Get, using the same path.
    /// </summary>
    public static void LoadConfigs()
    {
        startTime = UnityEngine.Time.realtimeSinceStartup;
        string tableName = string.Empty;
        string context = string.Empty;
        string url = string.Empty;

        //通用表
        List<string> allConfigList = new List<string>();
        // Each category keeps its own path list, built in the same order as its name list. So
        // index i in the callback maps the path back to name_list[i], which becomes the dictionary
        // key.
        List<string> configTableList = new List<string>();
        for (int i = 0; i < ConfigTableName.name_list.Count; i++)
        {
            url = string.Format(GetResouceURL(ConfigTableName.SubPath, "json"), ConfigTableName.name_list[i]);
            allConfigList.Add(url);
            configTableList.Add(url);
        }

        //音频表
        List<string> musicConfigsList = new List<string>();
        for (int i = 0; i < MusicConfigs.name_list.Count; i++)
        {
            url = string.Format(GetResouceURL(MusicConfigs.SubPath, "json"), MusicConfigs.name_list[i]);
            allConfigList.Add(url);
            musicConfigsList.Add(url);
        }

        //语言表
        List<string> lanConfigsList = new List<string>();
        for (int i = 0; i < LanConfigs.name_list.Count; i++)
        {
            url = string.Format(GetResouceURL(LanConfigs.SubPath, "csv"), LanConfigs.name_list[i]);
            allConfigList.Add(url);
            lanConfigsList.Add(url);
        }

        //PVE
        List<string> PVEConfigsList = new List<string>();
        for (int i = 0; i < PVEConfigs.name_list.Count; i++)
        {
            url = string.Format(GetResouceURL(PVEConfigs.SubPath, "json"), PVEConfigs.name_list[i]);
            allConfigList.Add(url);
            PVEConfigsList.Add(url);
        }

        //其他表
        List<string> OtherConfigsList = new List<string>();
        for (int i = 0; i < OtherConfigs.name_list.Count; i++)
        {
            url = string.Format(GetResouceURL(OtherConfigs.SubPath, "json"), OtherConfigs.name_list[i]);
            allConfigList.Add(url);
            OtherConfigsList.Add(url);
        }

        // tableName and context are captured by the delegate, so the locals are reused for every
        // table inside it.
        Asset.Load(allConfigList, delegate ()
        {
            for (int i = 0; i < configTableList.Count; i++) //通用表
            {
                tableName = configTableList[i];
                UnityEngine.TextAsset asset = Asset.Get<UnityEngine.TextAsset>(tableName);
                // A missing or empty asset throws inside the callback. That skips the remaining
                // tables and leaves isConfigsLoaded unchanged.
                if (asset == null || asset.text.Equals(string.Empty))
                {
                    throw new System.ArgumentException("can't find config: " + tableName + " from assetbundle");
                }
                context = asset.text;
                AddGameTables(ConfigTableName.name_list[i], context);
            }

            for (int i = 0; i < musicConfigsList.Count; i++) //音频表
            {
                tableName = musicConfigsList[i];
                UnityEngine.TextAsset asset = Asset.Get<UnityEngine.TextAsset>(tableName);
                if (asset == null || asset.text.Equals(string.Empty))
                {
                    throw new System.ArgumentException("can't find config: " + tableName + " from assetbundle");
                }
                context = asset.text;
                AddAudioTables(MusicConfigs.name_list[i], context);
            }

            for (int i = 0; i < lanConfigsList.Count; i++) //语言表
            {
                tableName = lanConfigsList[i];
                UnityEngine.TextAsset asset = Asset.Get<UnityEngine.TextAsset>(tableName);
                if (asset == null || asset.text.Equals(string.Empty))
                {
                    throw new System.ArgumentException("can't find config: " + tableName + " from assetbundle");
                }
                context = asset.text;
                AddLanTables(LanConfigs.name_list[i], context);
            }

            for (int i = 0; i < PVEConfigsList.Count; i++) //PVE
            {
                tableName = PVEConfigsList[i];
                UnityEngine.TextAsset asset = Asset.Get<UnityEngine.TextAsset>(tableName);
                if (asset == null || asset.text.Equals(string.Empty))
                {
                    throw new System.ArgumentException("can't find config: " + tableName + " from assetbundle");
                }
                context = asset.text;
                AddPVETables(PVEConfigs.name_list[i], context);
            }

            for (int i = 0; i < OtherConfigsList.Count; i++) //其他表
            {
                tableName = OtherConfigsList[i];
                UnityEngine.TextAsset asset = Asset.Get<UnityEngine.TextAsset>(tableName);
                if (asset == null || asset.text.Equals(string.Empty))
                {
                    throw new System.ArgumentException("can't find config: " + tableName + " from assetbundle");
                }
                context = asset.text;
                AddOtherTables(OtherConfigs.name_list[i], context);
            }
            // Reached only after all five categories have been stored without a throw.
            isConfigsLoaded = true;
        });
    }
    
    /// <summary>
    /// Creates the dictionary on first use. A table name that is already present has its text
    /// replaced, so reloading overwrites entries instead of failing on a duplicate key.
    /// </summary>
    static void AddGameTables(string tableName, string context)
    {
        if (GeneralTables == null)
            GeneralTables = new Dictionary<string, string>();

        if (GeneralTables.ContainsKey(tableName))
        {
            GeneralTables[tableName] = context;
        }
        else
        {
            GeneralTables.Add(tableName, context);
        }
    }

    /// <summary>
    /// Same create-then-overwrite rule as AddGameTables, for the music tables.
    /// </summary>
    static void AddAudioTables(string tableName, string context)
    {
        if (AudioTables == null)
            AudioTables = new Dictionary<string, string>();

        if (AudioTables.ContainsKey(tableName))
        {
            AudioTables[tableName] = context;
        }
        else
        {
            AudioTables.Add(tableName, context);
        }
    }

    /// <summary>
    /// Same create-then-overwrite rule, for the other tables.
    /// </summary>
    static void AddOtherTables(string tableName, string context)
    {
        if (OtherTables == null)
            OtherTables = new Dictionary<string, string>();

        if (OtherTables.ContainsKey(tableName))
        {
            OtherTables[tableName] = context;
        }
        else
        {
            OtherTables.Add(tableName, context);
        }
    }

    /// <summary>
    /// Same create-then-overwrite rule, for the PVE tables.
    /// </summary>
    static void AddPVETables(string tableName, string context)
    {
        if (PVETables == null)
            PVETables = new Dictionary<string, string>();

        if (PVETables.ContainsKey(tableName))
        {
            PVETables[tableName] = context;
        }
        else
        {
            PVETables.Add(tableName, context);
        }
    }

    /// <summary>
    /// Same create-then-overwrite rule, for the language csv text.
    /// </summary>
    static void AddLanTables(string tableName, string context)
    {
        if (LanTable == null)
            LanTable = new Dictionary<string, string>();

        if (LanTable.ContainsKey(tableName))
        {
            LanTable[tableName] = context;
        }
        else
        {
            LanTable.Add(tableName, context);
        }
    }
}
