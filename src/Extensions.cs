using UnityEngine;
using HoneyComb;

/// <summary>
/// Conversions between the 2D map plane (x, y), the 3D ground plane (x, z) and hex coordinates.
/// </summary>
public static class Extensions
{
    public static Vector3 XZToWorld(this Vector2 v)
    {
        return new Vector3(v.x, 0f, v.y);
    }

    public static Vector3i ToVector3i(this Vector2i v)
    {
        return new Vector3i(v.x, v.y, -v.x - v.y);
    }

    public static Vector2i ToVector2i(this Vector3i v)
    {
        return new Vector2i(v.x, v.y);
    }

    public static Vector2 HexToWorld(this Vector3i v)
    {
        return HexCoordinates.HexToWorld(v);
    }
}
