/*
 * Builds the list of local notifications to schedule from the current game state. It adds one for
 * an operating building, one for recruiting, one for each of the two research kinds, and one per
 * mock battle plan. Each entry's delay is in seconds, and its text comes from NotificationCenter's
 * localized tables. InitNotifyText must therefore have run first, or the dictionary indexer throws
 * KeyNotFoundException. The fixed kinds use their enum value as id, and mock battles use their
 * Battle_id.
 */
using System;
using System.Collections.Generic;

public class NotificationCreator
{
    public NotificationCreator()
    {
    }

    public static List<Notification> CreateNotifications()
    {
        List<Notification> notifications = new List<Notification>();

        if (Construction.BuildingManager.Instance != null && Construction.BuildingManager.Instance.GetOperating() != null)
        {
            Construction.BuildingData building = Construction.BuildingManager.Instance.GetOperating();

            Notification notification = new Notification();
            notification.loop = false;
            // RemainMins returns minutes, which are converted to seconds: 5 minutes remaining
            // gives a delay of 300.
            notification.delay = building.RemainMins() * 60;

            // A building under construction reports its current level. Otherwise the message shows
            // the level being reached, so an upgrade from level 3 reads as 4.
            if (building.Constructing())
            {
                notification.id = (int)Notification.Type.BuildingConstructed;
                notification.title = NotificationCenter.Instance.notify_title[Notification.Type.BuildingConstructed];
                notification.message = string.Format(NotificationCenter.Instance.notify_msg[Notification.Type.BuildingConstructed], building.name, building.level);
            }
            else
            {
                notification.id = (int)Notification.Type.BuildingUpgraded;
                notification.title = NotificationCenter.Instance.notify_title[Notification.Type.BuildingUpgraded];
                notification.message = string.Format(NotificationCenter.Instance.notify_msg[Notification.Type.BuildingUpgraded], building.name, building.level+1);
            }

            notifications.Add(notification);
            UnityEngine.Debug.Log("Notification: 建筑通知添加成功");
        }

        if (RecruitSystem.BarrackManager.Instance != null && RecruitSystem.BarrackManager.Instance.IsOperating())
        {
            Notification notification = new Notification();
            notification.loop = false;
            // Uses the longest remaining time across barracks, already given in seconds.
            notification.delay = RecruitSystem.BarrackManager.Instance.GetLongestRemainSeconds();
            notification.id = (int)Notification.Type.RecruitingFinished;
            notification.title = NotificationCenter.Instance.notify_title[Notification.Type.RecruitingFinished];
            notification.message = NotificationCenter.Instance.notify_msg[Notification.Type.RecruitingFinished];

            notifications.Add(notification);
            UnityEngine.Debug.Log("Notification 招募通知添加成功");
        }

        research_data key_research = ScienceSys.Instance().GetKeyanResearching();
        if (key_research != null)
        {
            Notification notification = new Notification();
            notification.loop = false;
            // The title and message are formatted with the localized research name. The message
            // also receives the next level, Level + 1.
            notification.delay =ScienceSys.Instance().GetSearchingTimeLimit(key_research);
            notification.id = (int)Notification.Type.KeyanSearchFinished;
            string research_name = I2.Loc.ScriptLocalization.Get( Research.GetName(key_research.Research_type));
            notification.title = string.Format(NotificationCenter.Instance.notify_title[Notification.Type.KeyanSearchFinished], research_name);
            notification.message = string.Format(NotificationCenter.Instance.notify_msg[Notification.Type.KeyanSearchFinished], research_name, key_research.Level + 1);

            notifications.Add(notification);
            LogDebug.Log("Notification 科研通知添加成功");
        }

        research_data lib_research = ScienceSys.Instance().GetTushuguanResearching();
        if (lib_research != null)
        {
            Notification notification = new Notification();
            notification.loop = false;
            notification.delay = ScienceSys.Instance().GetSearchingTimeLimit(lib_research);
            notification.id = (int)Notification.Type.TushuguanSearchFinished;
            string research_name = I2.Loc.ScriptLocalization.Get(Research.GetName(lib_research.Research_type));
            notification.title = string.Format(NotificationCenter.Instance.notify_title[Notification.Type.TushuguanSearchFinished], research_name);
            notification.message = string.Format(NotificationCenter.Instance.notify_msg[Notification.Type.TushuguanSearchFinished], research_name, lib_research.Level + 1);

            notifications.Add(notification);

            LogDebug.Log("Notification 图书馆通知添加成功");
        }
        // Each mock battle plan gets its own notification, with its id from Battle_id and its
        // message from the battle type. The title is a fixed string, not a localized one.
        if (AbBattleMocker.Instance().IsValid())
        {
            List<mock_battle_plan> mock_battle_list = AbBattleMocker.Instance().plan_list;
            for (int i = 0; i < mock_battle_list.Count; ++i)
            {
                mock_battle_plan one = mock_battle_list[i];
                Notification notification = new Notification();
                notification.loop = false;
                notification.delay =AbBattleMocker.Instance().GetMockDelayTime(one.Battle_id);
                notification.id = (int)one.Battle_id;
                notification.title = "Honor of Throne";
                notification.message = AbBattleMocker.GetMessage(one.Battle_type);
                notifications.Add(notification);
                LogDebug.Log("Notification mock battle: " + one.Battle_id);
            }
        }


        return notifications;
    }
}
