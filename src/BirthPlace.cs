/*
 * Spawn-point marker; each gizmo redraw snaps it to its hex cell centre and names it after the
 * cell.
 */
using HoneyComb;
using UnityEngine;

public class BirthPlace : MonoBehaviour
{
    public Vector2i pos;
    public int idx;
    void OnDrawGizmos()
    {
        pos = HexCoordinates.GetHexCoordAt(transform.position).ToVector2i();
        transform.position = HexCoordinates.HexToWorld(pos.ToVector3i()).XZToWorld();
        gameObject.name = pos.ToString();
    }
}
