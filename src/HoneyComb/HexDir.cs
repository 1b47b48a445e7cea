namespace HoneyComb
{
    public class HexDir
    {
        /// <summary>
        /// Each value is the index of that direction in HexNeighbors.neighbours (and so the
        /// PlaneHexMap.NodeEdgeDir of the same name).
        /// </summary>
        public enum Dir
        {
            UpRight = 2,
            UpLeft = 1,
            Left = 0,
            DownLeft = 5,
            DownRight = 4,
            Right = 3,
        }

        /// <summary>
        /// Turns a direction (or corner) index by steps clockwise; negative steps turn back.
        /// </summary>
        public static int Forward(int dir, int steps)
        {
            return ((dir + steps) % 6 + 6) % 6;
        }
    }//endof HexDir
}
