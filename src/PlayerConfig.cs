using System.Collections.Generic;
using System.IO;
using LitJson;

/// <summary>
/// Small per-player settings kept on the device (read marks, a saved dig position), one JSON
/// file per player id under the persistent data folder.
/// </summary>
public class PlayerConfig
{
    public static class Keys
    {
        public const string WorldChestMining = "WorldChestMining";
        public const string MailNewsReadTime = "MailNewsReadTime";
        public const string MailPersonalReadTime = "MailPersonalReadTime";
        public const string WorldMilitaryUnRead = "WorldMilitaryUnRead";
    }

    private static PlayerConfig instance;
    private Dictionary<string, string> values = new Dictionary<string, string>();
    private string path;

    public static PlayerConfig Instance()
    {
        if (instance == null)
        {
            instance = new PlayerConfig();
        }
        return instance;
    }

    /// <summary>
    /// Switches to the given player's settings, read from the device.
    /// </summary>
    public void Init(long player_id)
    {
        path = PathConst.OSPersistDataPath() + "Data/player_" + player_id + ".json";
        values = new Dictionary<string, string>();
        if (File.Exists(path))
        {
            values = JsonMapper.ToObject<Dictionary<string, string>>(File.ReadAllText(path));
        }
    }

    public string Get(string key, string defaultValue)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : defaultValue;
    }

    /// <summary>
    /// Saved at once; before Init the value is kept for this run only.
    /// </summary>
    public void Set(string key, string value)
    {
        values[key] = value;
        if (path != null)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllText(path, JsonMapper.ToJson(values));
        }
    }
}
