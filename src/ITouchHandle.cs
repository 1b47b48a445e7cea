using UnityEngine;

/// <summary>
/// Receives the scene touches TouchManager catches; one handler is current at a time.
/// </summary>
public interface ITouchHandle
{
    void OnClick();
    void OnDoubleClick();
    void OnDragStart();
    void OnDragEnd();
    void OnDrag(Vector2 delta);
    void OnLongPress();
    void OnPress(bool isPress);
}
