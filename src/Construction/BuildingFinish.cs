/*
 * Finishes a building job on the client and spreads the news. RequestFinish ends the construction
 * or upgrade at its recorded finish time, credits the configured experience and shows a tip. It
 * optionally confirms with the server, then refreshes player info and calls every registered
 * listener with the hole id. Listeners live in one static list shared by all callers and stay
 * registered until RemoveListener is called with the same delegate.
 */
using System;
using System.Collections.Generic;
using System.Reflection;

namespace Construction
{
    /// <summary>
    /// Ends a construction or upgrade whose time is up, tells the server and then every listener
    /// with the hole id.
    /// </summary>
    public class BuildingFinish
    {
        private static List<Action<int>> listeners = new List<Action<int>>();

        public static void AddListener(Action<int> listener)
        {
            // The same delegate is stored only once, so a second AddListener is ignored and one
            // RemoveListener clears it.
            if (!listeners.Contains(listener))
            {
                listeners.Add(listener);
            }
        }

        public static void RemoveListener(Action<int> listener)
        {
            listeners.Remove(listener);
        }

        /// <summary>
        /// The job is ended locally at its finish time, so a later tick finds nothing to finish;
        /// to_server sends construct_upgrade_finish and checks the server's numbers against it.
        /// </summary>
        public static void RequestFinish(int hole_id, bool to_server)
        {
            BuildingData building = BuildingManager.Instance.Get(hole_id);
            // For an unknown hole, or a building with no job running, nothing happens: no
            // experience, no request and no listener call.
            if (building == null || !building.IsOperating())
            {
                return;
            }

            // Constructing decides which job ends; either job is closed at finish_time rather than
            // at the current time.
            if (building.Constructing())
            {
                building.EndConstruct(building.finish_time);
            }
            else
            {
                building.EndUpgrade(building.finish_time);
            }
            // Experience is credited locally before any server reply; both values are kept so the
            // reply can be compared with them.
            int building_id = building.building_id;
            int award_exp = BuildingConfig.GetExp(building_id);
            DataManager.Instance().Player.Experience += award_exp;
            TipShow.MsgTipInfo(string.Format(I2.Loc.ScriptLocalization.Get("GetExp"), award_exp));

            if (to_server)
            {
                Network.Client.construct_upgrade_finish(hole_id, (MethodInfo mi, object client) =>
                {
                    try
                    {
                        construct_upgrade_finish_data result = RpcResult.getResult<construct_upgrade_finish_data>(mi, client);
                        // Any difference in building id or experience is logged with both sides
                        // and thrown as a building_exception with OTHERS. The catch below passes
                        // it to the shared handler, just like a server error.
                        if (result.Building_id != building_id || result.Award_exp != award_exp)
                        {
                            LogDebug.LogError("建筑完成数据不一致 客户端:" + building_id + " exp" + award_exp + " 服务端:" + result.Building_id + " exp" + result.Award_exp);
                            throw new building_exception { Error_code = building_exception_errcode.OTHERS };
                        }
                    }
                    catch (building_exception e)
                    {
                        BuildingExceptionHandle.HandleException(e);
                    }
                });
            }

            // Runs right after the request is sent, without waiting for its reply.
            PlayerRes.RequestPlayerInfo();
            // Listeners are called from a copy, so one that adds or removes listeners during the
            // call does not disturb this loop.
            Action<int>[] copy = listeners.ToArray();
            for (int i = 0; i < copy.Length; i++)
            {
                copy[i](hole_id);
            }
        }
    }
}
