// Stand-in for the Umeng analytics SDK: nothing leaves the machine; each call is written as one log line.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Umeng
{
    /// <summary>
    /// Every method only formats its arguments into one string for Record.
    /// StartWithAppKeyAndChannelId alone also keeps state: the key and channel, read back through
    /// AppKey and ChannelId. GA adds profile, level, payment and bonus calls the same way.
    /// </summary>
    public class Analytics
    {
        public static string AppKey { get; private set; }
        public static string ChannelId { get; private set; }

        protected static void Record(string what) => Debug.Log("[Umeng] " + what);

        static string Text(Dictionary<string, string> attributes) => "{" + string.Join(", ", attributes.Select(kv => kv.Key + "=" + kv.Value)) + "}";

        public static void StartWithAppKeyAndChannelId(string appKey, string channelId)
        {
            AppKey = appKey;
            ChannelId = channelId;
            Record("start " + appKey + " " + channelId);
        }

        public static void SetLogEnabled(bool value) => Record("log enabled " + value);
        public static void UpdateOnlineConfig() => Record("update online config");
        public static void Event(string eventId, string label) => Record("event " + eventId + " " + label);
        public static void Event(string eventId, Dictionary<string, string> attributes) => Record("event " + eventId + " " + Text(attributes));
        public static void EventBegin(string eventId, string label) => Record("event begin " + eventId + " " + label);
        public static void EventEnd(string eventId, string label) => Record("event end " + eventId + " " + label);
        public static void EventBeginWithPrimarykeyAndAttributes(string eventId, string primaryKey, Dictionary<string, string> attributes)
            => Record("event begin " + eventId + " [" + primaryKey + "] " + Text(attributes));
        public static void EventEndWithPrimarykey(string eventId, string primaryKey) => Record("event end " + eventId + " [" + primaryKey + "]");
        public static void onResume(string appKey, string channelId) => Record("resume " + appKey + " " + channelId);
        public static void onPause() => Record("pause");
        public static void onKillProcess() => Record("kill process");
    }

    public class GA : Analytics
    {
        public enum PaySource { AppStore, MoboPay, GooglePay }
        public enum BonusSource { AchievementReward, DailyReward, DefendReward, ExploreReward, TodoReward, WorldCase }

        public static void ProfileSignIn(string userId) => Record("sign in " + userId);
        public static void ProfileSignIn(string userId, string provider) => Record("sign in " + userId + " via " + provider);
        public static void ProfileSignOff() => Record("sign off");
        public static void SetUserLevel(int level) => Record("user level " + level);
        public static void StartLevel(string level) => Record("start level " + level);
        public static void FinishLevel(string level) => Record("finish level " + level);
        public static void FailLevel(string level) => Record("fail level " + level);
        public static void Pay(double cash, PaySource source, double coin) => Record("pay " + cash + " from " + source + " for " + coin);
        public static void Use(string item, int amount, double price) => Record("use " + item + " x" + amount + " at " + price);
        public static void Bonus(double coin, BonusSource source) => Record("bonus " + coin + " from " + source);
    }
}
