/*
 * Keeps world islands and server-break news up to date once the player has logged in and Init has
 * run. Each FixedUpdate pass first checks the stored news for a server-update notice to show. When
 * the refresh deadline passes, it asks the server for refreshed islands. When the activity
 * deadline passes, it requests each activity island whose own refresh time is over. Replies go
 * into DataManager and, if a WorldPlanetUtil exists, into the world view.
 */
using UnityEngine;
using System.Collections.Generic;
using Thrift.Async;
using System;

public class RefreshIslands : Singleton<RefreshIslands>
{
  private bool init;
  private DateTime refreshTime;
  private DateTime activityRefreshTime;

  /// <summary>
  /// Both frequencies are in minutes and are multiplied by 60 before being passed to
  /// TimeUtil.Local2GMT when a deadline is set.
  /// </summary>
  private int refreshFrequence = 10;
  private int activityRefreshFrequence = 1; // 1 min

  /// <summary>
  /// A news item paired with a flag saying whether it may still trigger the server-break dialog.
  /// </summary>
  public class BreakOffNews
  {
    public news_info n;
    public bool active;
  }

  List<BreakOffNews> breakOffNews = new List<BreakOffNews>();

  // Use this for initialization
  void Start()
  {

  }

  public void Init()
  {
    init = true;
    UpdateRefreshTime();
    UpdateActivityRefreshTime();
  }

  public void UpdateNewsList()
  {
    DateTime now = TimeUtil.Local2GMT();

    // Cleared first so repeated calls rebuild the list instead of adding duplicates. Only
    // update_server news is kept, marked active if its deadline is later than now.
    breakOffNews.Clear();
    for (int i = 0; i < DataManager.Instance().newslist.Count; i++)
    {
      var news = DataManager.Instance().newslist[i];
      if (news.Type == news_type.update_server)
      {
        BreakOffNews breakOff = new BreakOffNews();
        breakOff.n = news;
        breakOff.active = TimeUtil.GetDateTime(news.Dead_line) > now;
        breakOffNews.Add(breakOff);
      }
    }

  }

  void UpdateActivityRefreshTime()
  {
    activityRefreshTime = TimeUtil.Local2GMT(activityRefreshFrequence * 60);
  }

  void UpdateRefreshTime()
  {
    refreshTime = TimeUtil.Local2GMT(refreshFrequence * 60);
  }


  void FixedUpdate()
  {
    if (!Singleton<Game>.Instance.hasLogined)
    {
      return;
    }

    // Nothing below runs until Init has set both deadlines.
    if (!init)
    {
      return;
    }

    UpdateNews();

    int interval = TimeUtil.GetIntervalMinutes(refreshTime, TimeUtil.Local2GMT());
    if (interval <= 0)
    {
      // The deadline is moved before the request is sent, so later passes do not resend it while
      // the reply is pending.
      UpdateRefreshTime();
      LogDebug.Log("Network.Client.refresh_world");
      Network.Client.refresh_world(new AsyncMethodCallback (delegate (System.Reflection.MethodInfo mi, object client)
        {
          // Counts returned islands that are not activity islands, and the player's Pk drops by
          // that count. For example, three islands including one activity island lower Pk by 2,
          // while PlanetMiUnRead rises by all three.
          var delPk = 0;
          var islands = RpcResult.getResult<List<island_data>> (mi, client);
          for (int i = 0; i < islands.Count; i++)
          {
            var island = islands[i];
            if (island.Enemy_type != enemy_type.Activity)
            {
              delPk++;
            }
            DataManager.Instance().ParseIsland(island);
            if (WorldPlanetUtil.Instance() != null)
            {
              WorldPlanetUtil.Instance().RefrashIsland(island.Island_id);
            }
          }
          if (delPk > 0)
          {
            DataManager.Instance().Player.Pk -= delPk;
            if (PlayerRes.Instance != null)
            {
              PlayerRes.Instance.UpdateRes();
            }
          }
          DataManager.Instance().PlanetMiUnRead += islands.Count;
          if (islands.Count > 0)
          {
            DataManager.Instance().GetResCarriers();
          }
          
        }));
    }

    interval = TimeUtil.GetIntervalMinutes(activityRefreshTime, TimeUtil.Local2GMT());
    if (interval <= 0)
    {
      UpdateActivityRefreshTime();
      if (DataManager.Instance().worldIslands != null)
      {          
        var it = DataManager.Instance().worldIslands.GetEnumerator();
        var now = TimeUtil.Local2GMT();
        while (it.MoveNext())
        {
          var pair = it.Current;
          var island = pair.Value.data;
          // Empty islands are skipped; each activity island whose refresh time has passed gets its
          // own request.
          if (WorldPlanetUtil.IsIslandEmpty (island))
          {
            continue;
          }
          if (island.Enemy_type == enemy_type.Activity && TimeUtil.GetDateTime (island.Refresh_time) < now)
          {
            Network.Client.refresh_island_data (island.Island_id, new AsyncMethodCallback (delegate (System.Reflection.MethodInfo mi, object obj)
            {
              try
              {
                var island2 = RpcResult.getResult<island_data> (mi, obj);
                DataManager.Instance().ParseIsland (island2);
                if (WorldPlanetUtil.Instance () != null)
                {
                  WorldPlanetUtil.Instance ().RefrashIsland (island2.Island_id);
                }
              }
              catch (refresh_island_exception e)
              {
                // A refresh_island_exception is logged and otherwise ignored.
                LogDebug.Log ("refresh_island_exception error_code: " + e.Error_code);
              }
            }));
          }
        }
        // The enumerator is walked by hand and disposed once the loop ends.
        it.Dispose();
      }
    }
  }


  void UpdateNews()
  {
    DateTime now = TimeUtil.Local2GMT();
    for (int i = 0; i < breakOffNews.Count; i++)
    {
      var n = breakOffNews[i];
      // Each entry fires at most once, because it is set inactive before the dialog is shown.
      if(!n.active)
      {
        continue;
      }

      if(TimeUtil.GetDateTime(n.n.Dead_line) > now)
      {
        n.active = false;
        BreakOffSever();
      }
    }
  }

  void BreakOffSever()
  {
    // Any running guide is stopped before the blocking dialog appears.
    Guide.GuideManager.Stop();

    var message = I2.Loc.ScriptLocalization.Get("ServerBreakOff");
    WarningWindow sw = WarningWindow.GetDialog();
    // ForceToClick dialog showing the localized ServerBreakOff text; its callback reconnects
    // through Game.
    sw.type = TipWindowType.ForceToClick;
    sw.ShowDialog(true, message, () =>
      {
        Singleton<Game>.Instance.Reconnect();
      });
    sw.BringToTop();
  }


}
