using System;
using UnityEngine;

#region SceneUI
/// <summary>
/// Touch handler for the ballista panel button. A press that becomes a drag moves the map instead
/// of starting to aim.
/// </summary>
public class BallistaOprtHandler : IUITouchHandler
{
    protected bool bDragMoving;

    public BallistaOprtHandler()
    {
    }

    #region interface impl
    /// <summary>
    /// solve clicking on the UI (player not only want to click the UI, but want to drag the map)
    /// </summary>
    public void OnUITouchClick(GameObject obj)
    {
        bDragMoving = false;
    }

    public void OnUITouchPressDown(GameObject obj)
    {

    }

    public void OnUITouchPressUp(GameObject obj)
    {
        // Aiming starts only when the press did not become a drag and the unit is standing on its
        // recorded hex cell, not part way through a move.
        if (!bDragMoving)
        {
            ArmyUnit curUnit = HubDataUtil.Get_CurArmyUnit();
            if (curUnit != null)
            {
                PlaneHexMap.HexNode node = WorldCoordUtil.GetBelongsHexNode(new Vector2(curUnit.behavior.transform.position.x,
                    curUnit.behavior.transform.position.z));
                if (node != null && node.Index() == curUnit.GetAttribute<ComAttribute>().curPosIdx)
                {
                    // The panel is destroyed before aiming so its button no longer takes input
                    // during aiming.
                    ArmyOperatePanel.DestroyPanel();
                    Ballista2Behavior behavior = curUnit.behavior as Ballista2Behavior;
                    if (behavior != null)
                    {
                        behavior.DoReadyforAttack();
                    }

                }
            }
        }
        bDragMoving = false;
    }

    public void OnUITouchDrag(GameObject obj, Vector2 delta)
    {
        // Either axis passing 5 counts as a drag, so a drag along only one axis also moves the map.
        if (Mathf.Abs(delta.x) > 5f || Mathf.Abs(delta.y) > 5f)
        {
            bDragMoving = true;
        }
    }
    #endregion
}
#endregion
