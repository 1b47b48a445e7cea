/// <summary>
/// Reads the wq text of a Terrain_Waiqiang row, keyed by the ground id's decimal text.
/// </summary>
public class Terrain_Waiqiang
{
    public static readonly string id = "id";
    public static readonly string wq = "wq";

    public static string GetWq(int groundID)
    {
        return GameConfig.GeneralConfig[ConfigTableName.Terrain_Waiqiang][groundID.ToString()][wq];
    }
}
