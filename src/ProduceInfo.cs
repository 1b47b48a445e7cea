/*
 * Tracks one producer's uncollected resource stock and settles a collection against the player's
 * gold, wood or stone capacity. receiveNum recomputes produce from the hours elapsed since
 * Finish_time at produce_speed per hour, adds what was left in Temp_depot, and caps the sum at
 * store_limit. receive then splits the amount into what the player can take now and the overflow,
 * which stays in Temp_depot. It also resets produce to 0 and restarts Finish_time at the given
 * time. Capacities and stocks are read from DataManager's Player.
 */
using UnityEngine;

public class ProduceInfo {
	public bool goThroughMessage;
	public resource_type Produce_type;
	public int produce;
	public int Temp_depot;
	public int produce_speed;
	public System.DateTime Finish_time;
	public int store_limit;
	public Vector3 animatorSpawn;
	public int Hole_id = -1;
	public int Building_id = -1;

	public ProduceInfo()
	{
	}

	/// <summary>
	/// Returns how much of recv fits under the player's capacity and keeps the rest in Temp_depot
	/// for the next collection. Finish_time moves to now, so later production counts from this
	/// moment.
	/// </summary>
	public int receive(int recv, System.DateTime now)
	{
		Debug.Log("HoldID:" + Hole_id + " Temp_depot:" + Temp_depot + " Time_Now:" + now + " Time_Finish:" + Finish_time
			+ " 时间差：" + (now - Finish_time).TotalSeconds + "(秒) 生产速度：" + produce_speed + "实际收取：" + recv);
		Player player = DataManager.Instance().Player;
		if (Produce_type == resource_type.GOLD)
		{
			// Example: Gold 900, capacity 1000, recv 300: BackRes(1200, 1000) gives 200, so
			// Temp_depot becomes 200 and the method returns 100. With Gold already at 1100, the
			// overflow 400 is capped at recv 300 and 0 is returned.
			Temp_depot = Mathf.Min(recv, BackRes(player.Gold + recv, getGoldMax()));
		}
		else if (Produce_type == resource_type.WOOD)
		{
			Temp_depot = Mathf.Min(recv, BackRes(player.Wood + recv, getWoodMax()));
		}
		else if (Produce_type == resource_type.STONE)
		{
			Temp_depot = Mathf.Min(recv, BackRes(player.Stone + recv, getStoneMax()));
		}
		produce = 0;
		Finish_time = now;
		return recv - Temp_depot;
	}

	/// <summary>
	/// Whole units produced since Finish_time at produce_speed per hour, floored; seconds are
	/// truncated first, and a time before Finish_time yields 0. Example: 1800 seconds at speed 100
	/// gives 50; 35 seconds at speed 100 gives 0.97, floored to 0.
	/// </summary>
	public int CalcProduceRes(System.DateTime time)
	{
		System.TimeSpan span = time - Finish_time;
		int seconds = (int)span.TotalSeconds;
		if (seconds < 0)
		{
			return 0;
		}
		float amount = seconds / 3600f * produce_speed;
		return Mathf.FloorToInt(amount);
	}

	public bool canReceive()
	{
		return produce > 0;
	}

	public bool needNotify()
	{
		// The threshold is 2% of store_limit, floored: store_limit 1000 gives 20, so produce 21
		// notifies and 20 does not.
		int threshold = Mathf.FloorToInt(store_limit * 0.02f);
		return produce > threshold;
	}

	/// <summary>
	/// True when the player's stock of this resource is at or above its capacity; any other
	/// resource type counts as full.
	/// </summary>
	public bool broke()
	{
		Player player = DataManager.Instance().Player;
		if (Produce_type == resource_type.GOLD)
		{
			return brokeImp(player.Gold, getGoldMax());
		}
		if (Produce_type == resource_type.WOOD)
		{
			return brokeImp(player.Wood, getWoodMax());
		}
		if (Produce_type == resource_type.STONE)
		{
			return brokeImp(player.Stone, getStoneMax());
		}
		return true;
	}

	protected bool brokeImp(int cur, int max)
	{
		return cur >= max;
	}

	protected int getGoldMax()
	{
		return DataManager.Instance().Player.GoldCapcity;
	}

	protected int getWoodMax()
	{
		return DataManager.Instance().Player.WoodCapcity;
	}

	protected int getStoneMax()
	{
		return DataManager.Instance().Player.StoneCapcity;
	}

	/// <summary>
	/// Refreshes produce for the given time and returns it; Building_id -1 selects the carrier path
	/// and any other value the building path.
	/// </summary>
	public int receiveNum(System.DateTime now)
	{
		if (Building_id == -1)
		{
			CalcCarrierProduce(now);
		}
		else
		{
			CalcBuildProduce(now);
		}
		return produce;
	}

	public void CalcBuildProduce(System.DateTime now)
	{
		int produceRes = CalcProduceRes(now);
		int extra = 0;
		int total = produceRes + extra;
		// Example: Temp_depot 200, 50 new units and store_limit 220 give produce 220.
		produce = Mathf.Min(Temp_depot + total, store_limit);
	}

	public void CalcCarrierProduce(System.DateTime now)
	{
		int produceRes = CalcProduceRes(now);
		produce = Mathf.Min(Temp_depot + produceRes, store_limit);
	}

	/// <summary>
	/// Returns the part of produce that fits under max: cur 900, max 1000, produce 300 gives 100;
	/// cur already above max gives 0.
	/// </summary>
	protected int receiveNumImp(int cur, int max)
	{
		if (cur + produce > max)
		{
			if (max - cur < 0)
			{
				return 0;
			}
			return max - cur;
		}
		return produce;
	}

	/// <summary>
	/// Amount by which cur exceeds max, or 0 when it does not.
	/// </summary>
	private int BackRes(int cur, int max)
	{
		if (cur > max)
		{
			return cur - max;
		}
		return 0;
	}
}
