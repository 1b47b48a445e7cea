namespace Planet
{
    /// <summary>
    /// Terrain kind of a globe tile. Tiles start as None; the shown terrain comes from the
    /// world_map row's show_type (PlanetIslandTile.TerrainName).
    /// </summary>
    public enum PlanetTerrain
    {
        None,
    }
}
