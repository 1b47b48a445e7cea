/*
 * Handles taps in the investigation scene. A tap selects the army or building on the hex and shows
 * its ranges and tip. On an empty hex, it places the selected army (if the hex is a spawn) or the
 * formation's current army through EmBattle. curUnit holds the selection; SetPickTouchUnit pauses
 * EmBattle's current army while a non-static unit is picked and resumes it on clearing.
 */
using System.Collections;
using UnityEngine;

public class InvesSTouch : IBSceneTouch
{
	public ArmyUnit curUnit;
    public EmBattle emBattle;
    public InvesSTouch()
	{}

	public bool Filter()
	{
		return false;
	}
    public void Init()
    {
        curUnit = null;
    }
    public void SetPickTouchUnit(ArmyUnit unit)
    {
        curUnit = unit;
        // Static buildings become the pick but never pause or resume the formation.
        if (unit != null && unit.GetAttribute<ComAttribute>().isStaticBuilding)
        {
            return;
        }
        if (emBattle == null)
        { 
            return; 
        }
        if (unit != null)
        {
            emBattle.PauseCurrentArmy();
        }
        else
        {
            emBattle.ContinusCurrentArmy(); 
        }
    }
    public void Touch(Vector3 touchPos)
	{
		if(Filter())
		{
			return;
		}
        if (emBattle == null)
        { 
            // Found once and cached; while null, SetPickTouchUnit only records the unit.
            emBattle = UnityEngine.Object.FindObjectOfType<EmBattle>();
        }
        PlaneHexMap.HexNode node = WorldCoordUtil.GetBelongsHexNode(new Vector2(touchPos.x, touchPos.z));
        if (IsTouchInvalid(node))
        {
            return;
        }
        if (IsTouchStaticBuilding(node))
        {
            return;
        }
        int armyID = PlaneHexMap.WorldArmyUtil.GetArmyID(node);
        ArmyUnit touchUnit = HubDataUtil.Get_ArmyUnit(armyID);
        if(touchUnit!=null)
        {
            // Switching units deselects the old one without a view-info event; re-tapping the same
            // unit just selects it again.
            if (!IsTheSamePitch(touchUnit, curUnit)) 
            {
                DoUnPitchUnit(false);
            }
            DoPitchUnit(touchUnit);
            InvesArmyInfoPanel.GetTip(touchUnit.behavior.transform).Show(touchUnit);
        }
        else
        {
            if (curUnit != null)
            {
                // A selected unit moves, by server ID, only onto a spawn hex.
                if (PlaneHexMap.WorldBattle.GetInstance().spawns.ContainsKey(node.position))
                {
                    emBattle.SetArmyPosition(curUnit.GetAttribute<ComAttribute>().serverID, node.position);
                    if (curUnit != null)
                    {
                        curUnit.behavior.DoPlaySpecIdle(false);
                    }
                }
            }
            else
            {
                // With nothing selected, the formation's current army is placed while the
                // formation is unfinished.
                if (emBattle != null && !emBattle.FinishEmBattle)
                {
                    emBattle.SetArmyPosition(emBattle.currentArmy.ArmyInstanceID, node.position);
                    ArmyUnit unit = HubDataUtil.Get_ArmyUnit(PlaneHexMap.WorldArmyUtil.GetArmyID(node));
                    if (unit != null)
                    {
                        unit.behavior.DoPlaySpecIdle(true);
                    }
                }
            }
            // Every empty-hex tap ends with the selection cleared.
            DoUnPitchUnit();
        }
	}

    /// <summary>
    /// Unselects and hides ranges, optionally reports the info view as closed, then resets the pick
    /// and hides the panel.
    /// </summary>
    public void DoUnPitchUnit(bool viewunitinfonotify=true)
    {
        if (curUnit != null)
        {
            ComAttribute attr = curUnit.GetAttribute<ComAttribute>();
            if(viewunitinfonotify)
                OnNotifyViewUnitInfoEvent(false, attr.clientID, attr.isBuiling);
            curUnit.behavior.DoSelect(false, false, false);
            curUnit.behavior.HideAttackRange();
            curUnit.behavior.HideMoveRange();
        }
        this.SetPickTouchUnit(null);
        InvesArmyInfoPanel.Hide();
    }

    /// <summary>
    /// Static buildings stop after the pulse and select. Facility units show a guard range if
    /// Shoubeibudui, otherwise an attack range. Others show the move range and report as selected.
    /// </summary>
    public void DoPitchUnit(ArmyUnit unit)
    {
        curUnit = unit;
        this.SetPickTouchUnit(unit);
        unit.behavior.DoTwnScale(0.3f, 1.2f);
        unit.behavior.DoSelect(true, true,true);
        if (unit.GetAttribute<ComAttribute>().isStaticBuilding)
        {
            return;
        }
        FightAttribute attr = unit.GetAttribute<FightAttribute>();
        if (attr.isFacityUnit)
        {
            if (attr.armyType == CArmyType.Shoubeibudui)
            {
                unit.behavior.ShowGuardRange();
            }
            else
            {
                unit.behavior.ShowAttackRange(true);
            }
        }
        else
        {
            unit.behavior.ShowMoveRange();
            unit.behavior.DoPlaySpecIdle(false);
            ComAttribute attrx = unit.GetAttribute<ComAttribute>();
            OnNotifyViewUnitInfoEvent(true, attrx.clientID, attrx.isBuiling);
        }
    }
	
    public void OnDragStart()
    {}
	
    public void OnDragEnd()
    {}
	
    public void OnDrag(Vector2 delta)
    {}
	
    /// <summary>
    /// argEx enters the table only when argExValid is true.
    /// </summary>
    public static void OnNotifyViewUnitInfoEvent(bool selected,int clientID,bool isBuilding,bool argEx=false,bool argExValid=false)
    {
        Hashtable table = new Hashtable();
        table["selected"] = selected;
        table["clientID"] = clientID;
        table["isBuilding"] = isBuilding;
        if (argExValid)
        {
            table["argEx"] = argEx;
        }
        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(
            EventType.NotifyViewUnitInfoEvent, table));
    }
    /// <summary>
    /// Null on either side counts as different units.
    /// </summary>
    private bool IsTheSamePitch(ArmyUnit unit1, ArmyUnit unit2)
    {
        if (unit1 == null || unit2 == null)
        {
            return false;
        }
        return (unit1.GetAttribute<ComAttribute>().clientID == unit2.GetAttribute<ComAttribute>().clientID);
    }
    private bool IsTouchInvalid(PlaneHexMap.HexNode node)
    {
        if (node == null)
        {
            DoUnPitchUnit();
            return true;
        }
        return false;
    }
    /// <summary>
    /// A building hex selects the building unit and shows its tip, returning true so Touch stops.
    /// </summary>
    private bool IsTouchStaticBuilding(PlaneHexMap.HexNode node)
    {
        PlaneHexMap.WorldBuilding building = PlaneHexMap.WorldBuildingUtil.GetBuilding(node);
        if (building != null)
        {
            ArmyUnit unit1 = HubDataUtil.Get_BuildingUnit2(building.ClientID);
            if (!IsTheSamePitch(curUnit, unit1)) 
            {
                DoUnPitchUnit();
            }
            DoPitchUnit(unit1);
            InvesArmyInfoPanel.GetTip(unit1.behavior.transform).Show(unit1);
            return true;
        }
        return false;
    }
}
