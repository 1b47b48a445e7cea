/*
 * Keeps two static handler tables and drives the achievement RPCs against them. Callers register
 * an IAchievementNetHandler or IAwardAchievementNetHandler, usually through the request methods.
 * Each server reply, and each pushed new_achievement notice, first updates DataManager's
 * achievement store and only then calls the registered handlers, so handlers read fresh data.
 * Award replies reach award handlers before list handlers. Pushed updates arrive only after
 * RegisterNewsAchievementNotify has been called.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Reflection;

public class AchievementNet
{
    /// <summary>
    /// Both tables are keyed by the handler's GetHashCode, so a second handler with an equal hash
    /// is skipped on registration.
    /// </summary>
    private static Dictionary<int, IAwardAchievementNetHandler> _dictAwardHandler = new Dictionary<int, IAwardAchievementNetHandler>();
    private static Dictionary<int, IAchievementNetHandler> _dictHandler = new Dictionary<int, IAchievementNetHandler>();
    /// <summary>
    /// Set when an achievement list reply arrives; Clear does not reset it.
    /// </summary>
    private static bool _bReady = false;

    #region //接口方法
    //Register Handler
    public static void RegisterAchivementstHandler(IAchievementNetHandler handler)
    {
        if (handler == null || _dictHandler == null)
            return;

        if (_dictHandler.ContainsKey(handler.GetHashCode()))
            return;

        _dictHandler.Add(handler.GetHashCode(), handler);
    }

    public static void UnRegisterAchievementsHandler(IAchievementNetHandler handler)
    {
        if (handler == null)
            return;

        if (!_dictHandler.ContainsKey(handler.GetHashCode()))
            return;

        _dictHandler.Remove(handler.GetHashCode());
    }

    public static void RegisterAwardAchivementHandler(IAwardAchievementNetHandler handler)
    {
        if (handler == null || _dictAwardHandler == null || _dictAwardHandler.ContainsKey(handler.GetHashCode()))
            return;

        _dictAwardHandler.Add(handler.GetHashCode(), handler);
    }

    /// <summary>
    /// Takes no argument and drops every award handler at once; award handlers cannot be removed
    /// one by one.
    /// </summary>
    public static void UnRegisterAwardAchivementhandler()
    {
        if (_dictAwardHandler == null)
            return;
        _dictAwardHandler.Clear();
    }

    public static bool IsReady()
    {
        return _bReady;
    }

    /// <summary>
    /// Empties both handler tables and the stored achievement data; the push notice registration is
    /// not touched.
    /// </summary>
    public static void Clear()
    {
        _dictHandler.Clear();
        _dictAwardHandler.Clear();
        DataManager.Instance().mAchievement.Clear();
    }

    #region Request/Response rpc
    public static void RequestAchievemnetOnHandler(IAchievementNetHandler handler)
    {
        RegisterAchivementstHandler(handler);

        // The reply callback marks the data as ready before parsing, stores the list, then tells
        // each list handler.
        Network.Client.get_achievement_list(delegate(MethodInfo mi, object obj)
        {
            _bReady = true;

            achievement_list Achievement = RpcResult.getResult<achievement_list>(mi, obj);
            DataManager.Instance().mAchievement.SetAchievementsList(Achievement.Achievements);

            if (_dictHandler == null || _dictHandler.Count == 0)
                return;

            Dictionary<int, IAchievementNetHandler>.Enumerator it = _dictHandler.GetEnumerator();
            while (it.MoveNext())
            {
                // A null handler ends the loop, so handlers enumerated after it are not called.
                if (it.Current.Value == null)
                    break;

                it.Current.Value.OnReceiveListAchievement();
            }
        });
    }

    /// <summary>
    /// Only type goes to the server; star is used locally to update the stored achievement once the
    /// server confirms.
    /// </summary>
    public static void RequestAchievementAward(int type, int star, IAwardAchievementNetHandler handler, OnVoidHandler error)
    {
        RegisterAwardAchivementHandler(handler);

        Network.Client.take_achievement_award(type, delegate(MethodInfo mi, object obj)
        {
            try
            {

                // The reply is a bonus type, reported to analytics and passed to the award
                // handlers with the updated achievement.
                int gettype = RpcResult.getResult<int>(mi, obj);
                UM.GetBonus(gettype, Umeng.GA.BonusSource.AchievementReward);

                achievement ach = DataManager.Instance().mAchievement.UpdateAchievement(type, star, true);

                if (_dictAwardHandler != null && _dictAwardHandler.Count > 0)
                {
                    Dictionary<int, IAwardAchievementNetHandler>.Enumerator it = _dictAwardHandler.GetEnumerator();
                    while (it.MoveNext())
                    {
                        if (it.Current.Value == null)
                            break;

                        it.Current.Value.OnAchievementReceiveAward(gettype, ach);
                    }
                }

                if (_dictHandler == null || _dictHandler.Count == 0)
                    return;

                Dictionary<int, IAchievementNetHandler>.Enumerator itt = _dictHandler.GetEnumerator();
                while (itt.MoveNext())
                {
                    if (itt.Current.Value == null)
                        break;

                    itt.Current.Value.OnReceiveNewsAchivement();
                }
            }
            catch (achievement_exception ex)
            {
                LogDebug.Log(ex.Error_code);
                if (error != null)
                {
                    error();
                }
            }
        });
    }
    #endregion
    #endregion

    public static void RegisterNewsAchievementNotify()
    {
        // UpdateAchievement sets bupdate to say whether the pushed data changed anything; the
        // popup is shown only then, while list handlers are told in either case.
        Network.NotifyMgr.Register<new_achievement>("new_achievement",delegate(System.Object o)
        {
            bool bupdate = false;
            new_achievement msg = o as new_achievement;
            DataManager.Instance().mAchievement.UpdateAchievement(msg.Data, ref bupdate);
            if (bupdate)
            {
                AchievementNotify.Instance().ShowAchievementNotify(msg.Data);
            }

            if (_dictHandler == null || _dictHandler.Count == 0)
                return;

            Dictionary<int, IAchievementNetHandler>.Enumerator it = _dictHandler.GetEnumerator();
            while (it.MoveNext())
            {
                if (it.Current.Value == null)
                    break;

                it.Current.Value.OnReceiveNewsAchivement();
            }
        });
    }
}
