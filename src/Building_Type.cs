/// <summary>
/// Names the Building_Type table's columns. IsInitShow parses the init_show cell of the row keyed
/// by building type and returns true only for exactly 1, so 0 and 2 both give false.
/// </summary>
public class Building_Type
{
    public static readonly string building_type = "building_type";
    public static readonly string facilities_type = "facilities_type";
    public static readonly string facilities_sub_type = "facilities_subtype";
    public static readonly string name = "name";
    public static readonly string des = "description";
    public static readonly string short_des = "short_description";
    public static readonly string icon = "icon";
    public static readonly string mutex_id = "mutex_id";
    public static readonly string init_show = "init_show";
    public static readonly string lifebar_length = "lifebar_length";

    public static bool IsInitShow(int buildType)
    {
        return int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building_Type][buildType.ToString()][init_show]) == 1;
    }
}
