/*
 * Turns battle-view gestures into game actions. Pressing on the selected army, when it can merge,
 * starts drag mode. Dragging moves that army under the finger, and releasing either merges it into
 * the army there or snaps it back to its hex. Other single-finger clicks go to the scene handler
 * from IBSTouch as world positions. The isforDragMode flag is set by DoPressDown, read by the drag
 * methods and cleared by OnClick.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class BattleTouchHandler:ITouchHandle
{
    /// <summary>
    /// True from a press that grabbed the current army until the next single-finger click; while
    /// true, clicks are not forwarded.
    /// </summary>
    private bool isforDragMode;
    /// <summary>
    /// Optional callback given the same position sent to the scene handler, but only when the touch
    /// hit an object.
    /// </summary>
    public OnVoidHandler<Vector3> _hookTouchHandler = null;

    public BattleTouchHandler():base()
    {
    }
	
    /// <summary>
    /// True during auto play, while the retreat strategy is Disable, while paused, or while the
    /// catapult view is adjusting.
    /// </summary>
    private bool FilterTouchEvent()
    {
        if(BattleController.Instance().autoPlay || AIController.Instance().curRetreatStrategy==AIController.EmRetreatStrategy.Disable
            || BattleController.Instance().isPaused || Catapult.IsViewAdustingNow())
        {
            return true;
        }
		return false;
    }
	
    public void OnClick()
    {
        if(FingerGestures.Touches.Count>1)
        {
            return;
        }
        // The click that closes a drag is swallowed; only the flag reset below runs.
        if(!isforDragMode)
        {
            if(TouchManager.IsTouchUI(UICamera.currentTouch.pos))
                return;
            if(UICamera.currentTouch.current!=null)
            {
                GameObject curObject = UICamera.currentTouch.current.gameObject;
                if(curObject!=null)
                {
                    Vector3 pos = curObject.transform.position;
                    // A hit on the touch manager's own object uses the world point under the
                    // finger instead of the object's position.
                    if(curObject.name == TouchManager.Instance.name)
                    {
                        pos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
                    }
                    IBSTouch.Handler().Touch(pos);
                    if(_hookTouchHandler!=null)
                    {
                        _hookTouchHandler(pos);
                    }
                    return;
                }
            }
            Vector3 touchPos = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
            IBSTouch.Handler().Touch(touchPos);
        }
        isforDragMode = false;
    }
	
    public void OnDoubleClick()
    {
    }
	
    public void OnDragStart()
    {
        // Ignored with several fingers down or while a swap is pending.
        if(FingerGestures.Touches.Count>1 || NormalSTouch.IsWaittingforSwap())
        {
            return;
        }
        if(Catapult.IsViewAdustingNow())
        {
            return;
        }
        this.HideArmyMoveRangeforDrag();
    }
	
    public void OnDragEnd()
    {
    }
	
    public void OnDrag(Vector2 delta)
    {
        if(FingerGestures.Touches.Count>1 || NormalSTouch.IsWaittingforSwap())
        {
            return;
        }
        if(Catapult.IsViewAdustingNow())
        {
            return;
        }
        // DoDrag reads the finger position itself; obj and delta are unused there.
        this.DoDrag(null,delta);
    }
	
    public void OnLongPress()
    {
        if(FingerGestures.Touches.Count>1)
        {
            return;
        }
        if(FilterTouchEvent())
        {
            return;
        }
    }
	
    public void OnPress(bool isPress)
    {
        if(FingerGestures.Touches.Count>1 || NormalSTouch.IsWaittingforSwap())
        {
            return;
        }
        if(Catapult.IsViewAdustingNow())
        {
            return;
        }
        if(isPress)
        {
            // DoPressDown runs first, so any GlobalTouchFilter it installs is set before
            // ViewController.OnPress(true).
            this.DoPressDown();
            ViewController.Instance.OnPress(true);
        }
        else
        {
            this.DoPressUp();
            ViewController.Instance.OnPress(false);
        }
    }
	
    /// <summary>
    /// In drag mode, moves the current army to the touch x and z at its own height and rebuilds the
    /// formation around the finger, returning true. Otherwise it returns false.
    /// </summary>
    public bool DoDrag(GameObject obj,Vector2 delta)
    {
        if(Catapult.IsViewAdustingNow())
        {
            return false;
        }
        if(isforDragMode)
        {
            ArmyUnit unit = HubDataUtil.Get_CurArmyUnit();
            if(unit!=null)
            {
                Vector3 tv3 = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
                unit.behavior.transform.position = new Vector3(tv3.x,unit.behavior.transform.position.y,tv3.z);
                List<Soldier> soldiers = unit.behavior.director3D.lstAllSoldiers;
                List<Vector3> vecs = MathCaUtil.getLineupPositions(tv3,soldiers.Count);
                for(int i = 0;i < soldiers.Count; ++i)
                {
                    // For example, a lineup slot at (5,0,3) with the finger at (4,0,3) gives the
                    // soldier an offset of (1,0,0).
                    Vector3 offset = vecs[i] - tv3;
                    soldiers[i].RefreshPos(offset,true);
                }
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Drag mode starts only if the current army exists and is not assist-run. The hex under the
    /// finger must hold that army, and its merge controller must match. Every other case clears the
    /// flag.
    /// </summary>
    public void DoPressDown()
    {
        ArmyUnit unit = HubDataUtil.Get_CurArmyUnit();
        if(unit==null || ActivityAssistScheduler.Instance().IsActive(unit))
        {
        }
        else
        {
            Vector3 tv3 = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
            PlaneHexMap.HexNode node = WorldCoordUtil.GetBelongsHexNode(new Vector2(tv3.x,tv3.z));
            if(node!=null && 
               PlaneHexMap.WorldArmyUtil.GetArmyID(node) == unit.GetAttribute<ComAttribute>().clientID && 
               unit.behavior.GetMergeCtrl().IsMatchforMerge())
            {
                isforDragMode = true;
                unit.behavior.DoAttackParent(true);
                UICamera.currentTouch.current = unit.behavior.transform.gameObject;
                // The delegate reads the flag when called, so it reports false once OnClick clears
                // drag mode.
                ViewController.GlobalTouchFilter=delegate() { return isforDragMode; };
                DoDragArmyStart(unit);
                return;
            }
        }
        isforDragMode = false;
    }
	
    /// <summary>
    /// A matching, non-assist army under the finger gets a merge command with itself as target,
    /// becomes current and returns early. Otherwise the army snaps back to curPosIdx and shows its
    /// move range if it has action points and is not erect. Its fog revealer is then re-enabled.
    /// </summary>
    public void DoPressUp()
    {
        if(isforDragMode)
        {
            Vector3 tv3 = TouchManager.GetTouchPosVec3(UICamera.currentTouch.pos);
            PlaneHexMap.HexNode node = WorldCoordUtil.GetBelongsHexNode(new Vector2(tv3.x,tv3.z));
            ArmyUnit unit = HubDataUtil.Get_CurArmyUnit();
            if(unit!=null)
            {
                if(node!=null && !ActivityAssistScheduler.Instance().IsActive(PlaneHexMap.WorldArmyUtil.GetArmyID(node)))
                {
                    ArmyUnit touchUnit = HubDataUtil.Get_ArmyUnit(PlaneHexMap.WorldArmyUtil.GetArmyID(node));
                    if(touchUnit!=null && unit.behavior.GetMergeCtrl().IsMatchforMerge(touchUnit.behavior))
                    {
                        ComAttribute touchAttr = touchUnit.GetAttribute<ComAttribute>();
                        ComAttribute srcAttr = unit.GetAttribute<ComAttribute>();
                        XCommandBuilder.Instance().MakeMergeTo(touchAttr.clientID,srcAttr.clientID);
                        HubDataUtil.Set_CurArmyUnitID(touchAttr.clientID);
                        NormalSTouch.DoPickTouchLight(touchUnit);
                        return;
                    }
                }
                ComAttribute attr = unit.GetAttribute<ComAttribute>();
                FightAttribute fightAttr = unit.GetAttribute<FightAttribute>();
                PlaneHexMap.HexNode initNode = WorldUtil.GetHexNode(attr.curPosIdx);
                // GetWorldPos gives a 2D point whose y becomes world z.
                unit.behavior.transform.position = new Vector3(initNode.GetWorldPos().x,unit.behavior.transform.position.y,initNode.GetWorldPos().y);
                unit.behavior.DoAttackParent(false);
                unit.behavior.RefreshUnitPerform(true);
                if(fightAttr.curActionVal > 0 && !fightAttr.isErectUnit)
                {
                    unit.behavior.ShowMoveRange();
                }
                DoDragArmyFinished(unit);
            }
        }
    }
	
    public void HideArmyMoveRangeforDrag()
    {
        if(isforDragMode)
        {
            ArmyUnit unit = HubDataUtil.Get_CurArmyUnit();
            if(unit!=null)
            {
                unit.behavior.HideMoveRange();
            }
        }
    }

    /// <summary>
    /// The army's fog revealer is off while carried and back on in DoDragArmyFinished.
    /// </summary>
    public void DoDragArmyStart(ArmyUnit army)
    {
        army.behavior.transform.GetComponent<PlaneHexMap.PlaneFowRevealer>().enabled = false;
    }
    public void DoDragArmyFinished(ArmyUnit army)
    {
        army.behavior.transform.GetComponent<PlaneHexMap.PlaneFowRevealer>().enabled = true;
    }
}
