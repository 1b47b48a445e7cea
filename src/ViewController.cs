using System;
using UnityEngine;

/// <summary>
/// Moves the scene camera: drags pan it over the ground, FocusPoint and FeaturePoint glide it to
/// a point. The camera rig "target" is what moves; it stays within restrictRadius of
/// restrictCenter and between the heights of restrictY.
/// </summary>
public class ViewController : MonoBehaviour
{
    static ViewController _instance;

    /// <summary>
    /// While it returns true, drags are not panning the view (something else follows the finger).
    /// </summary>
    public static Func<bool> GlobalTouchFilter;

    public Transform target;
    public Camera referCamera;
    public float restrictRadius;
    public Vector2 restrictY;
    public Vector3 restrictCenter;

    TweenPosition glide;   // the last glide FocusPoint or FeaturePoint started

    public static ViewController Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
        if (target == null)
            target = transform;
        if (referCamera == null)
            referCamera = GetComponentInChildren<Camera>();
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    /// <summary>
    /// A press takes the view from a glide of its own under way (not from a camera move others
    /// play on the target, such as the battle's intro).
    /// </summary>
    public void OnPress(bool isPress)
    {
        if (isPress && glide != null)
            glide.enabled = false;
    }

    /// <summary>
    /// Moves the view opposite to a finger's screen drag, so the ground follows the finger.
    /// </summary>
    public void Pan(Vector2 delta)
    {
        if (!enabled || (GlobalTouchFilter != null && GlobalTouchFilter()))
            return;
        float scale = Mathf.Max(target.position.y, 1f) * 2f / Screen.height;
        Vector3 right = Flat(target.right);
        Vector3 forward = Flat(target.forward);
        target.position = Restrict(target.position - (right * delta.x + forward * delta.y) * scale);
    }

    /// <summary>
    /// Glides the view so it looks at point, keeping its height and angle.
    /// </summary>
    public void FocusPoint(Vector3 point, float during, EventDelegate.Callback callback = null)
    {
        Vector3 look = LookPoint();
        Vector3 to = target.position + new Vector3(point.x - look.x, 0f, point.z - look.z);
        MoveTo(Restrict(to), during, false, callback);
    }

    /// <summary>
    /// Glides the view along its line of sight until it is distance away from point.
    /// </summary>
    public void FeaturePoint(Vector3 point, float distance, float during, bool ignoreTimeScale = false)
    {
        Vector3 forward = (referCamera != null ? referCamera.transform.forward : target.forward).normalized;
        MoveTo(point - forward * distance, during, ignoreTimeScale, null);
    }

    void MoveTo(Vector3 to, float during, bool ignoreTimeScale, EventDelegate.Callback callback)
    {
        if (during <= 0f)
        {
            target.position = to;
            if (callback != null)
                callback();
            return;
        }
        TweenPosition tp = glide = TweenPosition.Begin(target.gameObject, during, to, true);
        tp.ignoreTimeScale = ignoreTimeScale;
        tp.SetOnFinished(callback);
    }

    /// <summary>
    /// Where the camera's line of sight meets the ground.
    /// </summary>
    Vector3 LookPoint()
    {
        Transform eye = referCamera != null ? referCamera.transform : target;
        Ray ray = new Ray(eye.position, eye.forward);
        float enter;
        if (new Plane(Vector3.up, Vector3.zero).Raycast(ray, out enter))
            return ray.GetPoint(enter);
        return new Vector3(eye.position.x, 0f, eye.position.z);
    }

    Vector3 Restrict(Vector3 pos)
    {
        if (restrictRadius <= 0f)
            return pos;
        Vector3 offset = new Vector3(pos.x - restrictCenter.x, 0f, pos.z - restrictCenter.z);
        if (offset.magnitude > restrictRadius)
            offset = offset.normalized * restrictRadius;
        float y = restrictY.y > restrictY.x ? Mathf.Clamp(pos.y, restrictY.x, restrictY.y) : pos.y;
        return new Vector3(restrictCenter.x + offset.x, y, restrictCenter.z + offset.z);
    }

    static Vector3 Flat(Vector3 v)
    {
        v.y = 0f;
        return v.sqrMagnitude > 0f ? v.normalized : Vector3.zero;
    }
}
