/*
 * Lazily created singleton that holds localized notification text, schedules local notifications
 * through AndroidNotificationManager, and records what it scheduled in a JSON file under the
 * persistent data path's Log folder. InitNotifyText must run before NotificationCreator builds
 * notifications, because the creator indexes notify_title and notify_msg directly.
 * PushAllNotifiles builds a fresh list, schedules each entry and saves the list. ClearAllNotifies
 * later reads that file back, which deletes it, and cancels each saved id.
 */
using System;
using System.Collections.Generic;

public class NotificationCenter
{
    private string mSavePath = string.Empty; 
    private string directory = string.Empty;

    protected NotificationCenter()
    {
        // The persistent data path plus Log, and Notification.txt inside that folder. Both are
        // fixed once the singleton is created.
        directory = PathConst.OSPersistDataPath() + "Log";
        mSavePath = directory + "/Notification.txt";
    }

    private static NotificationCenter instance = null;

    public static NotificationCenter Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new NotificationCenter();
            }

            return instance;
        }
    }

    /// <summary>
    /// Working list. PushAllNotifiles replaces it, and Save empties it after writing.
    /// </summary>
    private List<Notification> notifications = new List<Notification>();

    /// <summary>
    /// Localized texts keyed by Notification.Type, filled by InitNotifyText and read by
    /// NotificationCreator.
    /// </summary>
    public Dictionary<Notification.Type, string> notify_msg = new Dictionary<Notification.Type, string>();
    public Dictionary<Notification.Type, string> notify_title = new Dictionary<Notification.Type, string>();

    public void ClearNotifyText()
    {
        notify_title.Clear();
        notify_msg.Clear();
    }
 
    public void InitNotifyText()
    {
        ClearNotifyText();
        foreach (var entry in Notification.TextMsgs)
        {
            notify_msg[entry.Key] = I2.Loc.ScriptLocalization.Get(entry.Value);
        }

        foreach (var entry in Notification.TextTitle)
        {
            notify_title[entry.Key] = I2.Loc.ScriptLocalization.Get(entry.Value);
        }
    }

    public void Push(Notification notification)
    {
        // Linear search by id. An existing entry with the same id is removed before the new one is
        // appended, so ids stay unique and the newest entry is last.
        int index = -1;
        for (int x = 0; x < notifications.Count; ++x)
        {
            if (notifications[x].id == notification.id)
            {
                index = x;
                break;
            }
        }

        if (index >= 0)
        {
            notifications.RemoveAt(index);
        }

        notifications.Add(notification);
    }

    public void ClearAllNotifies()
    {
        // Read deletes the file, so the cancelled ids are not kept afterwards. With no saved file,
        // nothing is cancelled.
        List<Notification> log_list = Read();

        if (log_list == null || log_list.Count <= 0)
        {
            return;
        }
        LogDebug.Log(log_list.Count);
        for (int i = 0; i < log_list.Count; i++)
        {
            LogDebug.Log("取消通知id == " + log_list[i].id);
            AndroidNotificationManager.instance.CancelLocalNotification(log_list[i].id, true);
        }
    }

    public void PushAllNotifiles()
    {
        // Replaces anything added with Push since the last save.
        notifications = NotificationCreator.CreateNotifications();

        PushDefaultNotificaiton();

        Notification notification = null;

        for (int x = 0; x < notifications.Count; ++x)
        {
            notification = notifications[x];
            if (notification == null)
            {
                continue;
            }
            // The long delay is cast to int, so a value above int.MaxValue wraps.
            AndroidNotificationBuilder notificationBuilder = new AndroidNotificationBuilder(notification.id, notification.title, notification.message, (int)notification.delay);
            notificationBuilder.SetIconName("app_icon");
            notificationBuilder.SetVibration(notification.vibrate); 
            LogDebug.Log("推送通知id == " + notification.id + "(msg = " + notification.message + ")");
            AndroidNotificationManager.instance.ScheduleLocalNotification(notificationBuilder);
        }

        // Writes the scheduled list so that ClearAllNotifies can cancel it later. Save then clears
        // the list.
        Save();
    }

    private void PushDefaultNotificaiton()
    {
    }

    public void Save()
    {
        // An empty list writes nothing and leaves any earlier file in place.
        if(notifications == null || notifications.Count <= 0)
        {
            return;
        }

        string jsonData = LitJson.JsonMapper.ToJson(notifications);

        //写入缓存路径
        if (System.IO.File.Exists(mSavePath))
        {
            // An old file is deleted before writing. The directory is only created when there was
            // no file.
            System.IO.File.Delete(mSavePath);
        }
        else if (!System.IO.Directory.Exists(directory))
        {
            System.IO.Directory.CreateDirectory(directory);
        }

        FileHelper.WriteStream(mSavePath, jsonData);
        notifications.Clear();
    }

    public List<Notification> Read()
    {
        List<Notification> save = new List<Notification>();

        // Rebuilds the same path that the constructor set.
        string directory = PathConst.OSPersistDataPath() + "Log";

        mSavePath = directory + "/Notification.txt";

        if (System.IO.File.Exists(mSavePath))
        {
            string jsonData = FileHelper.ReadStream(mSavePath);
            // The file is deleted after parsing, so each saved list is read only once.
            save = LitJson.JsonMapper.ToObject<List<Notification>>(jsonData);
            System.IO.File.Delete(mSavePath);
        }
        else if (!System.IO.Directory.Exists(directory))
        {
            System.IO.Directory.CreateDirectory(directory);
        }

        return save;
    }
}
