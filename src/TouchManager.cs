using System;
using UnityEngine;

/// <summary>
/// The scene's catch-all touch receiver: its collider lies under the scene, so every tap, press
/// and drag NGUI finds no UI for arrives here and goes to the current ITouchHandle (city, world or
/// battle touch handler). It also decides which UI layer the UI cameras answer to.
/// </summary>
public class TouchManager : MonoBehaviour
{
    static TouchManager _instance;

    /// <summary>
    /// While it returns true the scene ignores touches.
    /// </summary>
    public Func<bool> mFilter;
    /// <summary>
    /// Colliders of scene objects answer touches too, not only this catch-all.
    /// </summary>
    public bool alsoGetColliderEvent;

    ITouchHandle _handle;

    public static TouchManager Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        _instance = this;
    }

    void OnDestroy()
    {
        if (_instance == this)
            _instance = null;
    }

    public void SetTouchHandle(ITouchHandle handle)
    {
        _handle = handle;
    }

    public ITouchHandle GetTouchHandler()
    {
        return _handle;
    }

    /// <summary>
    /// Lets the UI cameras answer only the named layer ("UI", "GUI"), or nothing ("Nothing").
    /// </summary>
    public void SetUICameraEventMask(string layerName)
    {
        int layer = LayerMask.NameToLayer(layerName);
        int mask = layer < 0 ? 0 : 1 << layer;
        for (int i = 0; i < UICamera.list.Count; i++)
        {
            UICamera cam = UICamera.list[i];
            if (cam.eventType == UICamera.EventType.UI_2D || cam.eventType == UICamera.EventType.UI_3D)
            {
                cam.eventReceiverMask = mask;
            }
        }
    }

    /// <summary>
    /// The point of the ground plane (y = 0) under a screen position.
    /// </summary>
    public static Vector3 GetTouchPosVec3(Vector2 screenPos)
    {
        Camera cam = Camera.main;
        if (cam == null)
            return Vector3.zero;
        Ray ray = cam.ScreenPointToRay(new Vector3(screenPos.x, screenPos.y, 0f));
        Plane ground = new Plane(Vector3.up, Vector3.zero);
        float enter;
        if (!ground.Raycast(ray, out enter))
            return Vector3.zero;
        return ray.GetPoint(enter);
    }

    /// <summary>
    /// The ground point under a screen position as map coordinates (x, z).
    /// </summary>
    public static Vector2 GetTouchPosVec2(Vector2 screenPos)
    {
        Vector3 p = GetTouchPosVec3(screenPos);
        return new Vector2(p.x, p.z);
    }

    /// <summary>
    /// True when a UI widget lies under the screen position.
    /// </summary>
    public static bool IsTouchUI(Vector2 screenPos)
    {
        GameObject keep = UICamera.hoveredObject;
        bool hit = UICamera.Raycast(new Vector3(screenPos.x, screenPos.y, 0f))
            && NGUITools.FindInParents<UIRoot>(UICamera.hoveredObject) != null;
        UICamera.hoveredObject = keep;
        return hit;
    }

    bool Filtered()
    {
        return _handle == null || (mFilter != null && mFilter());
    }

    void OnClick()
    {
        if (!Filtered())
            _handle.OnClick();
    }

    void OnDoubleClick()
    {
        if (!Filtered())
            _handle.OnDoubleClick();
    }

    void OnPress(bool isPress)
    {
        if (!Filtered())
            _handle.OnPress(isPress);
    }

    void OnDragStart()
    {
        if (!Filtered())
            _handle.OnDragStart();
    }

    void OnDrag(Vector2 delta)
    {
        if (Filtered())
            return;
        _handle.OnDrag(delta);
        if (ViewController.Instance != null)
            ViewController.Instance.Pan(delta);
    }

    void OnDragEnd()
    {
        if (!Filtered())
            _handle.OnDragEnd();
    }

    void OnLongPress()
    {
        if (!Filtered())
            _handle.OnLongPress();
    }
}
