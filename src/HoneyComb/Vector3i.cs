using UnityEngine;

namespace HoneyComb
{
    /// <summary>
    /// Cube coordinates of a hex (x + y + z = 0), or of a hex corner when a HexCorners entry is
    /// added. up (0,1,0) is no hex at all, so callers use it as "no position".
    /// </summary>
    public struct Vector3i
    {
        public int x;
        public int y;
        public int z;

        public static readonly Vector3i zero = new Vector3i(0, 0, 0);
        public static readonly Vector3i up = new Vector3i(0, 1, 0);

        public Vector3i(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3i operator +(Vector3i a, Vector3i b)
        {
            return new Vector3i(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3i operator -(Vector3i a, Vector3i b)
        {
            return new Vector3i(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3i operator *(Vector3i a, int k)
        {
            return new Vector3i(a.x * k, a.y * k, a.z * k);
        }

        public static bool operator ==(Vector3i a, Vector3i b)
        {
            return a.x == b.x && a.y == b.y && a.z == b.z;
        }

        public static bool operator !=(Vector3i a, Vector3i b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector3i && this == (Vector3i)obj;
        }

        public override int GetHashCode()
        {
            return x * 73856093 ^ y * 19349663 ^ z * 83492791;
        }

        public override string ToString()
        {
            return "(" + x + "," + y + "," + z + ")";
        }
    }//endof Vector3i
}
