/*
 * Handles taps in the normal battle by finding the hex under the touch and dispatching on its
 * contents. Own armies are selected or swapped; enemies are attacked by the selected army or
 * highlighted; empty hexes become move orders. Selection is HubDataUtil's current army ID, which
 * SetPickTouchUnit writes and the static pick helpers read before replacing. Commands go through
 * XCommandBuilder after the AI controller reruns its search for the acting unit. Selection changes
 * are broadcast as NotifyPickTouchArmy and NotifyViewUnitInfoEvent. A TSwapCtrl tracks a pending
 * swap and is cancelled at the end of every tap.
 */
using System;
using System.Collections;
using UnityEngine;

public class NormalSTouch : IBSceneTouch
{
    /// <summary>
    /// Created in Init; Touch and the swap helpers assume Init has run.
    /// </summary>
    protected TSwapCtrl _tswapCtrl = null;

	public NormalSTouch()
	{}

	/// <summary>
	/// True when taps must be ignored: battle inactive, auto play, retreat strategy Disable, camera
	/// loading, story mode, or paused.
	/// </summary>
	public bool Filter()
	{
        return  !BattleController.Instance().isActive                   
            || BattleController.Instance().autoPlay 
            || AIController.Instance().curRetreatStrategy==AIController.EmRetreatStrategy.Disable 
            || BCameraTransController.IsLoading() 
            || BattleController.isStory
            || BattleController.Instance().isPaused;
    }
	
    // from IBSceneTouch
    public void Init()
    {
        _tswapCtrl = new TSwapCtrl();
    }

    public void SetPickTouchUnit(ArmyUnit unit)
    {
        // A null unit is stored as ID 0.
        int unitID = unit == null ? 0 : unit.GetAttribute<ComAttribute>().clientID;
        HubDataUtil.Set_CurArmyUnitID(unitID);
    }

    public void Touch(Vector3 touchPos)
    {
        if(Filter())
        {
            // A filtered tap still cancels a pending swap.
            _tswapCtrl.Cancel();
            return;
        }
        ArmyUnit curArmyUnit = HubDataUtil.Get_CurArmyUnit();
        PlaneHexMap.HexNode node = WorldCoordUtil.GetBelongsHexNode(new Vector2(touchPos.x, touchPos.z));
        if (node == null)
        {
            // A tap off the map deselects the current army.
            if (curArmyUnit != null)
            {
                DoUnPickTouchArmy(curArmyUnit);
            }
        }
        else
        {
            ArmyUnit nodeUnit = HubDataUtil.Get_ArmyUnit(PlaneHexMap.WorldArmyUtil.GetArmyID(node));
            if (nodeUnit != null)
            {
                ComAttribute nodeUnitAttr = nodeUnit.GetAttribute<ComAttribute>();
                // Assist-run player armies ignore the tap; AI armies go on to the attack path.
                if(!nodeUnitAttr.isAI && ActivityAssistScheduler.Instance().IsActive(nodeUnitAttr.clientID))
                {
                    _tswapCtrl.Cancel();
                    return;
                }
                DoTouchNodeUnitIsValid(curArmyUnit, nodeUnit);
            }
            else 
            {
                // An empty hex is ignored while the selected army is assist-run.
                if(ActivityAssistScheduler.Instance().IsActive(curArmyUnit))
                {
                    _tswapCtrl.Cancel();
                    return;
                }
                DoTouchNodeUnitisEmpty(curArmyUnit,node,touchPos);
            }
        }
		_tswapCtrl.Cancel();
    }

    /// <summary>
    /// Only a Nuche unit can return true, read from its BallisaBehavior's isAniming.
    /// </summary>
    private bool IsBallisReadyforAttack(ArmyUnit unit)
    {
        if(unit!=null && unit.GetAttribute<FightAttribute>().armyType == CArmyType.Nuche)
        {
            BallisaBehavior ballise = unit.behavior as BallisaBehavior;
            return ballise.isAniming;
        }
        return false;
    }
    /// <summary>
    /// The first call only arms the ballista. Later calls confirm the attack direction by click and
    /// disarm once confirmation finishes.
    /// </summary>
    private void DoBallisaConfirmAttackDir(ArmyUnit unit)
    {
        ArmyOperatePanel.HidePanel(0f);
        BallisaBehavior ballise = unit.behavior as BallisaBehavior;
        if(ballise.isReadyforAnimation)
        {
            ballise.ConfirmErectAttackDirectionByClick();
            if(ballise.IsConfirmDirectionFinished())
            {
                ballise.isReadyforAnimation = false;
            }
        }
        else
        {
            ballise.isReadyforAnimation = true;
        }
    }

    /// <summary>
    /// Tries cases in order: a player's succor unit, then other player units, then AI units on the
    /// attack path.
    /// </summary>
    private void DoTouchNodeUnitIsValid(ArmyUnit curUnit,ArmyUnit nodeUnit)
    {
        if(this.TouchSuccorValid(nodeUnit))
        {}
        else if(TouchNodeUnitIsNoAIValid(curUnit,nodeUnit))
        {}
        else
        {
            this.TouchNodeUnitIsAI(curUnit,nodeUnit);
        }
    }

    private void DoTouchNodeUnitisEmpty(ArmyUnit curUnit,PlaneHexMap.HexNode hNode,Vector3 touchPos)
    {
        // Stays true unless a move command was issued. When true, a building on the hex gets the
        // cannot-place pulse and sound.
        bool isDefaultMove=true;
        if(curUnit==null)
        {}
        else if(BattleController.Instance().isEnemyOperation)
        {}
        else if(curUnit.GetAttribute<ComAttribute>().isAI)
        {
            DoUnPickTouchArmy(curUnit);
        }
        else if(this.DoMakeMove(curUnit,hNode,touchPos))
        {
            isDefaultMove = false;
        }
        else
        {
            DoUnPickTouchArmy(curUnit);
        }
        if(!isDefaultMove)
        {
            return;
        }
        if(!PlaneHexMap.WorldBuildingUtil.HasBuilding(hNode))
        {
            return;
        }
        ArmyUnit unit = HubDataUtil.Get_BuildingUnit(hNode.Index());
        if(unit!=null)
        {
            unit.behavior.DoTwnScale(0.3f,1.2f);
            unit.behavior.PlayPitchSound("can_not_placed");
        }
    }
    /// <summary>
    /// A player's succor unit cannot be commanded. It shows an error, gets a light highlight, is
    /// reported as selected, and returns true to end dispatch.
    /// </summary>
    private bool TouchSuccorValid(ArmyUnit nodeUnit)
    {
        ComAttribute attr = nodeUnit.GetAttribute<ComAttribute>();
        FightAttribute fightAttr = nodeUnit.GetAttribute<FightAttribute>();
        if(!attr.isAI && fightAttr.belongType == BelongType.Succor)
        {
            TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("Battle/PitchSuccorError"));
            DoPickTouchLight(nodeUnit);
            OnNotifyViewUnitInfoEvent(true,nodeUnit.GetAttribute<ComAttribute>().clientID,false);
            return true;
        }
        return false;
    }
    /// <summary>
    /// Returns true for every non-AI unit, so only AI units fall through; buildings are accepted
    /// without action.
    /// </summary>
    private bool TouchNodeUnitIsNoAIValid(ArmyUnit curUnit,ArmyUnit nodeUnit)
    {
        ComAttribute attr = nodeUnit.GetAttribute<ComAttribute>();
        FightAttribute fightAttr = nodeUnit.GetAttribute<FightAttribute>();
        if(!attr.isAI)
        {
            if(attr.isBuiling)
            {}
            else
            {
                int curArmyUnitId = curUnit==null ? 0 : curUnit.GetAttribute<ComAttribute>().clientID;
                // A unit with no action points pulses and shows an error worded by whose turn it
                // is. Re-tapping the selected unit stops here; a different spent unit can still be
                // selected below.
                if(fightAttr.curActionVal<= 0 )
                {
                    nodeUnit.behavior.DoTwnScale(0.3f,1.2f);
                    string log = BattleController.Instance().isMyOperation ? I2.Loc.ScriptLocalization.Get("Battle/PitchUnitNoAction") : I2.Loc.ScriptLocalization.Get("Battle/EnempOperating");
                    TipShow.MsgTipError(log);
                    if(curArmyUnitId==attr.clientID)
                    {
                        return true;
                    }
                }
                // During the enemy's turn a tap only highlights, without move range or operate
                // panel.
                if(BattleController.Instance().isEnemyOperation)
                {
                    DoPickTouchLight(nodeUnit);
                    return true;
                }
                if(nodeUnit.behavior is CatapultBehavior)
                {
                    CatapultBehavior catapult = nodeUnit.behavior as CatapultBehavior;
                    // A catapult erected for attack ignores the tap.
                    if(catapult.isErectforAttack())
                    {
                        return true;
                    }
                }
                // A tap consumed by the swap controller leaves the selection unchanged.
                if (_tswapCtrl.TouchSwap(nodeUnit))
                {
                    return true;
                }
                DoPickTouchComplete(nodeUnit);
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// A selected non-succor, non-erect, non-assist player army attacks the AI unit on the player's
    /// turn outside a sub-succor operation; success clears the info view and ends. Otherwise a
    /// visible target is highlighted. A hidden target deselects and pulses any building at its
    /// position.
    /// </summary>
    private void TouchNodeUnitIsAI(ArmyUnit curUnit, ArmyUnit nodeUnit)
    {
        ComAttribute attr = nodeUnit.GetAttribute<ComAttribute>();
        if (curUnit != null)
        {
            if (!curUnit.GetAttribute<ComAttribute>().isAI)
            {
                ComAttribute curUnitComAttr = curUnit.GetAttribute<ComAttribute>();
                FightAttribute curUnitFightAttr = curUnit.GetAttribute<FightAttribute>();
                if(curUnitFightAttr.isSuccorUnit)
                {
                    return;
                }
                if(!curUnitFightAttr.isErectUnit && BattleController.Instance().isMyOperation && !AIController.Instance().isSubSuccorOperation && !ActivityAssistScheduler.Instance().IsActive(curUnitComAttr.clientID))
                {
                    ArmyOperatePanel.HidePanel();
                    AIController.Instance().SetAlgorithmSearchDirty(true);
                    AIController.Instance().AlgorithmSearch(curUnit);
                    if(XCommandBuilder.Instance().MakeAttack(curUnitComAttr.clientID,attr.clientID))
                    {
                        NormalSTouch.OnNotifyViewUnitInfoEvent(false,0,false);
                        return;
                    }
                }
            }
        }
        if (nodeUnit.behavior.IsVisible())
        {
            DoPickTouchAILight(nodeUnit);
        }
        else 
        {
            DoUnPickTouchArmy(curUnit);
            ArmyUnit unit = HubDataUtil.Get_BuildingUnit(nodeUnit.GetAttribute<ComAttribute>().curPosIdx);
            if(unit!=null)
            {
                unit.behavior.DoTwnScale(0.3f,1.2f);
                unit.behavior.PlayPitchSound("can_not_placed");
            }
        }
    }
    /// <summary>
    /// Returns true only if a move command was built. Buildings, succor units, sub-succor
    /// operations, occupied hexes and a missing or erected catapult all refuse.
    /// </summary>
    private bool DoMakeMove(ArmyUnit unit, PlaneHexMap.HexNode hNode,Vector3 touchPos)
    {
        ComAttribute attr = unit.GetAttribute<ComAttribute>();
        FightAttribute fightAttr = unit.GetAttribute<FightAttribute>();
        if(attr.isBuiling || fightAttr.isSuccorUnit || AIController.Instance().isSubSuccorOperation)
        {
            return false;
        }
        if (PlaneHexMap.WorldArmyUtil.HasArmy(hNode))
        {
            return false;
        }

        if (fightAttr.armyType == CArmyType.Toushiche)
        {   
            CatapultBehavior catapult = unit.behavior as CatapultBehavior;
            if (catapult.GetCatapult() == null || catapult.GetCatapult().IsErected())
            {
                return false;
            }
        }
        AIController.Instance().SetAlgorithmSearchDirty(true);
        AIController.Instance().AlgorithmSearch(unit);
        if (XCommandBuilder.Instance().MakeMove(attr.clientID, hNode.Index(), true))
        {
            NormalSTouch.OnNotifyViewUnitInfoEvent(false, 0, false);
            // Plays the destination marker at the tapped world point.
            BattleEffectManager.Instance().PlayEff("mudidi", touchPos, 1f, 0f, 0.9f);
            return true;
        }
        else
        {
            return false;
        }
    }
	
    /// <summary>
    /// Moves the highlight: the previous pick is unselected with merge hints hidden, the pick is
    /// stored, and the new unit is selected and pulsed. No move range, operate panel or events;
    /// null just clears the pick.
    /// </summary>
    public static void DoPickTouchLight(ArmyUnit unit)
	{
        int curArmyUnitIDEx = HubDataUtil.Get_CurArmyUnitID();
        ArmyUnit curArmyUnitEx = HubDataUtil.Get_ArmyUnit(curArmyUnitIDEx);
        if (curArmyUnitEx != null)
        {
            curArmyUnitEx.behavior.DoSelect(false, false, false);
            curArmyUnitEx.behavior.HideMoveRange();
            curArmyUnitEx.behavior.adapter.ShowMergeTip(false);
            curArmyUnitEx.behavior.GetMergeCtrl().HideNeighborforMergeArmys();
        }
        ArmyOperatePanel.HidePanel();
        IBSTouch.Handler().SetPickTouchUnit(unit);
        if (unit != null)
        {
            unit.behavior.DoSelect(true, true,true);
            unit.behavior.adapter.ShowMergeTip(false);
            unit.behavior.GetMergeCtrl().HideNeighborforMergeArmys();
            unit.behavior.DoTwnScale(0.3f, 1.2f);
        }
	}
    /// <summary>
    /// Buildings only get the cannot-place feedback; other units are highlighted and reported as
    /// selected.
    /// </summary>
    public static void DoPickTouchAILight(ArmyUnit unit)
    {   
        if(unit.GetAttribute<ComAttribute>().isBuiling)
        {
            unit.behavior.DoTwnScale(0.3f,1.2f);
            unit.behavior.PlayPitchSound("can_not_placed");
        }
        else
        {
            NormalSTouch.DoPickTouchLight(unit);  
            NormalSTouch.OnNotifyViewUnitInfoEvent(true,unit.GetAttribute<ComAttribute>().clientID,false);
        }
    }
	
    /// <summary>
    /// Full selection: beyond DoPickTouchLight it shows the move range and merge neighbours, opens
    /// the operate panel and sets pitchSelected. It then sends NotifyPickTouchArmy. The previous
    /// unit is read before SetPickTouchUnit overwrites the current ID.
    /// </summary>
    public static void DoPickTouchComplete(ArmyUnit unit)
	{
        ArmyUnit preUnit = HubDataUtil.Get_CurArmyUnit();
        if (preUnit != null)
        {
            preUnit.behavior.DoSelect(false, false, false);
            preUnit.behavior.HideMoveRange();
            preUnit.behavior.adapter.ShowMergeTip(false);
            preUnit.behavior.GetMergeCtrl().HideNeighborforMergeArmys();
        }
        ArmyOperatePanel.HidePanel();
        int clientid = unit!=null ? unit.GetAttribute<ComAttribute>().clientID : 0;
        IBSTouch.Handler().SetPickTouchUnit(unit);
        if (unit != null)
        {
            unit.pitchSelected = true;
            unit.behavior.DoTwnScale(0.3f, 1.2f);
            unit.behavior.DoSelect(true, true, true);
            unit.behavior.ShowMoveRange();
            unit.behavior.adapter.ShowMergeTip(false);
            unit.behavior.GetMergeCtrl().SetNeighborforMergeArmys();
            unit.behavior.GetMergeCtrl().ShowNeighborforMergeArmys();
            ArmyOperatePanel.ShowPanel(unit.behavior, true);
        }
        Hashtable table = new Hashtable();
        table["selected"] = true;
        table["unitID"] = clientid;
        table["lastSelectedUnitID"] = preUnit == null ? 0 : preUnit.GetAttribute<ComAttribute>().clientID;
        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(EventType.NotifyPickTouchArmy, table));
        NormalSTouch.OnNotifyViewUnitInfoEvent(true, clientid,false);
	}

    public static void DoUnPickTouchArmy(ArmyUnit unit)
    {
        // Defaults to true, so a null unit is reported to the info view as a building.
        bool isBuiling = true;
        if (unit != null)
        {
            isBuiling = unit.GetAttribute<ComAttribute>().isBuiling;
            unit.behavior.DoSelect(false, false, false);
            unit.behavior.HideMoveRange();
            unit.behavior.adapter.ShowMergeTip(false);
            unit.behavior.GetMergeCtrl().HideNeighborforMergeArmys();
            ArmyOperatePanel.HidePanel();
        }
        ArmyInfoWindow.Hide();
        IBSTouch.Handler().SetPickTouchUnit(null);
        Hashtable table = new Hashtable();
        table["selected"] = false;
        table["unitID"] = (unit != null ? unit.GetAttribute<ComAttribute>().clientID : 0);
        table["lastSelectedUnitID"] = (unit != null ? unit.GetAttribute<ComAttribute>().clientID : 0);  
        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(EventType.NotifyPickTouchArmy, table));
        OnNotifyViewUnitInfoEvent(false, 0,isBuiling);
    }
    private static void OnNotifyViewUnitInfoEvent(bool selected, int clientID, bool isBuilding, bool argEx = false,bool argExValid=false)
    {
        Hashtable table = new Hashtable();
        table["selected"] = selected;
        table["clientID"] = clientID;
        table["isBuilding"] = isBuilding;
        if (argExValid)
        {
            table["argEx"] = argEx;
        }
        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(EventType.NotifyViewUnitInfoEvent, table));
    }

	//Swap
    public static void SwapEnter(bool update=false,ArmyUnit unit = null)
	{	
		// These helpers cast IBSTouch.Handler to NormalSTouch, so the normal-scene handler must be
		// active. With update set, the swap match is refreshed for unit before entering.
		if(update)
		{
			(IBSTouch.Handler() as NormalSTouch)._tswapCtrl.SwapMatchUpdate(unit);
		}
		(IBSTouch.Handler() as NormalSTouch)._tswapCtrl.Enter();
	}
	public static void SwapCancel()
	{
		(IBSTouch.Handler() as NormalSTouch)._tswapCtrl.Cancel();
	}
	public static bool IsMatchforSwap(ArmyUnit unit)
	{
		return (IBSTouch.Handler() as NormalSTouch)._tswapCtrl.IsMatchforSwap(unit);
	}
	/// <summary>
	/// BattleTouchHandler uses this to block drags and presses during a pending swap.
	/// </summary>
	public static bool IsWaittingforSwap()
	{
		return (IBSTouch.Handler() as NormalSTouch)._tswapCtrl.IsWaittingforSwap();
	}
}
