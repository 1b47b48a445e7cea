/*
 * Counts pending network requests in one shared instance: callers Increase before sending and
 * Decrease in the reply, and HasRef reports whether any are still outstanding.
 */
using UnityEngine;

public class NetWaitQueue
{
    public static NetWaitQueue shareNetWaitQueue = new NetWaitQueue();

    int refCount = 0;

    public int Increase()
    {
        refCount++;
        return refCount;
    }

    public int Decrease()
    {
        refCount--;
        return refCount;
    }

    public bool HasRef()
    {
        return refCount > 0;
    }

    public void Clear()
    {
        refCount = 0;
    }
}
