/*
 * Behavior-tree tasks, each driving one AI unit. Every task finds its ArmyUnit through the
 * UnitController on the same GameObject, and a missing or destroyed unit means there is nothing to
 * do. Conditionals test action points or distance from the city. Actions issue moves through
 * XCommandBuilder, record an attack target in AIGlobalCache, or mark the unit as waiting.
 * RetreatBackAction fires the AIController event with ZentafenEventArgs(0, null) even when it
 * issues no move, and ActionOverEx fires it on every update.
 */
using UnityEngine;
using System.Collections.Generic;
using BehaviorDesigner.Runtime.Tasks;
using BehaviorDesigner.Runtime;

#region TSK_UNIT_RETREAT_END
/// <summary>
/// All work happens in OnStart, so the retreat move is built once each time the task starts.
/// </summary>
public class RetreatBackAction : Action
{
	public override void OnStart()
	{
		base.OnStart ();
		DoRetreatBack ();
	}

	void DoRetreatBack()
	{
		ArmyUnit curUnit = HubDataUtil.Get_ArmyUnit (transform.GetComponent<UnitController> ().unitID);
		if (curUnit != null && !curUnit.IsDestroied ()) 
		{
			FightAttribute fightAttri = curUnit.GetAttribute<FightAttribute> ();

			// Fight facilities never retreat.
			if (fightAttri.belongType != BelongType.FightFacility) 
			{
				int targetIdx = GetTargetIdx (curUnit);
				if (targetIdx != -1) 
				{
					ComAttribute comAttri = curUnit.GetAttribute<ComAttribute> ();
					bool flag = true;
					// A unit already standing on its retreat target gets the move with the flag
					// false; any other target gets true.
					if (targetIdx == fightAttri.retreatTargetIdx && targetIdx == comAttri.curPosIdx) 
					{
						flag = false;
					}
					AIController.Instance ().AlgorithmSearch (curUnit);
					XCommandBuilder.Instance ().MakeMove (comAttri.clientID, targetIdx, flag);
				}
			}
		} 
		// Sent on every path: a missing unit, a facility and an unreachable target all reach this
		// line.
		EventDispatcher.OnEvent (AIController.Instance().eventSys,new ZentafenEventArgs (0, null));
	}


	/// <summary>
	/// Returns the cell to move to, or -1. Standing on the target returns it unchanged. A target
	/// outside curActionVal is replaced by the point GetTarget picks along the search path for
	/// those action points, with occupied cells reported to it. A target in range that has no node
	/// or holds an army gives -1.
	/// </summary>
	int GetTargetIdx( ArmyUnit unit)
	{
		ComAttribute comAttri = unit.GetAttribute<ComAttribute> ();
		FightAttribute fightAttri = unit.GetAttribute<FightAttribute> ();

		int targetIdx = fightAttri.retreatTargetIdx;
		int idx = targetIdx;
		if (comAttri.curPosIdx != targetIdx) 
		{
			if (!PathUtil.IsPointInMovingRange(unit.GetAttribute<ComAttribute>().clientID,comAttri.curPosIdx,targetIdx,fightAttri.curActionVal)) 
			{
				//节点不可行进， 查找可以到达的节点
				float tCost = 0;
				GraphSearch gSearch = AIController.Instance ().AlgorithmSearch (unit);
				idx =  gSearch.search.GetTarget(gSearch.GetPathToTarget (targetIdx, out tCost), fightAttri.curActionVal, (int id)=>{
					return PlaneHexMap.WorldArmyUtil.HasArmy(WorldUtil.GetHexNode(id));
				});
			} 
			else 
			{
				//节点可以行进， 判断是否有其他部队
				PlaneHexMap.HexNode hNode = WorldUtil.GetHexNode (targetIdx);
				if (hNode == null || PlaneHexMap.WorldArmyUtil.GetArmyID (hNode) != 0) 
				{
					idx = -1;
				}
			}
		}
		return idx;
	}
}
#endregion TSK_UNIT_RETREAT_END

#region TSK_IS_REACH_RETREAT_END
public class IsReachRetreatDistance :Conditional
{
	public int distanceToCityforMove;

	public override void OnStart ()
	{
		base.OnStart ();
		SetMapSizeforDistance ();
	}

	public override TaskStatus OnUpdate ()
	{
		base.OnUpdate ();

		ArmyUnit curUnit = HubDataUtil.Get_ArmyUnit (transform.GetComponent<UnitController> ().unitID);
		if (curUnit != null && !curUnit.IsDestroied ()) 
		{
			ComAttribute attri = curUnit.GetAttribute<ComAttribute> ();
			FightAttribute fightAttri = curUnit.GetAttribute<FightAttribute> ();
			if (fightAttri.belongType == BelongType.FightFacility) 
			{
				return TaskStatus.Failure;
			}

			int distance = AICaculator.GetDistanceToCity(attri.curPosIdx);
			// Success only when the unit is strictly farther from the city than the threshold;
			// with no city unit the distance is 0, so the check fails.
			if (distance > distanceToCityforMove) 
			{
				return TaskStatus.Success;
			}
		}

		return TaskStatus.Failure;
	}

	/// <summary>
	/// Uses half the longest hex distance on the map: up to 3 gives 1, 4 to 5 gives 2, and anything
	/// else gives 3, including values such as 3.5 that fall between the first two bands. A map 9
	/// hexes across gives 4.5, so the threshold is 2.
	/// </summary>
	public void SetMapSizeforDistance()
	{
		float offset = PlaneHexMap.World.GetInstance ().maxDistanceBetweenAnyTwoHexes;
		float offsetFactor = offset / 2;
		if (offsetFactor <= 3) 
		{
			distanceToCityforMove = 1;
		} 
		else if (offsetFactor >= 4 && offsetFactor <= 5) 
		{
			distanceToCityforMove = 2;
		} 
		else 
		{
			distanceToCityforMove = 3;
		}
	}
}
#endregion TSK_IS_REACH_RETREAT_END

#region TSK_MOVE_TOWARD_CITY_END
public class MoveTowardCity : Action
{

	// Use this for initialization
	public override void OnStart ()
	{
		base.OnStart ();
		MoveToCity ();
	}

	// Update is called once per frame
	public override TaskStatus OnUpdate ()
	{
		return TaskStatus.Success;
	}

	/// <summary>
	/// Moves to the cell ApproachToTarget picks toward the city's cell, with the flag true. Without
	/// a live unit and a city nothing is issued, yet OnUpdate still reports Success.
	/// </summary>
	void MoveToCity()
	{
		int targetIndex = -1;
		ArmyUnit curUnit = HubDataUtil.Get_ArmyUnit (transform.GetComponent<UnitController> ().unitID);
		ArmyUnit cityUnit = HubDataUtil.Get_CityArmyUnit();
		if (curUnit != null && !curUnit.IsDestroied() && cityUnit != null) 
		{
			ComAttribute curAttri0 = curUnit.GetAttribute<ComAttribute>();
			ComAttribute cityAttri = cityUnit.GetAttribute<ComAttribute> ();
			GraphSearch graphSearch = AIController.Instance().AlgorithmSearch(curUnit);
			targetIndex = WorldPathUtil.ApproachToTarget(curAttri0.clientID,curAttri0.curPosIdx,cityAttri.curPosIdx,graphSearch);
			XCommandBuilder.Instance().MakeMove(curAttri0.clientID,targetIndex,true);
		}
	}

}
#endregion TSK_MOVE_TOWARD_CITY_END

#region TSK_RUN_AWAY_END
public class RunAwayToTargetIdx : Action
{
	// Use this for initialization
	public override void OnStart ()
	{
		base.OnStart ();
		MoveToTargetIdx ();
	}

	// Update is called once per frame
	public override TaskStatus OnUpdate ()
	{
		return TaskStatus.Success;
	}

	/// <summary>
	/// Goes straight to runAwayTargetIdx when it is within curActionVal. Otherwise, if a path
	/// exists, the unit stops where GetTarget cuts that path, with occupied cells reported to it.
	/// </summary>
	void MoveToTargetIdx()
	{
		int targetIndex = -1;
		ArmyUnit curUnit = HubDataUtil.Get_ArmyUnit (transform.GetComponent<UnitController> ().unitID);
		if (curUnit != null && !curUnit.IsDestroied()) 
		{
			ComAttribute curAttri = curUnit.GetAttribute<ComAttribute>();
			FightAttribute fightAttri = curUnit.GetAttribute<FightAttribute>();

			GraphSearch graphSearch = AIController.Instance().AlgorithmSearch(curUnit);
			if(PathUtil.IsPointInMovingRange(curAttri.clientID,curAttri.curPosIdx,fightAttri.runAwayTargetIdx,fightAttri.curActionVal))
			{
				targetIndex = fightAttri.runAwayTargetIdx;
			}
			else
			{
				GraphSearch gSearch = AIController.Instance().AlgorithmSearch(curUnit);
				if (gSearch.HasPathToTarget (fightAttri.runAwayTargetIdx)) {
					float tCost = 0;
					targetIndex = gSearch.search.GetTarget (gSearch.GetPathToTarget (fightAttri.runAwayTargetIdx, out tCost), fightAttri.curActionVal, (int id) => {
						return PlaneHexMap.WorldArmyUtil.HasArmy (WorldUtil.GetHexNode (id));
					});
				}
			}

			// No move is made when no cell was found or the chosen cell holds an army.
			if (targetIndex == -1 || PlaneHexMap.WorldArmyUtil.GetArmyID(WorldUtil.GetHexNode(targetIndex)) > 0) 
			{
				return;
			}

			XCommandBuilder.Instance().MakeMove(curAttri.clientID,targetIndex,true);
		}
	}

}
#endregion TSK_RUN_AWAY_END

#region TSK_ACTION_OVER_EX_END
public class ActionOverEx: Action
{
	/// <summary>
	/// Shared behavior-tree variable, reset to 0 each time this task starts.
	/// </summary>
	public SharedInt treasureCount;
	// Use this for initialization
	public override void OnStart ()
	{
		base.OnStart();
		LogDebug.Log ("ActionOverEx Start!");
		treasureCount.Value = 0;
	}

	// Update is called once per frame
	public override TaskStatus OnUpdate ()
	{
		base.OnUpdate();
		// Fired on every update, so each tick of this task signals the AIController event system.
		EventDispatcher.OnEvent (AIController.Instance().eventSys,new ZentafenEventArgs (0, null));
		return TaskStatus.Success;
	}
}
#endregion TSK_ACTION_OVER_EX_END

#region TSK_HAS_ACTION_VALUE_END
public class HasActionValue :Conditional
{
	// Use this for initialization
	public override void OnStart ()
	{
		base.OnStart ();
	}

	// Update is called once per frame
	public override TaskStatus OnUpdate ()
	{
		base.OnUpdate();

		ArmyUnit curUnit = HubDataUtil.Get_ArmyUnit (transform.GetComponent<UnitController> ().unitID);
		if (curUnit != null && !curUnit.IsDestroied()) 
		{
			FightAttribute fightAttri = curUnit.GetAttribute<FightAttribute> ();
			// Any positive action value passes; zero, a negative value or a missing unit fails.
			return fightAttri.curActionVal > 0 ? TaskStatus.Success : TaskStatus.Failure;
		}
		return TaskStatus.Failure;
	}

}
#endregion TSK_HAS_ACTION_VALUE_END

#region TSK_MARK_ENEMY_END
public class MarkEnemyToKill : Action
{
	// Use this for initialization
	public override void OnStart ()
	{
		base.OnStart ();
	}

	// Update is called once per frame
	public override TaskStatus OnUpdate ()
	{
		base.OnUpdate ();
		return SearchEnemyWillKilled();
	}


	TaskStatus SearchEnemyWillKilled ()
	{
		ArmyUnit curUnit = HubDataUtil.Get_ArmyUnit (transform.GetComponent<UnitController> ().unitID);
		if (curUnit != null && !curUnit.IsDestroied()) 
		{
			//找出可攻击敌
			float fRandom = IRandomUtil.Range (0f, 1f);
			ComAttribute comAttri = curUnit.GetAttribute<ComAttribute> ();

			GraphSearch graphSearch = AIController.Instance().AlgorithmSearch(curUnit);
			List<int> canAttackEnemys = WorldAttackUtil.GetCanAttackEnemys(comAttri.curPosIdx,graphSearch);
			ArmyUnit tUnit = AICaculatorHelper.GetHightestKillWorthValueTargetEx(curUnit,canAttackEnemys,fRandom);
			if(tUnit != null)
			{
				AIGlobalCache.SetGlobalAttackRandomVal(fRandom);
				AIGlobalCache.SetGlobalAttackTargetVal(tUnit.GetAttribute<ComAttribute>().clientID);
				return TaskStatus.Success;
			}
		}
		return TaskStatus.Failure;
	}

}

#endregion TSK_MARK_ENEMY_END

#region TSK_WAITFOR_COMMAND_END
public class WaitforCommand : Action
{
	// Use this for initialization
	public override void OnStart ()
	{
		base.OnStart ();
	}

	// Update is called once per frame
	public override TaskStatus OnUpdate ()
	{
		base.OnUpdate ();
		ArmyUnit curUnit = HubDataUtil.Get_ArmyUnit (transform.GetComponent<UnitController> ().unitID);
		if (curUnit != null && !curUnit.IsDestroied()) 
		{
			// Only a live unit's state changes, but the task reports Success either way.
			curUnit.state = State.WaitforNextRound;
		}
		return TaskStatus.Success;
	}
}
#endregion TSK_WAITFOR_COMMAND_END
