using UnityEngine;

/// <summary>
/// Per-weapon handler behind the siege operate panel (SceneUITouchHandler).
/// </summary>
public interface IUITouchHandler
{
    void OnUITouchClick(GameObject obj);
    void OnUITouchPressDown(GameObject obj);
    void OnUITouchPressUp(GameObject obj);
    void OnUITouchDrag(GameObject obj, Vector2 delta);
}
