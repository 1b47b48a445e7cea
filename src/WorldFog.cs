using System.Collections.Generic;

/// <summary>
/// One row of the World_Fog table: the tiles (grid ids) a fog covers, the radar level that unlocks
/// it and the gold it costs to open.
/// </summary>
public class WorldFog
{
	public int fog_id;
	public int radar_level;
	public int gold;
	public List<int> grid_id = new List<int>();
}
