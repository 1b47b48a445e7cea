// Stand-in for the Android native plug-in's local notifications: no device, so the manager keeps the list of
// scheduled notifications (with the game time each is due) and logs what is scheduled and cancelled.
using System.Collections.Generic;
using UnityEngine;

public class AndroidNotificationBuilder
{
    internal readonly int Id;
    internal readonly string Title, Message;
    /// <summary>Seconds from scheduling until it shows.</summary>
    internal readonly int Time;
    internal string IconName;
    internal bool Vibration = true;

    public AndroidNotificationBuilder(int id, string title, string message, int time)
    {
        Id = id;
        Title = title;
        Message = message;
        Time = time;
    }

    public void SetIconName(string name) => IconName = name;
    public void SetVibration(bool vibration) => Vibration = vibration;
}

public class AndroidNotificationManager
{
    static AndroidNotificationManager s_Instance;

    public static AndroidNotificationManager instance => s_Instance ??= new AndroidNotificationManager();

    /// <summary>Scheduled notifications by id, with the realtime second each is due.</summary>
    internal readonly Dictionary<int, KeyValuePair<AndroidNotificationBuilder, float>> Scheduled = new Dictionary<int, KeyValuePair<AndroidNotificationBuilder, float>>();

    public int ScheduleLocalNotification(AndroidNotificationBuilder builder)
    {
        Scheduled[builder.Id] = new KeyValuePair<AndroidNotificationBuilder, float>(builder, UnityEngine.Time.realtimeSinceStartup + builder.Time);
        Debug.Log("[Notification] scheduled " + builder.Id + " in " + builder.Time + "s: " + builder.Title + " / " + builder.Message);
        return builder.Id;
    }

    public void CancelLocalNotification(int id, bool clearFromPrefs)
    {
        if (Scheduled.Remove(id)) Debug.Log("[Notification] cancelled " + id);
    }
}
