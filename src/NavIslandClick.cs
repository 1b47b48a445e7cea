using UnityEngine;

/// <summary>
/// Sits on a globe island and hands taps and military-log clicks to the island's marker.
/// </summary>
public class NavIslandClick : MonoBehaviour
{
	private NavIsland Nav
	{
		get { return GetComponentInChildren<NavIsland>(); }
	}

	void OnClick()
	{
		Nav.OnClickIsland();
	}

	public void OnItemClick(island_refresh_record record)
	{
		Nav.OnItemClickIsland(record);
	}

	public void OnSummryClick(int spy, int attack, int eli, string time)
	{
		Nav.OnSummryClickIsland(spy, attack, eli, time);
	}
}
