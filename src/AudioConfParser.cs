using System.Collections.Generic;
using System.IO;
using UnityEngine;
using LitJson;
using ZentafenAudioToolKit;

/// <summary>
/// A scene's audio configuration is the audio table "<scene>_audioConf": a JSON array of
/// categories. Loading a scene gives the AudioController the categories of the "Global" table and
/// of that scene, so their items play by name.
/// </summary>
public class AudioConfParser
{
    public static readonly string globalSceneName = "Global";
    public static readonly string tableSuffix = "_audioConf";

    /// <summary>
    /// Null when the scene has no audio table.
    /// </summary>
    public static List<AudioConfCategory> Parser(string sceneName)
    {
        string text = new GameConfigs.AudioConfigurationReader().GetConfigText(sceneName + tableSuffix);
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        JsonData data = JsonMapper.ToObject(text);
        List<AudioConfCategory> lst = new List<AudioConfCategory>();
        for (int i = 0; i < data.Count; i++)
        {
            lst.Add(AudioConfCategory.Create(data[i]));
        }
        return lst;
    }

    /// <summary>
    /// Replaces the categories of the previous scene; does nothing while no AudioController exists.
    /// </summary>
    public static void LoadParser(string sceneName)
    {
        if (!AudioController.DoesInstanceExist())
        {
            return;
        }
        List<AudioCategory> categories = new List<AudioCategory>();
        AddCategories(categories, Parser(globalSceneName));
        if (sceneName != globalSceneName)
        {
            AddCategories(categories, Parser(sceneName));
        }
        AudioController.Instance.AudioCategories = categories.ToArray();
    }

    static void AddCategories(List<AudioCategory> categories, List<AudioConfCategory> lst)
    {
        if (lst == null)
        {
            return;
        }
        for (int i = 0; i < lst.Count; i++)
        {
            AudioCategory category = new AudioCategory();
            category.Name = lst[i].categoryName;
            List<AudioItem> items = new List<AudioItem>();
            for (int j = 0; lst[i].lstItems != null && j < lst[i].lstItems.Count; j++)
            {
                AudioConfItem conf = lst[i].lstItems[j];
                AudioItem item = new AudioItem();
                item.Name = conf.name;
                item.Loop = conf.bLoop;
                item.Volume = conf.volume;
                AudioSubItem sub = new AudioSubItem();
                sub.Clip = Resources.Load(conf.resPath, typeof(AudioClip)) as AudioClip;
                item.subItems = new AudioSubItem[] { sub };
                items.Add(item);
            }
            category.AudioItems = items.ToArray();
            categories.Add(category);
        }
    }

    /// <summary>
    /// Writes the scene's table file under the game's data folder; categories without a name are
    /// left out.
    /// </summary>
    public static void SaveAudioConf(string sceneName, List<AudioConfCategory> lstCategorys)
    {
        JsonData data = new JsonData();
        data.SetJsonType(JsonType.Array);
        for (int i = 0; lstCategorys != null && i < lstCategorys.Count; i++)
        {
            JsonData category = lstCategorys[i].ToJsonData();
            if (category != null)
            {
                data.Add(category);
            }
        }
        string resPath = string.Format(GameConfigSource.GetResouceURL(MusicConfigs.SubPath, "json"), sceneName + tableSuffix);
        File.WriteAllText(PathConst.GetFullPath(resPath), data.ToJson());
    }
}
