/*
 * Handles finishing a building's upgrade instantly with diamonds. RequestAtOnce prices the next
 * level through GetNeedDiamond and asks for confirmation. UpgradeAtOnce then deducts diamonds,
 * adds experience and upgrades the building locally before it tells the server. The server
 * callback checks that the diamonds charged and the experience awarded match the client's figures,
 * and sends any mismatch or error to the building exception handler. The static BeforeToServer and
 * AfterToServer events bracket the request so other code can react by hole ID.
 */
using UnityEngine;

using Thrift.Async;
using System.Reflection;

namespace Construction
{
    public class BuildingAtOnce : MonoBehaviour
    {

        /// <summary>
        /// Raised at the end of UpgradeAtOnce, right after the request call, not from the server
        /// callback.
        /// </summary>
        public static event BuildAtOnceHandler AfterToServer;

        /// <summary>
        /// Raised after the local upgrade and before the request is sent.
        /// </summary>
        public static event BuildAtOnceHandler BeforeToServer;

        /// <summary>
            /// 请求一键完成
            /// </summary>
        /// <param name="hole_id"></param>
        public static void RequestAtOnce(int hole_id)
        {
            BuildingData dat = BuildingManager.Instance.Get(hole_id);
            // The price is taken from the next level's building ID, because that is the building
            // the upgrade produces.
            int nextBuildingId = BuildingConfig.GetNextBuildingId(dat.building_id);
            int diamondCost = GetNeedDiamond(nextBuildingId);
            string info = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/InstantUpgradeDes"), dat.name, diamondCost);
            SpendDiamondsWindow.GetDialog().ShowDialog(I2.Loc.ScriptLocalization.Get("MajorCity/InstantUpgrade"), info, diamondCost, 
                delegate() {
                    // The handler receives the shortfall and the total cost but only opens
                    // recharge.
                    UpgradeAtOnce(hole_id, delegate(int lack,int cost) { 
                        GotoRecharge.Show();
                    });
                });
        }

        /// <summary>
        /// 完成需要的花费
        /// </summary>
        /// <param name="building_id"></param>
        /// <returns></returns>
        public static int GetNeedDiamond(int building_id)
        {
            // Sums the diamond equivalents of wood, stone and build time; each part counts only
            // when positive, so a level with no costs gives 0.
            int needDiamond = 0;
            int woodCost = BuildingConfig.GetWoodCost(building_id);
            if (woodCost > 0)
            {
                needDiamond += ResourceConvert.ResourceToDiamondsInBuilding(resource_type.WOOD, woodCost);
            }

            int metalCost = BuildingConfig.GetStoneCost(building_id);
            if (metalCost > 0)
            {
                needDiamond += ResourceConvert.ResourceToDiamondsInBuilding(resource_type.STONE, metalCost);
            }

            int buildTimeCost = BuildingConfig.GetBuildingTime(building_id);
            // Seconds are rounded up to whole minutes: 90 seconds becomes 2 and 60 stays 1.
            int buildTimeCostMinute = Mathf.CeilToInt(buildTimeCost / 60.0f);
            if (buildTimeCost > 0)
            {
                needDiamond += ResourceConvert.TimeToDiamondsInBuilding(buildTimeCostMinute, buildTimeCostMinute);
            }
            return needDiamond;
        }

        /// <summary>
        /// 一键完成
        /// </summary>
        /// <param name="hole_id"></param>
        public static void UpgradeAtOnce(int hole_id, RequireDiamond handler = null){
            BuildingData building = BuildingManager.Instance.Get(hole_id);
            // A building that is already busy is left untouched, and nothing is charged.
            if (building.IsOperating())
                return;

            int next_building_id = BuildingConfig.GetNextBuildingId(building.building_id);
            int own_diamond = DataManager.Instance().Player.Diamond;
            int need_diamonds = GetNeedDiamond(next_building_id);
            int award_exp = BuildingConfig.GetExp(next_building_id);
            
            // On a shortfall the handler gets the lack and the total: needing 50 with 30 owned
            // passes 20 and 50, and the method stops there.
            if(own_diamond < need_diamonds && handler != null)
            {//钻石不够
                handler(need_diamonds - own_diamond,need_diamonds);
                return;
            }

            // Diamonds and experience change locally before the server replies, so the UI shows
            // the result at once.
            DataManager.Instance().Player.Diamond -= need_diamonds;
            //增加经验值
            DataManager.Instance().Player.Experience += award_exp;

            //提示
            TipShow.MsgTipInfo( string.Format(I2.Loc.ScriptLocalization.Get("GetExp"), award_exp) );

            building.UpgradeAtOnce(); //先提升等级 防止发给服务器没有收到回应界面不更新

            if(BeforeToServer != null)
                BeforeToServer(hole_id);

            cost finish_cost = new cost();
            finish_cost.Diamond = need_diamonds;
            Network.Client.immediately_upgrade_building(hole_id, finish_cost, delegate(MethodInfo mi, object client)
            {
                try
                {
                    immediately_upgrade_building_data result = RpcResult.getResult<immediately_upgrade_building_data>(mi, client);

                    // IDs from 100 to 199 count as the castle, and the last two digits give its
                    // level: 105 reports level 5.
                    if (building.building_id / 100 == 1)
                    {
                        UM.SetCastleLevel(building.building_id % 100);
                    }

                    UM.UseDiamond(DiamondUse.BuildingAtOnce, need_diamonds);

                    // A server total that differs from the client's is logged and thrown as a
                    // building_exception, which the catch below passes to the handler.
                    if (result.Award_exp != award_exp || result.Dec_diamond != need_diamonds)
                    {
                        LogDebug.LogError(new object[] { string.Concat(new object[] { "一键完成消耗数据不一致 客户端exp:" ,award_exp," diamond:",need_diamonds," 服务端exp:" ,result.Award_exp ," diamond:",result.Dec_diamond}) });
                        LogDebug.LogError(new object[]{ "下一级建筑id:"+next_building_id });
                        throw new building_exception() { Error_code = building_exception_errcode.OTHERS };
                    }

                }
                catch (raw_exception e)
                {
                    // Any raw_exception raised while reading the result is logged and reported as
                    // an OTHERS building error.
                    LogDebug.LogError(new object[]{string.Concat("一键完成消耗数据不一致, 下一级建筑id:",next_building_id,e.Msg)});
                    //出现未知异常 但还未处理 默认此为其他异常
                    BuildingExceptionHandle.HandleException(new building_exception() { Error_code = building_exception_errcode.OTHERS });
                }
                catch (building_exception e)
                {
                    //这里的异常都需要客户端进行处理的错误
                    BuildingExceptionHandle.HandleException(e);
                }

            });
            // Refreshes the resources shown after the local diamond deduction.
            PlayerRes.Instance.UpdateRes();
            if (AfterToServer != null)
                AfterToServer(hole_id);
        }
    }
}
