/// <summary>
/// One star of an achievement as the window shows it: its row of the achievement table, the
/// progress towards it, and whether its award can be or was taken.
/// </summary>
public class AchievementData
{
    public int id;
    public int type;
    public int star;
    public int conditional;
    public int diamond;
    public string name;
    public string desc;
    public string icon;
    public int curpro;
    public bool isCanTaken;
    public bool isTaken;
    /// <summary>
    /// How many stars of this achievement can be taken now.
    /// </summary>
    public int canTakeCount;

    public AchievementData(int id, int value, bool isCanTaken, bool isTaken)
    {
        ConfigRow row = GameConfig.GeneralConfig[ConfigTableName.Achivement_Template][id.ToString()];
        this.id = id;
        type = int.Parse(row[Achievement_Template.type]);
        star = int.Parse(row[Achievement_Template.star]);
        conditional = int.Parse(row[Achievement_Template.condition]);
        diamond = int.Parse(row[Achievement_Template.diamond]);
        name = row[Achievement_Template.name];
        desc = row[Achievement_Template.desc];
        icon = row[Achievement_Template.icon];
        curpro = value;
        this.isCanTaken = isCanTaken;
        this.isTaken = isTaken;
    }
}
