/// <summary>
/// Kinds of terrain tile prefab (MapTerrainRes.CreateTerrain).
/// </summary>
public enum PlaneTerrain
{
    Terrain_Prairie = 0,
    Terrain_Plain,
    Terrain_Forest,
    Terrain_Marsh,
    Terrain_Lakes,
    Terrain_Mountain,
    Terrain_Stone,
}
