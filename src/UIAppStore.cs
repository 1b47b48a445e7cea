using I2.Loc;

/// <summary>
/// Opens the diamond shop; with no payment service on this device it tells the player so.
/// </summary>
public static class UIAppStore
{
    public static void Open()
    {
        ModelDialog.Open("", ScriptLocalization.Get("StoreUnavailable"), ScriptLocalization.Get("OK"), delegate ()
        {
        }, ModelDialog.Level.Normal);
    }
}
