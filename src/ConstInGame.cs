/// <summary>
/// Names of the layers the game's cameras and touch handlers filter on.
/// </summary>
public static class ConstInGame
{
    public const string LayerName_UI = "UI";
    public const string LayerName_GUI = "GUI";
}
