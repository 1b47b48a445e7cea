/*
 * Starts a building upgrade at a hole once BuildingSpendProcess has confirmed the costs. Inside
 * the confirmed action it raises BeforeToServer and recomputes the resource split. It then deducts
 * wood, stone and gems from local player data, marks the upgrade begun and sends the request; the
 * reply is only checked against the local figures. AfterToServer fires once the request is sent.
 * UnlockData is a plain type and amount record.
 */
using System;
using Thrift.Async;
using System.Reflection;

namespace Construction
{
    public class UnlockData
    {
        public int type;
        public int amount;
		public bool new_item = true;
    }

	public class BuildingUpgrade
    {
        public static event BuildingUpgradeHandler BeforeToServer;
        public static event BuildingUpgradeHandler AfterToServer;

		public static void RequestUpgrade(int hole_id)
		{
			BuildingSpendProcess.ConfirmTaskWindow(hole_id, () =>
			{
				// Assumes a building already sits in this hole.
				BuildingData building = BuildingManager.Instance.Get(hole_id);

				if (BeforeToServer != null)
				{
					BeforeToServer(hole_id);
				}

				int cost_wood = 0;
				int cost_stone = 0;
				int cost_diamonds = 0;
				// Recomputed here rather than reused from the dialog, so it reflects the balance
				// after any speed-up in the confirm step.
				System.Collections.Generic.List<ResourceData> costs = BuildingSpendProcess.BuildingTaskCost(hole_id, ref cost_diamonds);
				for (int i = 0; i < costs.Count; ++i)
				{
					if (costs[i].type == 2)
					{
						cost_wood = costs[i].amount;
						DataManager.Instance().Player.Wood -= costs[i].amount;
					}
					if (costs[i].type == 3)
					{
						cost_stone = costs[i].amount;
						DataManager.Instance().Player.Stone -= costs[i].amount;
					}
				}
				DataManager.Instance().Player.Diamond -= cost_diamonds;


				DateTime spend_time = TimeUtil.Local2GMT();
				// The upgrade start and the request share the same GMT time.
				building.BeginUpgrade(spend_time);
				cost pay = new cost();
				pay.Wood = cost_wood;
				pay.Stone = cost_stone;
				pay.Diamond = cost_diamonds;
				Network.Client.upgrade_building(hole_id, TimeUtil.GetDateTime(spend_time), pay, (MethodInfo mi, object client) =>
				{
					try
					{
						upgrade_building_data result = RpcResult.getResult<upgrade_building_data>(mi, client);
                        UM.UseDiamond(DiamondUse.BuildingUpgrade, cost_diamonds);
						// Any difference in the server's deductions is logged and handled as a
						// generic building error.
						if (result.Dec_wood != cost_wood || result.Dec_stone != cost_stone || result.Dec_diamond != cost_diamonds)
						{
							LogDebug.LogError("建筑升级消耗数据不一致 客户端:wood" + cost_wood + " stone" + cost_stone + " diamonds" + cost_diamonds + "服务端:wood" + result.Dec_wood + " stone" + result.Dec_stone + " diamonds" + result.Dec_diamond);
							LogDebug.LogError("建筑id:" + building.building_id);
							throw new building_exception { Error_code = building_exception_errcode.OTHERS };
						}
					}
					catch (raw_exception err)
					{
						LogDebug.LogError("升级消耗数据不一致, 下一级建筑id:" + building.building_id + err.Msg);
						BuildingExceptionHandle.HandleException(new building_exception { Error_code = building_exception_errcode.OTHERS });
					}
					catch (building_exception err)
					{
						BuildingExceptionHandle.HandleException(err);
					}
				});
				PlayerRes.Instance.UpdateRes();
				if (AfterToServer != null)
				{
					AfterToServer(hole_id);
				}
			});
		}
    }


}
