using System.Collections.Generic;

/// <summary>
/// Islands the player has scouted, with the occupant they had then. A scouted island's popup shows
/// its rewards; once the island gets a new occupant (or goes away) the record is dropped.
/// </summary>
public class IslandReviewRecord
{
	private static Dictionary<int, long> mRecords = new Dictionary<int, long>();

	public static bool IsReview(int islandID)
	{
		return mRecords.ContainsKey(islandID);
	}

	public static void Review(int islandID)
	{
		mRecords[islandID] = DataManager.Instance().worldIslands[islandID].data.Level_player_id;
	}

	/// <summary>
	/// Called after the world data is parsed again.
	/// </summary>
	public static void UpdateRecord()
	{
		Dictionary<int, Planet.WorldIslandData> islands = DataManager.Instance().worldIslands;
		List<int> ids = new List<int>(mRecords.Keys);
		foreach (int id in ids)
		{
			if (!islands.ContainsKey(id) || islands[id].data.Level_player_id != mRecords[id])
			{
				mRecords.Remove(id);
			}
		}
	}
}
