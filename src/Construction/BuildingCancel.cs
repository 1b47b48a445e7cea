/*
 * Handles a player's request to stop an upgrade or cancel a construction on a building hole.
 * RequestCancel chooses the branch from the building's state, and a confirmation dialog runs it.
 * On confirmation, the local state is rolled back, half the wood and stone cost goes straight back
 * to the player, and the matching RPC is sent. The server's reply is compared with the refunded
 * amounts, and any mismatch goes to BuildingExceptionHandle. AfterToServer is raised with the hole
 * id once the request has been issued.
 */
using UnityEngine;
using I2.Loc;
using Thrift.Async;
using System.Reflection;

namespace Construction
{
    public class BuildingCancel
    {
        /// <summary>
        /// Raised right after the cancel RPC is issued, not from its reply callback. The flag is
        /// true for an upgrade and false for a construction.
        /// </summary>
        public static event BuildingCanelHandler AfterToServer;
        public static void RequestCancel(int hole_id)
        {
            BuildingData building = BuildingManager.Instance.Get(hole_id);
            // An unknown hole does nothing, and so does a building that is neither upgrading nor
            // constructing.
            if (building != null)
            {
                // Upgrading is checked first, so a building flagged as both upgrading and
                // constructing is treated as an upgrade.
                if (building.Upgrading())
                {
                    ConfirmStopUpgrade(hole_id, building);
                }
                else if (building.Constructing())
                {
                    ConfirmCancelConstruct(hole_id, building);
                }
            }
        }
        /// <summary>
        /// Refunds half the wood and stone cost of the given id, rounded down by integer division,
        /// then refreshes the resource display.
        /// </summary>
        private static void AddResource(int cancel_building_id)
        {
            int cost_wood = BuildingConfig.GetWoodCost(cancel_building_id);
            int cost_stone = BuildingConfig.GetStoneCost(cancel_building_id);
            DataManager.Instance().Player.Wood += (cost_wood / 2);
            DataManager.Instance().Player.Stone += (cost_stone / 2);
            PlayerRes.Instance.UpdateRes();
        }

        /// <summary>
        /// 取消升级
        /// </summary>
        /// <param name="hole_id"></param>
        /// <param name="building"></param>
        private static void ConfirmStopUpgrade(int hole_id, BuildingData building)
        {
            ConfirmWindow.GetDialog().ShowDialog(true, ScriptLocalization.Get("MajorCity/StopUpgrade"), string.Format(ScriptLocalization.Get("MajorCity/StopUpgradeDes"), building.name),
                new OnVoidHandler<bool>((bool yes) =>
                {
                    if (!yes) return;
                    // The state is rolled back before any refund. If the building is no longer
                    // upgrading, the dialog closes with no refund and no request.
                    if (!CancelUpgrade(building.instance_id)) return;
                    // The upgrade was paid at the next level's price, so the refund is based on
                    // that id. For example, id 305 refunds half of 306's cost.
                    int next_building_id = BuildingConfig.GetNextBuildingId(building.building_id);
                    int cost_wood = BuildingConfig.GetWoodCost(next_building_id);
                    Debug.Log ("cost_wood: " + cost_wood);
                    int cost_stone = BuildingConfig.GetStoneCost(next_building_id);
                    Debug.Log ("cost_stone: " + cost_stone);
                    // Integer halving rounds down, so a cost of 301 wood refunds 150.
                    DataManager.Instance().Player.Wood += (cost_wood / 2);
                    DataManager.Instance().Player.Stone += (cost_stone / 2);
                    PlayerRes.Instance.UpdateRes();
                    
                    // The refund has already been applied locally. The callback only checks the
                    // server's amounts against the same halves.
                    Network.Client.cancel_upgrade_building(hole_id, (MethodInfo mi, object client) =>
                        {
                            try
                            {
                                var result = RpcResult.getResult<cancel_upgrade_building_data>(mi, client);
                                if (result.Add_wood != (cost_wood / 2) || result.Add_stone != (cost_stone / 2))
                                {
                                    LogDebug.LogError("建筑取消数据不一致 客户端:wood" + (cost_wood / 2) + "stone" + (cost_stone / 2) + "服务端:wood" + result.Add_wood + "stone" + result.Add_stone);
                                    LogDebug.LogError("建筑id:" + next_building_id);
                                    // Thrown so that it is caught just below and handled by
                                    // BuildingExceptionHandle like other building errors.
                                    throw new building_exception{Error_code = building_exception_errcode.OTHERS};
                                }
                            }
                            catch (building_exception e)
                            {
                                BuildingExceptionHandle.HandleException(e);
                            }
                        });
                    if (AfterToServer != null)
                    {
                        AfterToServer(hole_id, true);
                    }
                }));
        }
        /// <summary>
        /// 取消建造
        /// </summary>
        private static void ConfirmCancelConstruct(int hole_id, BuildingData building)
        {
            ConfirmWindow.GetDialog().ShowDialog(true, ScriptLocalization.Get("MajorCity/CancelConstruct"), string.Format(ScriptLocalization.Get("MajorCity/CancelConstructDes"), building.name),
              new OnVoidHandler<bool>((bool yes) =>
              {
                  if (!yes) return;
                  // If the local cancel reports failure, no refund and no request follow.
                  if (!BuildingHelp.CancelConstruct(building.instance_id)) return;
                  // The construction refund is based on the building's current id, while the
                  // upgrade path uses the next id.
                  int cost_wood = BuildingConfig.GetWoodCost(building.building_id);
                  int cost_stone = BuildingConfig.GetStoneCost(building.building_id);
                  DataManager.Instance().Player.Wood += (cost_wood / 2);
                  DataManager.Instance().Player.Stone += (cost_stone / 2);

                  Network.Client.cancel_construct_building(hole_id, (MethodInfo mi, object client) =>
                      {
                          try
                          {
                              var result = RpcResult.getResult<cancel_construct_building_data>(mi, client);
                              if (result.Add_wood != (cost_wood / 2) || result.Add_stone != (cost_stone / 2))
                              {
                                  LogDebug.LogError("建筑取消数据不一致 客户端:wood" + (cost_wood / 2) + "stone" + (cost_stone / 2) + "服务端:wood" + result.Add_wood + "stone" + result.Add_stone);
                                  LogDebug.LogError("建筑id:" + building.building_id);
                                  throw new building_exception { Error_code = building_exception_errcode.OTHERS };
                              }
                          }
                          catch (building_exception e)
                          {
                              BuildingExceptionHandle.HandleException(e);
                          }
                      });
                  // Here the resource display is refreshed after the request is issued; the
                  // upgrade branch refreshes before it.
                  PlayerRes.Instance.UpdateRes();
                  if (AfterToServer != null)
                  {
                      AfterToServer(hole_id, false);
                  }
              }));
        }
        
        /// <summary>
        /// 去除建筑升级
        /// </summary>
        /// <param name="hole_id"></param>
        private static bool CancelUpgrade(int hole_id)
        {
            // Callers pass BuildingData.instance_id, which its constructor sets from the hole id.
            // The assert reports an unknown id, but Get is still called afterwards.
            LogDebug.Assert(BuildingManager.Instance.Contain(hole_id), "不存在建筑" + hole_id);
            BuildingData building = BuildingManager.Instance.Get(hole_id);
            // Returns true only when an upgrade was in progress and has now been cancelled.
            if (building.Upgrading())
            {
                building.CancelUpgrade();
                return true;
            }

            return false;
        }
    }
}
