/*
 * Serializable record for one scheduled local notification, together with the enum of notification
 * kinds and the localization keys for each kind's message and title.
 * NotificationCenter.InitNotifyText turns the two key tables into text, and NotificationCreator
 * uses the enum values as notification ids.
 */
using System.Collections.Generic;

public class Notification {
	public int id;
    /// <summary>
    /// Seconds until the notification fires. NotificationCenter casts it to int when scheduling.
    /// </summary>
    public long delay;
    public long timeout = 60;
    public string title = string.Empty;
    public string message = string.Empty;
    public UnityEngine.Color32 bgColor = UnityEngine.Color.white;
    public bool loop;
    public bool sound = true;
    public bool vibrate = true;
    public bool lights;
    public string bigIcon = string.Empty;

    /// <summary>
    /// The values 0 to 5 double as fixed notification ids in NotificationCreator.
    /// </summary>
    public enum Type {
        BuildingConstructed = 0,
        BuildingUpgraded,
        RecruitingFinished,
        KeyanSearchFinished,
        TushuguanSearchFinished,
        Offline,
    }

    /// <summary>
    /// Marked JsonIgnore so that LitJson leaves these lookup tables out when notifications are
    /// saved.
    /// </summary>
    [LitJson.JsonIgnore]
    public static readonly Dictionary<Notification.Type, string> TextMsgs = new Dictionary<Type, string>
    {
        { Type.BuildingConstructed, "Notify/BuildingConstructed" }, 
        { Type.BuildingUpgraded, "Notify/BuildingUpgraded" },
        { Type.RecruitingFinished, "Notify/RecruitingFinished" },
        { Type.KeyanSearchFinished, "Notify/KeyanSearchFinished" },
        { Type.TushuguanSearchFinished, "Notify/TushuguanSearchFinished" },
        { Type.Offline, "Notify/OfflineTooLong" },
    };

    [LitJson.JsonIgnore]
    public static readonly Dictionary<Notification.Type, string> TextTitle = new Dictionary<Type, string>
    {
        { Type.BuildingConstructed, "Notify/BuildingConstructedTitle" }, 
        { Type.BuildingUpgraded, "Notify/BuildingUpgradedTitle" },
        { Type.RecruitingFinished, "Notify/RecruitingFinishedTitle" },
        { Type.KeyanSearchFinished, "Notify/KeyanSearchFinishedTitle" },
        { Type.TushuguanSearchFinished, "Notify/TushuguanSearchFinishedTitle" },
        { Type.Offline, "Notify/OfflineTooLongTitle" },
    };
}
