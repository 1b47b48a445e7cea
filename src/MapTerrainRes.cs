using UnityEngine;

/// <summary>
/// The terrain prefabs of the battle map: tile kinds, rim walls and the random mountain and stone
/// models; loaded from Resources on first use.
/// </summary>
public class MapTerrainRes
{
    const string ResRoot = "Prefab/Terrain/";

    private static MapTerrainRes instance;

    public GameObject prefabWaiqiang_Shitou;
    private GameObject[] mMountains;
    private GameObject[] mStones;

    public static MapTerrainRes Instance()
    {
        if (instance == null)
        {
            instance = new MapTerrainRes();
        }
        return instance;
    }

    private MapTerrainRes()
    {
        prefabWaiqiang_Shitou = Resources.Load(ResRoot + "Waiqiang/shitou") as GameObject;
        mMountains = Resources.LoadAll<GameObject>(ResRoot + "Mountain");
        mStones = Resources.LoadAll<GameObject>(ResRoot + "Stone");
    }

    /// <summary>
    /// offset gets the model's own local position, to keep when it is put under a tile.
    /// </summary>
    public GameObject GetRandomMountain(ref Vector3 offset)
    {
        return Pick(mMountains, ref offset);
    }

    public GameObject GetRandomStone(ref Vector3 offset)
    {
        return Pick(mStones, ref offset);
    }

    /// <summary>
    /// The ground-specific rim piece named by the terrain_waiqiang table.
    /// </summary>
    public GameObject GetTerrainWqPrefab(string name)
    {
        return Resources.Load(ResRoot + "Waiqiang/" + name) as GameObject;
    }

    public Object CreateTerrain(PlaneTerrain type)
    {
        return Object.Instantiate(Resources.Load(ResRoot + type.ToString()));
    }

    private static GameObject Pick(GameObject[] models, ref Vector3 offset)
    {
        GameObject model = models[Random.Range(0, models.Length)];
        offset = model.transform.localPosition;
        return model;
    }
}
