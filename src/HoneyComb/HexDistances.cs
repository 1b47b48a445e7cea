/*
 * Computes distances between cube coordinates. Manhattan distance sums the axis differences, and
 * Distance takes the largest one, so from (0,0,0) to (1,-1,0) they give 2 and 1.
 */
using UnityEngine;

namespace HoneyComb
{
    public class HexDistances
    {
        public HexDistances()
        { }

        public static int DistanceManhattan(Vector3i a, Vector3i b)
        {
            return Mathf.Abs(b.x - a.x) + Mathf.Abs(b.y - a.y) + Mathf.Abs(b.z - a.z);
        }

        public static int Distance(Vector3i a, Vector3i b)
        {
            return Mathf.Max(Mathf.Max(Mathf.Abs(b.x - a.x), Mathf.Abs(b.y - a.y)), Mathf.Abs(b.z - a.z));
        }
    }//endof HexDistances
}
