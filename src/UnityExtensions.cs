using System;
using UnityEngine;

/// <summary>
/// Shortcuts over the engine's objects: set one coordinate of a position or angle, invoke a
/// behaviour's own method by delegate instead of by name, show or hide a component's object, and
/// find a component on inactive children too.
/// </summary>
public static class UnityExtensions
{
    public static void SetPositionX(this Transform t, float x) { t.position = With(t.position, 0, x); }
    public static void SetPositionY(this Transform t, float y) { t.position = With(t.position, 1, y); }
    public static void SetPositionZ(this Transform t, float z) { t.position = With(t.position, 2, z); }
    public static void SetLocalPositionX(this Transform t, float x) { t.localPosition = With(t.localPosition, 0, x); }
    public static void SetLocalPositionY(this Transform t, float y) { t.localPosition = With(t.localPosition, 1, y); }
    public static void SetLocalPositionZ(this Transform t, float z) { t.localPosition = With(t.localPosition, 2, z); }
    public static void SetEulerAnglesY(this Transform t, float y) { t.eulerAngles = With(t.eulerAngles, 1, y); }
    public static void SetLocalEulerAnglesY(this Transform t, float y) { t.localEulerAngles = With(t.localEulerAngles, 1, y); }

    /// <summary>
    /// The method must belong to the behaviour, as with Invoke by name.
    /// </summary>
    public static void InvokeEx(this MonoBehaviour mb, Action method, float time)
    {
        mb.Invoke(method.Method.Name, time);
    }

    public static void InvokeRepeatingEx(this MonoBehaviour mb, Action method, float time, float repeatRate)
    {
        mb.InvokeRepeating(method.Method.Name, time, repeatRate);
    }

    public static void CanelInvokeEx(this MonoBehaviour mb, Action method)
    {
        mb.CancelInvoke(method.Method.Name);
    }

    public static void SetActive(this Component c, bool active)
    {
        c.gameObject.SetActive(active);
    }

    /// <summary>
    /// The first T on the object or any child, active or not; null when there is none.
    /// </summary>
    public static T GetComponentIncludeDeactive<T>(this GameObject go) where T : Component
    {
        T[] found = go.GetComponentsInChildren<T>(true);
        return found.Length > 0 ? found[0] : null;
    }

    private static Vector3 With(Vector3 v, int axis, float value)
    {
        v[axis] = value;
        return v;
    }
}
