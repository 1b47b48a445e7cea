/*
 * A hex planet whose tiles are PlanetIslandTile objects, made through the CreateHexTile override.
 * A terrain manager built from the given atlas supplies the UV set a tile's mesh gets for a
 * terrain name.
 */
namespace Planet
{
    public class PlanetIsland : HexPlanet
    {
        private CombinePlanetTerrainManager terrainManager;

        public PlanetIsland(UIAtlas atlasTerrain)
        {
            this.terrainManager = new CombinePlanetTerrainManager(atlasTerrain);
        }

        public override HexTile CreateHexTile(int index, UnityEngine.Vector3 pos)
        {
            return new PlanetIslandTile(this, index,pos);
        }

        public void ApplyTileTerrain(PlanetIslandTile tile, string terrainName)
        {
            tile.cacheMesh.uv = terrainManager.GetTerrainUV(terrainName);
        }

    }
}
