/*
 * Converts hex indices and path nodes into world-space Vector3 targets for MoveController.
 * INVALID_POS on all three axes stands for "no node", the same sentinel MoveController checks.
 */
using System.Collections.Generic;
using UnityEngine;

public class PathMoveUtil
{
    private const float INVALID_POS = -10000f;

    public static List<Vector3> ToV3Path(List<int> lstPath, float y,Vector3 offset)
    {
        if (lstPath != null && lstPath.Count > 0)
        {
            List<Vector3> path = new List<Vector3>();
            for (int i = 0; i < lstPath.Count; ++i)
            {
                PlaneHexMap.HexNode node = WorldUtil.GetHexNode(lstPath[i]);
                // The node's world x and y map to x and z with the offset added; y is fixed and
                // offset.y is ignored.
                path.Add(new Vector3(node.GetWorldPos().x + offset.x, y, node.GetWorldPos().y + offset.z));
            }
            return path;
        }
        // Null or empty input gives null, which MoveController treats as having no path.
        return null;
    }

    public static Vector3 PToV3(PathNode stepNode, float y)
    {
        Vector3 vec3 = new Vector3(INVALID_POS, INVALID_POS, INVALID_POS);
        if (stepNode != null)
        {
            // The node's x and y become x and z; a null node keeps the all-INVALID_POS vector.
            vec3 = new Vector3(stepNode.value.x, y, stepNode.value.y);
        }
        return vec3;
    }
}
