/// <summary>
/// Install analytics; no analytics service runs on this device, so starting it is only logged.
/// </summary>
public static class AppsFlyerHelper
{
    public static void Init()
    {
        LogDebug.Log("install analytics: no service on this device");
    }
}
