/// <summary>
/// Reads the login_award table by day number. HasAward only checks whether a row keyed by the day's
/// decimal text exists, so calling it first tells whether the other getters have a row to read.
/// GetDiamond parses its cell, while title and content come back as text.
/// </summary>
public class LoginAward
{
    public static readonly string day = "day";
    public static readonly string diamond = "diamond";
    public static readonly string title = "title";
    public static readonly string content = "content";

    public static bool HasAward(int day)
    {
        return GameConfig.GeneralConfig[ConfigTableName.login_award].ContainsKey(day.ToString());
    }
    public static int GetDiamond(int day)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.login_award][day.ToString()][diamond]);
    }
    public static string GetTitle(int day)
    {
        return GameConfig.GeneralConfig[ConfigTableName.login_award][day.ToString()][title];
    }
    public static string GetContent(int day)
    {
        return GameConfig.GeneralConfig[ConfigTableName.login_award][day.ToString()][content];
    }
}
