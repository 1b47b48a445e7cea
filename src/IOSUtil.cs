using UnityEngine;

/// <summary>
/// iOS helpers: the device id that survives a reinstall (the keychain one on iOS).
/// </summary>
public static class IOSUtil
{
    public static string GetUUID()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }
}
