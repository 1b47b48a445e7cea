using UnityEngine;

/// <summary>
/// Reads a terrain template id: terrain type * 10000000 + ground id * 1000 + landform id, where a
/// ground or landform id is its kind * sub_type_cast + its prefab number (0 = none).
/// </summary>
public class TerrainUtil
{
    public const int sub_type_cast = 100;

    const string GroundRoot = "Prefab/Terrain/Ground/";
    const string LandformRoot = "Prefab/Terrain/Landform/";

    public static terrain_type GetTerrainType(int template_id)
    {
        return (terrain_type)(template_id / 10000000);
    }

    public static int GetGroundId(int template_id)
    {
        return template_id / 1000 % 10000;
    }

    public static int GetLandformId(int template_id)
    {
        return template_id % 1000;
    }

    public static bool HasLandform(int template_id)
    {
        return GetLandformId(template_id) > 0;
    }

    /// <summary>
    /// The prefab path of a ground or landform id; empty for id 0.
    /// </summary>
    public static string GetResPath(int id, bool is_ground)
    {
        if (id <= 0)
        {
            return string.Empty;
        }
        return (is_ground ? GroundRoot : LandformRoot) + id;
    }
}
