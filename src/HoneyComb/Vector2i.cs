/*
 * A value type for a hex cell. Equality compares both coordinates, and Equals accepts only a boxed
 * Vector2i. The hash mixes x and y so that cells equal under == hash alike.
 */
using UnityEngine;

namespace HoneyComb
{
    /// <summary>
    /// A cell of the map in axial coordinates (x, y); the third cube coordinate is -x-y.
    /// </summary>
    public struct Vector2i
    {
        public int x;
        public int y;

        public static readonly Vector2i zero = new Vector2i(0, 0);

        public Vector2i(int x, int y)
        {
            this.x = x;
            this.y = y;
        }

        public static bool operator ==(Vector2i a, Vector2i b)
        {
            return a.x == b.x && a.y == b.y;
        }

        public static bool operator !=(Vector2i a, Vector2i b)
        {
            return !(a == b);
        }

        public override bool Equals(object obj)
        {
            return obj is Vector2i && this == (Vector2i)obj;
        }

        public override int GetHashCode()
        {
            // The products may overflow and wrap in C#'s default unchecked context; equal cells
            // still get equal hashes.
            return x * 73856093 ^ y * 19349663;
        }

        public override string ToString()
        {
            // Example: the cell (3, -2) prints as "(3,-2)".
            return "(" + x + "," + y + ")";
        }
    }//endof Vector2i
}
