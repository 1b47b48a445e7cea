/*
 * Keeps a hex map's ground tiles under one parent transform, indexed by hex coordinate in
 * base_terrain. The list overload replaces every tile at once and the single-hex overload replaces
 * one tile. RemoveBaseTerrain undoes either one, through the dictionary entry or by child name.
 * CreateTerrainWrap separately builds one mesh of vertical strips along every edge of the
 * PlaneHexMap world that has no neighbouring hex.
 */
using UnityEngine;

using System.Collections.Generic;

using HoneyComb;

using PlaneHexMap;

namespace Construction
{
    public class ConstructionBaseTerrainHub : SingletonMonoBehaviour<ConstructionBaseTerrainHub>
    {
        public Transform base_terrain_hub;
        public Dictionary<Vector2i, GameObject> base_terrain = new Dictionary<Vector2i, GameObject>();

        public Material material;

        /// <summary>
        /// Clears the hub, then places one tile per grid at its hex centre on the XZ plane, named
        /// base_terrain_ plus its list index. A grid listed twice keeps only the later tile in the
        /// dictionary, while both tiles stay as children of the hub.
        /// </summary>
        public void InstantiateBaseTerrain(List<Vector2i> grids,int terrain_id=2)
        {
            ClearBaseTerrain();
            for (int i = 0; i < grids.Count; ++i)
            {
                Vector3 vPos = HexCoordinates.HexToWorld(grids[i].ToVector3i()).XZToWorld();
				GameObject baseTerrain = TerrainFactory.Instance.Create(terrain_id,"base_terrain_" + i) as GameObject;
                baseTerrain.transform.parent = base_terrain_hub;
                baseTerrain.transform.position = vPos;
                base_terrain[grids[i]] = baseTerrain;
            }
        }

        /// <summary>
        /// Names the tile after its coordinate, which is the name RemoveBaseTerrain looks for in
        /// the hub. Tiles from the list overload carry index names and are found only through the
        /// dictionary.
        /// </summary>
        public void InstantiateBaseTerrain(HoneyComb.Vector2i pos,PlaneTerrain terrain_type)
        {
            RemoveBaseTerrain(pos);
            GameObject base_terrain=MapTerrainRes.Instance().CreateTerrain(terrain_type) as GameObject;
            base_terrain.transform.position = HexCoordinates.HexToWorld(pos.ToVector3i()).XZToWorld();
            base_terrain.transform.parent = base_terrain_hub;
            base_terrain.name = pos.ToString();
            this.base_terrain[pos] = base_terrain;
        }

        public void RemoveBaseTerrain(Vector2i pos)
        {
            // The dictionary entry and a child with the coordinate's name are removed separately,
            // since either may exist without the other.
            if (base_terrain.ContainsKey(pos))
            {
                GameObject go = base_terrain[pos];
                base_terrain.Remove(pos);
                NGUITools.DestroyImmediate(go);
            }
            Transform wrap = base_terrain_hub.FindChild(pos.ToString());
            if (wrap != null)
            {
                NGUITools.DestroyImmediate(wrap.gameObject);
            }
        }

        public void ClearBaseTerrain()
        {
            base_terrain.Clear();
            // Destroy is deferred, so each tile is taken out of the hub first for childCount to
            // drop.
            if (Application.platform == RuntimePlatform.WindowsEditor)
            {
                // In the Windows editor, DestroyImmediate removes each tile at once, which lets
                // childCount fall and the loop end.
                while (base_terrain_hub.childCount > 0)
                {
                    GameObject.DestroyImmediate(base_terrain_hub.GetChild(0).gameObject);
                }
            }
            else
            {
                while (base_terrain_hub.childCount > 0)
                {
                    NGUITools.Destroy(base_terrain_hub.GetChild(0).gameObject);
                }
            }
        }

        /// <summary>
        /// Each call creates a new root object with no parent that this class does not keep, so
        /// calling it twice leaves two wraps.
        /// </summary>
        public void CreateTerrainWrap()
        {
            GameObject wrap = new GameObject("Terrain Wrap");
            wrap.AddComponent<MeshRenderer>();
            wrap.GetComponent<MeshRenderer>().sharedMaterial = material;
            wrap.AddComponent<MeshFilter>();

            List<Vector3> vertices = new List<Vector3>();
            List<Vector2> uvs = new List<Vector2>();
            List<int> indices = new List<int>();
            foreach (var it in PlaneHexMap.World.GetInstance().hexes)
            {
                for (int i = 0; i < 6; ++i)
                {
                    // A missing neighbour in direction i marks edge i as a map border; corners i
                    // and i+1 bound that edge.
                    Vector3i adjKey = it.Key + HexNeighbors.neighbours[i];
                    if (!PlaneHexMap.World.GetInstance().hexes.ContainsKey(adjKey))
                    {
                        Vector3i l = it.Key + HexCorners.corners[i];
                        Vector3i l_next = it.Key + HexCorners.corners[HexDir.Forward(i, 1)];

                        Vector3 hex_crood = HexCoordinates.HexToWorld3D(it.Key);
                        Vector3 l_pos = HexCoordinates.HexToWorld3D(l);
                        // Pushes each corner out to Radius + 0.01 from the hex centre, so the
                        // strip sits just outside the tile.
                        l_pos = hex_crood + (l_pos - hex_crood).normalized * (Hex.Radius + 0.01f);
                        Vector3 lnext_pos = HexCoordinates.HexToWorld3D(l_next);
                        lnext_pos = hex_crood + (lnext_pos - hex_crood).normalized * (Hex.Radius + 0.01f);

                        // The bottom corners are paired crosswise, so the quad runs top l, top
                        // next, below next, below l. That order goes around the rectangle, and the
                        // triangles (0,1,2) and (0,2,3) cover it. Strips hang 1.6 units down.
                        Vector3 l_pos_down = lnext_pos + Vector3.down * 1.6f;
                        Vector3 lnext_pos_down = l_pos + Vector3.down * 1.6f;
                        int start_id = vertices.Count;
                        vertices.Add(l_pos);
                        // u runs along the edge and v runs downward.
                        uvs.Add(new Vector2(0, 0));

                        vertices.Add(lnext_pos);
                        uvs.Add(new Vector2(1, 0));

                        vertices.Add(l_pos_down);
                        uvs.Add(new Vector2(1, 1));

                        vertices.Add(lnext_pos_down);
                        uvs.Add(new Vector2(0, 1));

                        indices.Add(start_id);
                        indices.Add(start_id + 1);
                        indices.Add(start_id + 2);
                        indices.Add(start_id);
                        indices.Add(start_id + 2);
                        indices.Add(start_id + 3);
                    }
                }
            }

            // Example: a single hex with no neighbours gives 6 strips, which is 24 vertices and 36
            // indices.
            Mesh data = new Mesh();
            data.name = "Terrain Wrap";
            data.vertices = vertices.ToArray();
            data.uv = uvs.ToArray();
            data.triangles = indices.ToArray();
            data.RecalculateNormals();
            wrap.GetComponent<MeshFilter>().sharedMesh = data;
        }
    }
}
