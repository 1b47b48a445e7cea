using System.Collections.Generic;
using UnityEngine;
using I2.Loc;

/// <summary>
/// Picks the language of the texts: the player's saved choice, else the device's language, else
/// the first one the texts hold.
/// </summary>
public class GameLanguage : Singleton<GameLanguage>
{
    private const string PrefsKey = "I2 Language";

    /// <summary>
    /// Before the configs load: only the texts shipped with the game are known.
    /// </summary>
    public void LoadLocalLanguage()
    {
        List<string> languages = LocalizationManager.GetAllLanguages();
        string saved = PlayerPrefs.GetString(PrefsKey, string.Empty);
        string device = Application.systemLanguage.ToString();
        if (languages.Contains(saved))
        {
            LocalizationManager.CurrentLanguage = saved;
        }
        else if (languages.Contains(device))
        {
            LocalizationManager.CurrentLanguage = device;
        }
        else if (languages.Count > 0)
        {
            LocalizationManager.CurrentLanguage = languages[0];
        }
        LogDebug.Log("language: " + LocalizationManager.CurrentLanguage);
    }

    /// <summary>
    /// After the configs load: the choice is made again, and a language the config's language
    /// table does not list falls back to the table's first one.
    /// </summary>
    public void LoadLanguage()
    {
        LoadLocalLanguage();
        string table = new GameConfigs.LanguageReader().GetConfigText(LanConfigs.name_list[0]);
        string[] header = table.Split('\n')[0].Trim().Split(',');
        List<string> listed = new List<string>();
        for (int i = 1; i < header.Length; i++)
        {
            if (LocalizationManager.GetAllLanguages().Contains(header[i].Trim()))
            {
                listed.Add(header[i].Trim());
            }
        }
        if (listed.Count > 0 && !listed.Contains(LocalizationManager.CurrentLanguage))
        {
            LocalizationManager.CurrentLanguage = listed[0];
        }
    }
}
