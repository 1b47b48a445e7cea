/*
 * Finishes the building currently under construction or upgrade at once for gems. Speedup shows a
 * priced confirmation dialog; SpeedupWithoutDialog does the work and is also called from the spend
 * flow in BuildingSpendProcess. SpeedupWithoutDialog checks the balance, then deducts gems and
 * grants the finished building's experience on the local player data. It ends the task locally,
 * sends the matching request, and in the reply callback compares the server's experience and gem
 * figures with the local ones. GotoRecharge is the shared prompt that opens the store when gems
 * run short.
 */
using System;
using Thrift.Async;
using System.Reflection;

/// <summary>
/// Shows a confirm dialog asking the player to recharge; confirming opens the store window.
/// </summary>
public static class GotoRecharge
{
	private static OnVoidHandler m_ok;
	public static void Show()
	{
		WarningWindow window = WarningWindow.GetDialog();
		window.ShowDialog(true, I2.Loc.ScriptLocalization.Get("GoToRecharge"), () =>
		{
			UIAppStore.Open();
		});
	}
}

namespace Construction
{
    public class BuildingSpeedup
    {
        /// <summary>
        /// Raised with the instance id right after the speed-up request is sent, before any reply.
        /// </summary>
        public static event BuildSpeedupHandler AfterToServer;

        //asyn
        public static bool SpeedupWithoutDialog()
        {
            // Acts on whichever building is operating, not on a chosen hole; when none is
            // operating, nothing changes and true is returned.
            BuildingData building = BuildingManager.Instance.GetOperating();
            if (building != null)
            {
				// The same price the dialogs quoted, recomputed now from the remaining time.
				int need_diamonds = BuildingSpendProcess.FinishCurTaskCost();
				int hold_diamond = DataManager.Instance().Player.Diamond;
				if (need_diamonds > hold_diamond) 
				{
					GotoRecharge.Show();
					return false;
				}
                // Gems are taken locally before the server answers; the callback only checks the
                // figures.
                DataManager.Instance().Player.Diamond -= need_diamonds;

                int cur_building_id = building.building_id;
                // Experience comes from the config of the level being finished, so an upgrade uses
                // the next building id.
                if (building.Upgrading())
                {
                    cur_building_id = BuildingConfig.GetNextBuildingId(cur_building_id);
                }
                int award_exp = GameConfigs.Config.Instance.Get<GameConfigs.Building>(cur_building_id).award_exp;
                DataManager.Instance().Player.Experience += award_exp;
                TipShow.MsgTipInfo(string.Format(I2.Loc.ScriptLocalization.Get("GetExp"), award_exp));
                DateTime spend_time = TimeUtil.Local2GMT();
                // Construction and upgrade use different requests and reply types; the end time
                // sent is the same GMT time used to end the task locally.
                if (building.Constructing())
                {
                    building.EndConstruct(spend_time);
                    cost pay = new cost();
                    pay.Diamond = need_diamonds;

                    Network.Client.speedup_construct_building(building.instance_id, TimeUtil.GetDateTime(spend_time), pay, (MethodInfo mi, object client) =>
                    {
                        try
                        {
                            completed_immediately_data result = RpcResult.getResult<completed_immediately_data>(mi, client);
                            // Any mismatch with the local figures becomes a building_exception,
                            // which the catch below handles.
                            if (result.Award_exp != award_exp || result.Dec_diamond != need_diamonds)
                            {
                                LogDebug.LogError("加速建造消耗数据不一致 客户端exp:" + award_exp + " diamond:" + need_diamonds + " 服务端exp:" + result.Award_exp + " diamond:" + result.Dec_diamond);
                                throw new building_exception { Error_code = building_exception_errcode.OTHERS };
                            }
                        }
                        catch (raw_exception err)
                        {
                            // An RPC-level error is logged and reported as a generic building
                            // error.
                            LogDebug.LogError("加速完成升级消耗数据不一致, 建筑id:" + cur_building_id + err.Msg);
                            BuildingExceptionHandle.HandleException(new building_exception { Error_code = building_exception_errcode.OTHERS });
                        }
                        catch (building_exception err)
                        {
                            BuildingExceptionHandle.HandleException(err);
                        }
                    });
                }
                else if (building.Upgrading())
                {
                    building.EndUpgrade(spend_time);
                    cost pay = new cost();
                    pay.Diamond = need_diamonds;

                    Network.Client.speedup_upgrade_building(building.instance_id, TimeUtil.GetDateTime(spend_time), pay, (MethodInfo mi, object client) =>
                    {
                        try
                        {
                            speedup_building_data result = RpcResult.getResult<speedup_building_data>(mi, client);
                            // Only the upgrade path reports the gem use to UM, and it does so
                            // before the check.
                            UM.UseDiamond(DiamondUse.BuildingSpeedup, need_diamonds);
                            if (result.Award_exp != award_exp || result.Dec_diamond != need_diamonds)
                            {
                                LogDebug.LogError("加速升级消耗数据不一致 客户端exp:" + award_exp + " diamond:" + need_diamonds + " 服务端exp:" + result.Award_exp + "diamond:" + result.Dec_diamond);
                                throw new building_exception { Error_code = building_exception_errcode.OTHERS };
                            }
                        }
                        catch (raw_exception err)
                        {
                            LogDebug.LogError("加速完成升级消耗数据不一致, 下一级建筑id:" + cur_building_id + err.Msg);
                            BuildingExceptionHandle.HandleException(new building_exception { Error_code = building_exception_errcode.OTHERS });
                        }
                        catch (building_exception err)
                        {
                            BuildingExceptionHandle.HandleException(err);
                        }
                    });
                }
                // Refreshes the resource display after the local deductions.
                PlayerRes.Instance.UpdateRes();
                if (AfterToServer != null)
                {
                    AfterToServer(building.instance_id);
                }
            }
            return true;
        }

        //watiting asyn
        public static void Speedup(int hole_id)
        {
            // The hole only decides the dialog text; the speed-up itself acts on the operating
            // building.
            BuildingData building = BuildingManager.Instance.Get(hole_id);
            int need_diamond = BuildingSpendProcess.FinishCurTaskCost();
            // Balance is read when the dialog opens; SpeedupWithoutDialog checks it again against
            // the live value.
            int cur_diamond = DataManager.Instance().Player.Diamond;
            
            // Stays empty when the building is neither upgrading nor constructing.
            string des = string.Empty;
            if (building.Upgrading())
            {
                des = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/SpendsDiamondsSpeedup"), building.name, need_diamond);
            }
            else if (building.Constructing())
            {
                des = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/SpendsDiamondsConstruct"), building.name, need_diamond);
            }
			SpendDiamondsWindow.GetDialog().ShowDialog(I2.Loc.ScriptLocalization.Get("FinishNow"), des, need_diamond, () =>
			{
				if (need_diamond > cur_diamond)
				{
					GotoRecharge.Show();
				}
				else
				{
					SpeedupWithoutDialog();
				}
			});
        }
    }
}
