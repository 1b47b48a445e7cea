/*
 * Touch handler that ArmyOperatePanel installs for Toushiche units. A click only hides the panel
 * and drags are ignored. A press release on the current unit hides the panel; then, if the hex
 * node under the unit's world x and z has the unit's curPosIdx, it hides the move range and calls
 * DoReadyforErect on the unit's CatapultBehavior.
 */
using System;
using UnityEngine;

#region SceneUI
public class CatapultOprtHandler : IUITouchHandler
{
    public CatapultOprtHandler()
    {
    }

    #region interface impl
    public void OnUITouchClick(GameObject obj)
    {
        ArmyOperatePanel.HidePanel();
    }

    public void OnUITouchPressDown(GameObject obj)
    {

    }

    public void OnUITouchPressUp(GameObject obj)
    {
        ArmyUnit curUnit = HubDataUtil.Get_CurArmyUnit();
        // Acts only for a unit in the Idle state that has action points left.
        if (curUnit != null && curUnit.state == State.Idle)
        {
            var fightAttr = curUnit.GetAttribute<FightAttribute>();
            if (fightAttr.curActionVal > 0)
            {
                ComAttribute comAttr = curUnit.GetAttribute<ComAttribute>();
                // In a newbie level the hide waits 0.1 seconds; otherwise zero is passed, which
                // takes HidePanel's immediate branch.
                float dealytime = NewbiewLevelUtil.CurrentLevelIsNewbiewLevel() ? 0.1f : 0.0f;
                ArmyOperatePanel.HidePanel(dealytime);
                PlaneHexMap.HexNode node = WorldCoordUtil.GetBelongsHexNode(new Vector2(curUnit.behavior.transform.position.x, 
                    curUnit.behavior.transform.position.z));
                if (node != null && node.Index() == comAttr.curPosIdx)
                {
                    CatapultBehavior behavior = curUnit.behavior as CatapultBehavior;
                    if (behavior != null)
                    {
                        behavior.HideMoveRange();
                        behavior.DoReadyforErect();
                    }
                }
            }
        }
    }

    public void OnUITouchDrag(GameObject obj, Vector2 delta)
    {
    }
    #endregion
}
#endregion
