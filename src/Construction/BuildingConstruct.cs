/*
 * Places a new level-1 building on a free hole and reports it to the server. ConstructPrejudge
 * takes the first entry of BuildingUtil's to-build list and reports one of three outcomes: no hole
 * left, castle level too low, or a hole to build on. ConstructAvaliable turns the first two
 * outcomes into error tips. RequestConstruct then runs the spend confirmation, deducts the cost
 * locally, creates the model and BuildingData, and sends construct_building with that cost. The
 * reply is compared with the deducted amounts, and a mismatch or a raw_exception goes to
 * BuildingExceptionHandle.
 */
using System;
using System.Collections.Generic;
using GameConfigs;
using HoneyComb;
using Thrift.Async;
using System.Reflection;
using I2.Loc;

namespace Construction
{
    public class ConstructConditionResult
    {
        /// <summary>
        /// hole_id and level_require start at -1 and avaliable starts at false until they are
        /// filled in.
        /// </summary>
        public int hole_id = -1;
        public int building_type;
        public bool avaliable = false;
        public int exi_amount;
        public int level_require = -1;
        public int ava_amount;
        public int max_amount;
    }
    public class BuildingConstruct
    {
        /// <summary>
        /// Both events receive the new building's instance id. BeforeToServer fires before
        /// construct_building is called, and AfterToServer fires right after the request is issued,
        /// not from its reply.
        /// </summary>
        public static event BuildConstructHandler BeforeToServer;
        public static event BuildConstructHandler AfterToServer;
        public static void RequestConstruct(int building_type, Vector2i xy)
        {

            // Nothing happens unless a hole is available. The hole id chosen there is used for the
            // costs, the model and the request.
            ConstructAvaliable(building_type, new OnVoidHandler<int>((int hole_id) =>
            {
                BuildingSpendProcess.ConfirmTaskWindow(hole_id, delegate()
                {
                    // A new building always starts at level 1, so type 3 gives id 301.
                    int building_id = BuildingConfig.BuildingType2Id(building_type, 1);
                    int object_id = ObjectUtil.GetObjectId(editor_object_type.BUILDING, building_id);
                    int cost_diamonds = 0;
                    // Diamonds come back through the ref parameter; wood and stone come from the
                    // returned list, and the last entry of each type wins.
                    List<ResourceData> list_cost = BuildingSpendProcess.BuildingTaskCost(hole_id, ref cost_diamonds);
                    int cost_wood = 0;
                    int cost_stone = 0;
                    //扣除资源
                    for (int i = 0; i < list_cost.Count; i++)
                    {
                        if (list_cost[i].type == (int)resource_type.WOOD)
                        {
                            cost_wood = list_cost[i].amount;
                            DataManager.Instance().Player.Wood -= list_cost[i].amount;
                        }
                        if (list_cost[i].type == (int)resource_type.STONE)
                        {
                            cost_stone = list_cost[i].amount;
                            DataManager.Instance().Player.Stone -= list_cost[i].amount;
                        }
                    }
                    // Diamonds are deducted once, outside the loop, and the resource display is
                    // refreshed after all deductions.
                    DataManager.Instance().Player.Diamond -= cost_diamonds;

                    PlayerRes.Instance.UpdateRes();
                    // The model is registered at the requested grid position before BuildingData
                    // is created from it. data.behavior must already exist here, because the
                    // camera focuses on its object.
                    ConstructionModel model = ConstructionManager.Instance.AddPlayerModel(hole_id, object_id, xy);
                    BuildingData data = BuildingHelp.Instance.ConfirmToBuild(model);
                    ViewController.Instance.FocusPoint(data.behavior.gameObject.transform.position, 0.3f);

                    if (BeforeToServer != null)
                    {
                        BeforeToServer(data.instance_id);
                    }
                    cost costOperateMaterial = new cost();
                    costOperateMaterial.Wood = cost_wood;
                    costOperateMaterial.Stone = cost_stone;
                    costOperateMaterial.Diamond = cost_diamonds;
                    // The request carries the hole, the grid position, the current time converted
                    // by TimeUtil.Local2GMT, and the locally computed cost.
                    Network.Client.construct_building(hole_id, xy.x, xy.y, TimeUtil.GetDateTime(TimeUtil.Local2GMT()), costOperateMaterial, delegate(MethodInfo mi, object client)
                    {                        
                        try
                        {
                            var result = RpcResult.getResult<construct_building_data>(mi, client);
                            // Diamond use is recorded as soon as a result is read, before the
                            // amounts are compared.
                            UM.UseDiamond(DiamondUse.BuildingConstruct, cost_diamonds);
                            // All three amounts must match what was deducted. Any difference is
                            // logged and raised as a building_exception.
                            if (result.Dec_wood != cost_wood || result.Dec_stone != cost_stone || result.Dec_diamond != cost_diamonds)
                            {
                                LogDebug.LogError("建筑建设消耗数据不一致 客户端:wood" + cost_wood + "stone" + cost_stone + "diamonds" + cost_diamonds + "服务端:wood" + result.Dec_wood + "stone" + result.Dec_stone + "diamonds" + result.Dec_diamond);
                                LogDebug.LogError("建筑id:" + building_id);
                                throw new building_exception { Error_code = building_exception_errcode.OTHERS };
                            }
                        }
                        catch (raw_exception e)
                        {
                            // A raw_exception is converted into a generic building_exception so
                            // that it goes through the same handler.
                            LogDebug.LogError("建筑建设消耗数据不一致, "+building_id+ e.Msg);
                            BuildingExceptionHandle.HandleException(new building_exception{Error_code = building_exception_errcode.OTHERS});
                        }
                        catch (building_exception e)
                        {
                            BuildingExceptionHandle.HandleException(e);
                        }
                    });
                    if (AfterToServer != null)
                    {
                        AfterToServer(data.instance_id);
                    }
                });
            }));
        }

        public static bool ConstructPrejudge(int building_type, OnVoidHandler reach_max, OnVoidHandler<int> need_upgrade, OnVoidHandler<int> to_build)
        {
            int castle_level = BuildingManager.Instance.GetCastle().level;
            List<City> city = BuildingUtil.GetToBeBuildList(building_type);
            // An empty list from GetToBeBuildList ends with reach_max and a false result.
            if (city.Count <= 0)
            {
                if (reach_max != null) { reach_max(); }
                return false;
            }
            // Only the first entry is checked. If its required castle level is above the current
            // one, need_upgrade receives that level, for example 5 when the castle is level 3.
            if (city.Count > 0 && city[0].stronghold_level > castle_level)
            {
                if (need_upgrade != null) { need_upgrade(city[0].stronghold_level); }
                return false;
            }
            // Otherwise the first entry's hole id is passed to to_build. Every callback is
            // optional.
            if (to_build != null) { to_build(city[0].hole_id); }
            return true;
        }

        public static bool ConstructAvaliable(int building_type, OnVoidHandler<int> to_build = null)
        {
            // Returns the prejudge result. The two failure cases show error tips with their colour
            // tags removed.
            return ConstructPrejudge(building_type, delegate()
            {
                string msg = ScriptLocalization.Get("MajorCity/MaxBuildingAmount");
                msg = StringFormatUtil.WipeoffColor(msg);
                TipShow.MsgTipError(msg);
            }, delegate(int require_level)
            {
                string msg = string.Format(ScriptLocalization.Get("MajorCity/NeedUpgradeToBuild"), require_level);
                msg = StringFormatUtil.WipeoffColor(msg);
                TipShow.MsgTipError(msg);
            }, delegate(int hole_id)
            {
                if (to_build != null) { to_build(hole_id); }
            });
        }
    }
}
