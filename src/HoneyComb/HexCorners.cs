namespace HoneyComb
{
    /// <summary>
    /// Offsets from a hex centre to its six corners, clockwise from the top. The edge toward
    /// HexNeighbors.neighbours[i] runs from corners[i] to corners[HexDir.Forward(i, 1)].
    /// </summary>
    public class HexCorners
    {
        public static readonly Vector3i[] corners = new Vector3i[]
        {
            new Vector3i(0, 1, 0),
            new Vector3i(0, 0, -1),
            new Vector3i(1, 0, 0),
            new Vector3i(0, -1, 0),
            new Vector3i(0, 0, 1),
            new Vector3i(-1, 0, 0),
        };
    }//endof HexCorners
}
