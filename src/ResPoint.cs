/// <summary>
/// Reads resource point rows keyed by the point's type: the linked level id, the produce speed, and
/// the resource kind, whose number is cast to resource_type without checking. Type 2, for example,
/// reads row "2", and a non-numeric cell throws FormatException.
/// </summary>
public class ResPoint
{
    public static readonly string type = "type";
    public static readonly string res_type = "res_type";
    public static readonly string produce_speed = "produce_speed";
    public static readonly string init_type = "init_type";
    public static readonly string level_id = "level_id";

    public static int GetLevelID(int type)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.ResPoint][type.ToString()][level_id]);
    }
    public static resource_type GetResType(int type)
    {
        int a = int.Parse(GameConfig.GeneralConfig[ConfigTableName.ResPoint][type.ToString()][res_type]);
        return (resource_type)a;
    }
    public static int GetProduceSpeed(int type)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.ResPoint][type.ToString()][produce_speed]);
    }
}
