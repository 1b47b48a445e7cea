/// <summary>
/// Panel depth of a BaseWindow's content; the mask sits at depth 2 below both layers.
/// </summary>
public enum GUILAYER
{
    GUI_CONTENT = 10,
    GUI_TIPWINDOW = 20,
}

/// <summary>
/// How UITweenerUtil.ShowWindow brings a window's content in.
/// </summary>
public enum WindowShowEffect
{
    COMMON,
    FROMUP,
    FROMBOTTOM,
}

/// <summary>
/// A ForceToClick warning closes only through its OK button, not by a tap on the mask.
/// </summary>
public enum TipWindowType
{
    Normal,
    ForceToClick,
}

/// <summary>
/// What a diamond payment was spent on, as reported to the analytics.
/// </summary>
public enum DiamondUse
{
    BuildingAtOnce,
    BuildingConstruct,
    BuildingSpeedup,
    BuildingUpgrade,
    RecruitStart,
    RecruitStartall,
    RecruitSpeedup,
    RecruitSpeedupall,
    ResearchSpeedup,
    ResearchAtOnce,
    BattleStart,
}

/// <summary>
/// Steps of the start sequence run by Splash.
/// </summary>
public enum ESplash
{
    None,
    Version,
    Connect,
    Config,
    Setup,
}
