using UnityEngine;

/// <summary>
/// Where the game's files live: resource paths (relative to the Resources folder, without the
/// file extension unless a caller adds one) and the folders of the device.
/// </summary>
public static class PathConst
{
    public const string ResUIRoot = "Prefab/UI/";
    public const string ResUIBattle = ResUIRoot + "Battle/";
    public const string ResUIRank = ResUIRoot + "Rank/";
    public const string ResUIAchievement = ResUIRoot + "Achievement/";
    public const string ResEffectRoot = "Prefab/Effect/";
    public const string ResModelRoot = "Prefab/Model/";
    public const string ResMajorCity = "Prefab/MajorCity/";
    public const string ResAudioPathRoot = "Prefab/Audio/";
    public const string ResMajorCityTexture = "Texture/MajorCity/";
    public const string ResBattleTexRoot = "Texture/Battle/";
    public const string ResArmyIconRoot = "Texture/ArmyIcon/";
    public const string ResBuildingIconRoot = "Texture/BuildingIcon/";
    public const string ResTerrainIconRoot = "Texture/TerrainIcon/";
    public const string ResFacilityIconRoot = "Texture/FacilityIcon/";
    public const string ResMailIconRoot = "Texture/MailIcon/";
    public const string ResAchievementTexRoot = "Texture/Achievement/";
    public const string ResArmyPortraitTexRoot = "Texture/ArmyPortrait/";
    public const string ResArmyPortraitMatRoot = ResArmyPortraitTexRoot + "Materials/";
    public const string RecruitWindow = ResUIRoot + "Recruit/RecruitWindow";

    /// <summary>
    /// Folder of the CSV files CsvUtil reads from disk.
    /// </summary>
    public static string CsvRootPath
    {
        get { return OSStreamingAssetsPath() + "Csv/"; }
    }

    /// <summary>
    /// The device's writable folder, ending in a slash.
    /// </summary>
    public static string OSPersistDataPath()
    {
        return Application.persistentDataPath + "/";
    }

    /// <summary>
    /// The read-only files shipped with the game, ending in a slash.
    /// </summary>
    public static string OSStreamingAssetsPath()
    {
        return Application.streamingAssetsPath + "/";
    }

    /// <summary>
    /// The file on disk behind a resource path such as "Config/ConfigData/army.json".
    /// </summary>
    public static string GetFullPath(string resPath)
    {
        return Application.dataPath + "/" + resPath;
    }

    public static string GetTooltip()
    {
        return ResUIRoot + "Common/EditorTooltip";
    }

    public static string GetSettingWindow()
    {
        return ResUIRoot + "Setting/SettingWindow";
    }

    public static string GetMailWindow()
    {
        return ResUIRoot + "Mail/MailWindow";
    }

    public static string GetDailyAwardWindow()
    {
        return ResUIRoot + "DailyAward/DailyAwardWindow";
    }

    public static string GetCutTreePanel()
    {
        return ResMajorCity + "CutTreePanel";
    }

    public static string GetDetailWindow()
    {
        return ResMajorCity + "BuildingDetailWindow";
    }

    public static string GetProgressPanel()
    {
        return ResMajorCity + "ProgressPanel";
    }

    public static string GetUpgradeTip()
    {
        return ResMajorCity + "UpgradeTip";
    }

    public static string GetUpgradeWindow()
    {
        return ResMajorCity + "BuildingUpgradeWindow";
    }

    public static string GetConstructPanel()
    {
        return ResMajorCity + "ConstructPanel";
    }

    public static string GetBuildingProperty()
    {
        return ResMajorCity + "BuildingProperty";
    }

    public static string GetMenuPanel()
    {
        return ResMajorCity + "MenuPanel";
    }
}
