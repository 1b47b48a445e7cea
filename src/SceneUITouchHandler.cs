using UnityEngine;

// this class used for handle operate panel button response.like 'WarningCatapult', 'WarningBallista' etc.
public class SceneUITouchHandler : MonoBehaviour
{
    protected IUITouchHandler handler;

    public void SetScenUIHandler(IUITouchHandler handler)
    {
        this.handler = handler;
    }

    public virtual void OnSceneUITouchClick(GameObject obj)
    {
        if (handler != null)
        {
            handler.OnUITouchClick(obj);
        }
    }

    public virtual void OnSceneUITouchPress(GameObject obj, bool isPress)
    {
        if (handler != null)
        {
            // The battle touch handler must be active. Without it the press is ignored and the
            // per-type handler is never told.
            BattleTouchHandler touchHandle = TouchManager.Instance.GetTouchHandler() as BattleTouchHandler;
            if (touchHandle == null)
            {
                return;
            }
            if (isPress)
            {
                // The per-type handler runs before the battle touch handler on both press and
                // release.
                handler.OnUITouchPressDown(obj);
                touchHandle.DoPressDown();
                touchHandle.HideArmyMoveRangeforDrag();
            }
            else
            {
                handler.OnUITouchPressUp(obj);
                touchHandle.DoPressUp();
                 
            }
        }
    }

    public void OnSceneUITouchDrag(GameObject obj, Vector2 delta)
    {
        if (handler != null)
        {
            BattleTouchHandler touchHandle = TouchManager.Instance.GetTouchHandler() as BattleTouchHandler;
            // The drag is passed to the per-type handler only when the battle touch handler
            // accepts it. Like the press path, the drag is ignored when touchHandle is null.
            if (touchHandle != null && touchHandle.DoDrag(obj, delta))
            {
                handler.OnUITouchDrag(obj, delta);
            }
        }
    }
}
