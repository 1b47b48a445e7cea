/// <summary>
/// Column keys for a loading tip: its id and its text.
/// </summary>
public class LoadingTips
{
    public static readonly string id = "id";
    public static readonly string des = "des";
}
