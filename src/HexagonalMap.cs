using UnityEngine;

/// <summary>
/// A rows x cols block of hexes in offset layout (odd rows shifted right), placed so that the
/// cell at mOffSet sits at the origin.
/// </summary>
public class HexagonalMap
{
    public static Vector2 mOffSet = Vector2.zero;

    public Vector2[] cells;

    public HexagonalMap(int rows, int cols)
    {
        cells = new Vector2[rows * cols];
        for (int row = 0; row < rows; ++row)
        {
            for (int col = 0; col < cols; ++col)
            {
                cells[row * cols + col] = GetSpaceRef(row, col) - mOffSet;
            }
        }
    }

    /// <summary>
    /// The map-plane centre of a cell, before the offset.
    /// </summary>
    public static Vector2 GetSpaceRef(int row, int col)
    {
        float width = HoneyComb.Hex.Radius * Mathf.Sqrt(3f);
        return new Vector2(width * (col + 0.5f * (row & 1)), -1.5f * HoneyComb.Hex.Radius * row);
    }
}
