/*
 * Works out what starting the next build or upgrade at a hole costs, and runs the confirmation
 * that must succeed before it starts. The target is the next level of the building in the hole, or
 * level 1 of the hole's building type when the hole is empty. Resource shortfalls are priced in
 * gems, and finishing the task already in progress is priced from its remaining time.
 * ConfirmTaskWindow combines the two prices and shows the matching dialog. It pays for the
 * speed-up through BuildingSpeedup, then calls the caller's action, which must pay for the
 * resources itself.
 */
using UnityEngine;
using Thrift.Async;
using System.Collections.Generic;

namespace Construction
{
    public class BuildingSpendProcess
    {
        /// <summary>
        /// Lists how much wood (type 2) and stone (type 3) is short for the next build or upgrade
        /// at this hole. cost_diamonds is the gem price of the shortfall of every short resource
        /// (ResourceToDiamondsInBuilding takes off what the player holds).
        /// </summary>
        public static List<ResourceData> BuildTaskLack(int hole_id, ref int cost_diamonds)
        {
            List<ResourceData> lack = new List<ResourceData>();
            int needbuildingId = -1;
            // Reset first, since the ref value is only added to below.
            cost_diamonds = 0;
            if (BuildingManager.Instance.Contain(hole_id))
            {
                needbuildingId = BuildingConfig.GetNextBuildingId(BuildingManager.Instance.Get(hole_id).building_id);
            }
            else
            {
                needbuildingId = BuildingConfig.BuildingType2Id(BuildingConfig.TypeInHole(hole_id), 1);
            }
            int wood_cost = BuildingConfig.GetWoodCost(needbuildingId);
            if (wood_cost > DataManager.Instance().Player.Wood)
            {
                lack.Add(new ResourceData(2, wood_cost - DataManager.Instance().Player.Wood));
                cost_diamonds += ResourceConvert.ResourceToDiamondsInBuilding(resource_type.WOOD, wood_cost, true);

            }
            int stone_cost = BuildingConfig.GetStoneCost(needbuildingId);
            if (stone_cost > DataManager.Instance().Player.Stone)
            {
                lack.Add(new ResourceData(3, stone_cost - DataManager.Instance().Player.Stone));
                cost_diamonds += ResourceConvert.ResourceToDiamondsInBuilding(resource_type.STONE, stone_cost, true);

            }
            return lack;

        }

		/// <summary>
		/// Lists what will actually be taken. When the player is short, the entry is all they hold
		/// of that resource, plus the gem price ResourceToDiamondsInBuilding gives; otherwise it is
		/// the full cost. Example: a wood cost of 500 with 300 held adds a wood entry of 300 plus
		/// that gem price. A zero cost adds no entry.
		/// </summary>
		public static List<ResourceData> BuildingTaskCost(int hole_id, ref int cost_diamonds)
		{
			List<ResourceData> cost = new List<ResourceData>();
			int needbuildingId = -1;
			cost_diamonds = 0;
			if (BuildingManager.Instance.Contain(hole_id))
			{
				needbuildingId = BuildingConfig.GetNextBuildingId(BuildingManager.Instance.Get(hole_id).building_id);
			}
			else
			{
				needbuildingId = BuildingConfig.BuildingType2Id(BuildingConfig.TypeInHole(hole_id), 1);
			}
			int wood_cost = BuildingConfig.GetWoodCost(needbuildingId);
			if (wood_cost > DataManager.Instance().Player.Wood)
			{
				cost.Add(new ResourceData(2, DataManager.Instance().Player.Wood));
				cost_diamonds += ResourceConvert.ResourceToDiamondsInBuilding(resource_type.WOOD, wood_cost, true);

			}
			else if (wood_cost > 0)
			{
				cost.Add(new ResourceData(2, wood_cost));

			}
			int stone_cost = BuildingConfig.GetStoneCost(needbuildingId);
			if (stone_cost > DataManager.Instance().Player.Stone)
			{
				cost.Add(new ResourceData(3, DataManager.Instance().Player.Stone));
				cost_diamonds += ResourceConvert.ResourceToDiamondsInBuilding(resource_type.STONE, stone_cost, true);

			}
			else if(stone_cost > 0)
			{
				cost.Add(new ResourceData(3, stone_cost));

			}
			return cost;
		}

        //完成当前的操作需要
        public static int FinishCurTaskCost()
        {
            BuildingData building = BuildingManager.Instance.GetOperating();
            // No operating building, or no time left, costs nothing.
            int remain = building != null ? building.RemainMins() : 0;
            // all_secs receives OperationMins, the task's total length, which the conversion gets
            // along with the minutes left.
            int all_secs = building != null ? building.OperationMins() : 0;
            LogDebug.Log("完成当前任务所需时间(分钟): " +remain);
            if (0 < remain)
            {
                return ResourceConvert.TimeToDiamondsInBuilding(remain, all_secs);
            }
            return 0;
        }


        public static void ConfirmTaskWindow(int hole_id, OnVoidHandler ok)
        {
            int cur_cost_diamonds = 0;
            string name = BuildingConfig.GetBuildingName(BuildingConfig.TypeInHole(hole_id));
            List<ResourceData> lacks = BuildTaskLack(hole_id, ref cur_cost_diamonds);
            int lst_cost_diamonds = FinishCurTaskCost();
            // Nothing to pay, so the action runs at once.
            if (lst_cost_diamonds <= 0 && cur_cost_diamonds <= 0)
            {
                ok();
            }
			else if (lst_cost_diamonds > 0 && cur_cost_diamonds <= 0) 
			{
                // GetOperating is non-null here, since FinishCurTaskCost returns more than zero
                // only when a building is operating.
                string lst_name = BuildingManager.Instance.GetOperating().name;
                string des = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/FinishLstBeginNew"), lst_name, name);
				SpendDiamondsWindow.GetDialog().ShowDialog(I2.Loc.ScriptLocalization.Get("BuildersAreBusy"), des, lst_cost_diamonds, () =>
				{
					// Balance is checked when the player confirms, not when the dialog opens.
					if (lst_cost_diamonds > DataManager.Instance().Player.Diamond)
					{
						GotoRecharge.Show();
					}
					else if (BuildingSpeedup.SpeedupWithoutDialog())
					{
						// The action runs only after the speed-up succeeds.
						ok();
					}
				});
			}
			else if (lst_cost_diamonds <= 0 && cur_cost_diamonds > 0)
			{
				BuyResWindow.GetDialog().ShowDialog(true, 
                    I2.Loc.ScriptLocalization.Get("SpendDiamonds"), 
                    I2.Loc.ScriptLocalization.Get("SpendDiamondsDes"), 
                    cur_cost_diamonds, 
                    lacks, 
                    () =>
				{
					if (cur_cost_diamonds > DataManager.Instance().Player.Diamond)
					{
						GotoRecharge.Show();
					}
					else
					{
						// The gems for the shortfall are not taken here; the action takes them
						// when it recomputes the cost.
						ok();
					}
				});
			}
			else if (lst_cost_diamonds > 0 && cur_cost_diamonds > 0)
			{
				string lst_name = BuildingManager.Instance.GetOperating().name;
                string des = string.Format(I2.Loc.ScriptLocalization.Get("MajorCity/FinishBuildBuyRes"), lst_name, name);
				BuyResWindow.GetDialog().ShowDialog(true, 
                    I2.Loc.ScriptLocalization.Get("SpendDiamonds"), 
                    des, 
                    lst_cost_diamonds + cur_cost_diamonds, 
                    lacks, 
                    () =>
				{
					// The combined price must be covered; the speed-up takes its share, and the
					// action pays for the resources.
					if (lst_cost_diamonds + cur_cost_diamonds > DataManager.Instance().Player.Diamond)
					{
						GotoRecharge.Show();
					}
					else if (BuildingSpeedup.SpeedupWithoutDialog())
					{
						ok();
					}
				});
			}
		    
        }
    }
}
