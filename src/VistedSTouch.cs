/*
 * Handles touches in a viewing mode: a touched building or army unit is selected, shows its info
 * tip and its range, and a touch off the map or on empty ground clears the selection. Touch checks
 * the map cell first, then a building, then an army on that cell. DoPitchUnit and DoUnPitchUnit
 * keep curUnit, the highlights and the info panel in step.
 */
using System.Collections;
using PlaneHexMap;
using UnityEngine;

public class VistedSTouch : IBSceneTouch
{
	public	ArmyUnit			curUnit;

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
	}
	public void Touch(Vector3 touchPos)
	{
		if (Filter())
			return;

		//
		//	坐标位置
		//
		HexNode node	= WorldCoordUtil.GetBelongsHexNode(new Vector2(touchPos.x, touchPos.z));
		// A touch outside the map clears any selection and stops there.
		if (IsTouchInvalid(node))
			return;

		//
		//	建筑物
		//
		if (IsTouchStaticBuilding(node))
		{
			return;
		}

		//	Ally
		//
		if(WorldArmyUtil.HasArmy(node))
		{
			ArmyUnit unit				= HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(node));
			// The old selection is cleared only when a different unit is touched; touching the
			// same unit selects it again.
			if (!IsTheSamePitch(unit, curUnit))
				DoUnPitchUnit();

			DoPitchUnit(unit);

			InvesArmyInfoPanel.GetTip(unit.behavior.transform).Show(unit, 0);
		}
		else
		{
			DoUnPitchUnit();
		}
	}

	//	For DoPitchUnit & DoUnPitchUnit just do high level operation.
	//
	public void DoUnPitchUnit()
	{
		// With nothing selected, only the pick is reset and the panel hidden; no deselect event is
		// sent.
		if (curUnit != null)
		{
			ComAttribute ca = curUnit.GetAttribute<ComAttribute>();
			OnNotifyViewUnitInfoEvent(false, ca.clientID, ca.isBuiling);
			curUnit.behavior.DoSelect(false, false, false);
			curUnit.behavior.HideAttackRange();
			curUnit.behavior.HideMoveRange();
		}
		SetPickTouchUnit(null);

		InvesArmyInfoPanel.Hide();
	}
	public void DoPitchUnit(ArmyUnit unit)
	{
		curUnit	= unit;

		SetPickTouchUnit(unit);
		// A static building gets the scale tween and highlight but returns before any range
		// display or selection event.
		unit.behavior.DoTwnScale(0.3f, 1.2f);
		unit.behavior.DoSelect(true, true, true);

		//
		//	建筑物没有移动范围
		//
		if (unit.GetAttribute<ComAttribute>().isStaticBuilding)
			return;

		//
		//	露台区分显示移动跟防御范围
		//
		FightAttribute fa = unit.GetAttribute<FightAttribute>();
		// Facility units show a guard range when they are Shoubeibudui and an attack range
		// otherwise; only the remaining units show a move range and send the selected event.
		if (fa.isFacityUnit)
		{
			if (fa.armyType == CArmyType.Shoubeibudui)
				unit.behavior.ShowGuardRange();
			else
				unit.behavior.ShowAttackRange(false);
		}
		//
		//	队伍显示移动跟攻击范围
		//
		else
		{
			unit.behavior.ShowMoveRange();

			//	update soldier info
			ComAttribute ca = unit.GetAttribute<ComAttribute>();
			OnNotifyViewUnitInfoEvent(true, ca.clientID, ca.isBuiling);
		}
	}

	public void	OnDragStart()
	{
	}
	public void	OnDragEnd()
	{
	}
	public void	OnDrag(Vector2 delta)
	{
	}
	
	public static void	OnNotifyViewUnitInfoEvent(bool selected, int clientID, bool isBuilding, bool argEx = false, bool argExValid = false)
	{
		Hashtable args = new Hashtable();
		args["selected"]		= selected;
		args["clientID"]		= clientID;
		args["isBuilding"]		= isBuilding;
		// argEx is added only when argExValid is true, so listeners find no argEx key in the other
		// cases.
		if (argExValid)
		{
			args["argEx"] = argEx;
		}

		EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)NotifyViewUnitInfoEventEnum.NotifyViewUnitInfoEvent, args));
	}

	//	Private:
	//
	private bool		IsTheSamePitch(ArmyUnit unit1, ArmyUnit unit2)
	{
		// A null on either side counts as a different unit, so the caller's deselect step runs.
		if (unit1 == null || unit2 == null)
			return false;

		int id1 = unit1.GetAttribute<ComAttribute>().clientID;
		int id2 = unit2.GetAttribute<ComAttribute>().clientID;

		return id1 == id2;
	}
	private bool		IsTouchInvalid(HexNode node)
	{
		if (node == null)
		{
			DoUnPitchUnit();

			return true;
		}

		return false;
	}
	private bool		IsTouchStaticBuilding(HexNode node)
	{
		WorldBuilding building	= WorldBuildingUtil.GetBuilding(node);
		if (building != null)
		{
			// The building's unit is looked up through its client id; it takes priority over any
			// army on the same cell.
			ArmyUnit unit2			= HubDataUtil.Get_BuildingUnit2(building.ClientID);

			if (!IsTheSamePitch(curUnit, unit2))
			{
				DoUnPitchUnit();
			}

			DoPitchUnit(unit2);

			InvesArmyInfoPanel.GetTip(unit2.behavior.transform).Show(unit2, 0);

			return true;
		}

		return false;
	}
}
