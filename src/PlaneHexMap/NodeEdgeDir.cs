namespace PlaneHexMap {
    /// <summary>
    /// The side of a hex an edge leaves by; the six sides are the indices of
    /// HoneyComb.HexNeighbors.neighbours, clockwise.
    /// </summary>
    public enum NodeEdgeDir {
        None = -1,
        Left = 0,
        UpLeft = 1,
        RightUp = 2,
        Right = 3,
        DownRight = 4,
        LeftDown = 5,
        Count = 6,
    }
}
