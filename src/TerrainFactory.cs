/*
 * Builds terrain GameObjects from prefabs loaded through Resources. The two-argument Create maps a
 * template id to a ground id, instantiates that prefab or an empty object when no path comes back,
 * names it, and adds an optional landform child at its local origin. The three-argument Create
 * instantiates a single prefab directly.
 */
using UnityEngine;
using System;



public class TerrainFactory
{
    #region singleton
    public TerrainFactory() { }

    private static TerrainFactory instance = null;
    /// <summary>
    /// Created on first read and reused on later reads.
    /// </summary>
    public static TerrainFactory Instance
    {
        get{
            if (instance == null) { instance = new TerrainFactory(); }
            return instance;
        }
    }
    #endregion

    public GameObject Create(int template_id, string name)
    {
        string resPath = TerrainUtil.GetResPath(TerrainUtil.GetGroundId(template_id), true);
        GameObject terrain_go = null;
        // A null or empty path gives a bare GameObject, so naming and the landform step still have
        // an object to work on.
        if (!string.IsNullOrEmpty(resPath))
        {
            GameObject terrainPrefab = Resources.Load(resPath) as GameObject;
            terrain_go = UnityEngine.Object.Instantiate(terrainPrefab) as GameObject;
            terrainPrefab = null;
        }
        else
        {
            terrain_go = new GameObject();
        }
        terrain_go.name = name;

        if (TerrainUtil.HasLandform(template_id))
        {
            string landformPath = TerrainUtil.GetResPath(TerrainUtil.GetLandformId(template_id), false);
            UnityEngine.Object landformPrefab = Resources.Load(landformPath) as GameObject;
            LogDebug.Assert(landformPrefab != null, "找不到landform" + template_id + "的预制体");
            GameObject landform = UnityEngine.Object.Instantiate(landformPrefab) as GameObject;
            landformPrefab = null;
            landform.name = "landform";
            // Parenting and then zeroing the local position puts the landform at the terrain's
            // origin, so it moves with the terrain.
            landform.transform.parent = terrain_go.transform;
            landform.transform.localPosition = Vector3.zero;
        }

        return terrain_go;
    }

    public GameObject Create(int template_id, string name, bool is_ground)
    {
        // The template id is passed as given, without the ground or landform id mapping, and the
        // caller chooses is_ground.
        string resPath = TerrainUtil.GetResPath(template_id, is_ground);
        GameObject ground_prefab = Resources.Load(resPath) as GameObject;
        LogDebug.Assert(ground_prefab != null, "找不到ground" + template_id + "的预制体");
        GameObject go = UnityEngine.Object.Instantiate(ground_prefab) as GameObject;
        go.name = name;
        return go;
    }
}
