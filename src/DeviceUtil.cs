/*
 * Thin wrappers over Unity's SystemInfo and Application.platform: one returns the device
 * identifier, and the other maps the running platform to a device_platform value.
 */
using UnityEngine;

/// <summary>
/// 设备工具类
/// </summary>
public class DeviceUtil
{
    public DeviceUtil()
    {

    }
    public static string deviceUniqueIdentifier()
    {
        return SystemInfo.deviceUniqueIdentifier;
    }

    /// <summary>
    /// The Windows editor and the Windows player both map to PC; any other platform, including
    /// other editors, falls to Other.
    /// </summary>
    public static device_platform deviceType()
    {
        if (Application.platform == RuntimePlatform.Android)
        {
            return device_platform.Android;
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return device_platform.iOS;
        }
        else if (Application.platform == RuntimePlatform.WindowsEditor || Application.platform == RuntimePlatform.WindowsPlayer)
        {
            return device_platform.PC;
        }
        else
        {
            return device_platform.Other;
        }
    }
}
