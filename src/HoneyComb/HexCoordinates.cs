using UnityEngine;

namespace HoneyComb
{
    /// <summary>
    /// Maps cube coordinates to the map plane and back. A coordinate is the sum of its parts times
    /// Hex.XDir, Hex.YDir and Hex.ZDir, so hex centres lie Radius*sqrt(3) apart and the corner
    /// offsets of HexCorners land Radius from the centre.
    /// </summary>
    public class HexCoordinates
    {
        public static Vector2 HexToWorld(Vector3i hex)
        {
            return Hex.XDir * hex.x + Hex.YDir * hex.y + Hex.ZDir * hex.z;
        }

        /// <summary>
        /// The map plane's y becomes the ground's z; the ground sits at height 0.
        /// </summary>
        public static Vector3 HexToWorld3D(Vector3i hex)
        {
            Vector2 pos = HexToWorld(hex);
            return new Vector3(pos.x, 0f, pos.y);
        }

        /// <summary>
        /// The hex whose cell holds the ground point (x, z); the height is ignored.
        /// </summary>
        public static Vector3i GetHexCoordAt(Vector3 worldPos)
        {
            // Centres are x*(X-Z) + y*(Y-Z); solve for fractional x, y, then round in cube space.
            Vector2 a = Hex.XDir - Hex.ZDir;
            Vector2 b = Hex.YDir - Hex.ZDir;
            float det = a.x * b.y - a.y * b.x;
            float fx = (worldPos.x * b.y - worldPos.z * b.x) / det;
            float fy = (a.x * worldPos.z - a.y * worldPos.x) / det;
            float fz = -fx - fy;

            int rx = Mathf.RoundToInt(fx);
            int ry = Mathf.RoundToInt(fy);
            int rz = Mathf.RoundToInt(fz);
            float dx = Mathf.Abs(rx - fx);
            float dy = Mathf.Abs(ry - fy);
            float dz = Mathf.Abs(rz - fz);
            if (dx > dy && dx > dz)
            {
                rx = -ry - rz;
            }
            else if (dy > dz)
            {
                ry = -rx - rz;
            }
            else
            {
                rz = -rx - ry;
            }
            return new Vector3i(rx, ry, rz);
        }
    }//endof HexCoordinates
}
