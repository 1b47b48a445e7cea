/// <summary>
/// Holds the column keys for a country row: its code, area id, and Chinese and English names.
/// </summary>
public class Area_Temp
{
    public static readonly string country_code = "country_code";
    public static readonly string area_id = "area_id";
    public static readonly string country_name_cn = "country_name_cn";
    public static readonly string country_name_en = "country_name_en";
}
