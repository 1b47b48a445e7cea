using System.Collections.Generic;
using UnityEngine;

public class HexMapUtil
{
    /// <summary>
    /// Whether a point lies inside a polygon given by its corners in order (even-odd rule).
    /// </summary>
    public static bool IntersectPolygon(IList<Vector2> polygon, Vector2 point)
    {
        bool inside = false;
        for (int i = 0, j = polygon.Count - 1; i < polygon.Count; j = i++)
        {
            if ((polygon[i].y > point.y) != (polygon[j].y > point.y) &&
                point.x < (polygon[j].x - polygon[i].x) * (point.y - polygon[i].y) / (polygon[j].y - polygon[i].y) + polygon[i].x)
            {
                inside = !inside;
            }
        }
        return inside;
    }
}
