/*
 * Base for grid containers keyed by hex position; the virtual lookup, removal and add hooks return
 * null or do nothing until overridden.
 */
using HoneyComb;
using UnityEngine;

public class BaseHub : MonoBehaviour
{
    public virtual GameObject GetObject(Vector2i pos)
    {
        return null;
    }

    public virtual void RemoveObject(Vector2i pos)
    {
    }

    /// <summary>
    /// The default returns null and creates nothing, whatever object_id is given.
    /// </summary>
    public virtual GameObject AddObject(Vector2i pos, int object_id)
    {
        return null;
    }
}
