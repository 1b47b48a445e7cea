using UnityEngine;

/// <summary>
/// Puts the operation marker on a globe object: islands and the home get the island marker
/// (NavIsland) as a child, a fog tip gets its cost and its click, and a ruin gets the "to be
/// expected" panel that its tap shows.
/// </summary>
public class WorldOpManager
{
	/// <summary>
	/// The island kinds take the values of enemy_type, so an island's enemy type casts to its kind.
	/// </summary>
	public enum Op_type
	{
		Home = 0,
		Creeps = 1,
		Boss = 2,
		Activity = 3,
		Pvp = 4,
		ResourcePoint = 5,
		ResourcePointOwn = 6,
		TreasureCase = 7,
		Fog = 8,
		ToBeExpacted = 9,
	}

	private static WorldOpManager mInstance;
	public static WorldOpManager Instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = new WorldOpManager();
			}
			return mInstance;
		}
	}

	/// <summary>
	/// Returns the marker made for target, or the target itself for a fog tip.
	/// </summary>
	public GameObject CreateOpPanel(GameObject target, Op_type type, int id = 0)
	{
		if (type == Op_type.Fog)
		{
			target.GetComponentInChildren<PlanetOpenFogLimit>().FogID = id;
			UIEventListener.Get(target).onClick = delegate(GameObject go)
			{
				WorldPlanetUtil.Instance().SelectFog(id);
			};
			return target;
		}

		string path = type == Op_type.ToBeExpacted ? "OpToBeExpected" : type == Op_type.Home ? "OpHome" : "OpIsland";
		GameObject panel = (GameObject)Object.Instantiate(Asset.Get<GameObject>("Prefab/WorldPlanet/" + path + ".prefab"));
		panel.name = "OpPanel";
		// The marker stands at the model's pivot when it has one, else at the model's origin.
		WorldOpPivot pivot = target.GetComponentInChildren<WorldOpPivot>();
		Transform anchor = pivot != null && pivot.pivot != null ? pivot.pivot : target.transform;
		panel.transform.parent = target.transform;
		panel.transform.position = anchor.position;
		panel.transform.up = target.transform.position.normalized;

		if (type == Op_type.ToBeExpacted)
		{
			NGUITools.SetActive(panel, false);
			target.AddComponent<WorldOpTobeExpected>().panel = panel;
		}
		else
		{
			panel.GetComponent<NavIsland>().IslandID = id;
		}
		return panel;
	}
}
