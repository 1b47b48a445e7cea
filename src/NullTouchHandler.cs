/*
 * Gesture handler whose callbacks all do nothing, leaving every battle gesture without effect.
 */
using UnityEngine;

public class NullTouchHandler:ITouchHandle
{
    public NullTouchHandler():base(){}
    public void OnClick(){}
    public void OnDoubleClick(){}
    public void OnDragStart(){}
    public void OnDragEnd(){}
    public void OnDrag(Vector2 delta){}
    public void OnLongPress(){}
    public void OnPress(bool isPress){}
}
