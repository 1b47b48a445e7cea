/*
 * Behavior Designer tasks for the AI units. Conditionals test a unit's state or the AI
 * controller's current strategy. Actions search for an attack target or a better tile to stand on,
 * and write the choice into Behavior Designer global variables through AIGlobalCache. ActionOver
 * resets those globals and dispatches an event. A searching task must therefore set a global
 * before any task that reads it, and the getters read the globals by the names in
 * GlobalVariablesName.
 */
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;

/**
 * @brief AI状态机全局变量
 * */
public class AIGlobalCache{
	/// <summary>
	/// Cached shared-variable objects, created on the first set and reused by later sets, so each
	/// global name stays bound to one object until Clear.
	/// </summary>
	public static SharedInt _attackTargetSharedInt;
	public static SharedInt _moveTargetSharedInt;
	/// <summary>
	/// Holds the SharedFloat behind the attack random value, even though the field name says
	/// otherwise.
	/// </summary>
	public static SharedFloat _randomValueSharedInt = null;

	public static void SetGlobalAttackRandomVal(float val)
	{
		SetSharedFloatGlobalValue(GlobalVariablesName.Global_Attack_Random, val, ref _randomValueSharedInt);
	}

	public static float GetGlobalAttackRandomVal()
	{
        // Reads from GlobalVariables rather than the cached field, so it returns whatever is
        // registered under the name. The cast requires that variable to hold a float.
        float ret = (float)GlobalVariables.Instance.GetVariable(GlobalVariablesName.Global_Attack_Random).GetValue();
		return ret;
	}

	public static void SetGlobalAttackTargetVal(int clientID)
	{
		SetSharedIntGlobalValue(GlobalVariablesName.Global_Attack_Target, clientID, ref _attackTargetSharedInt);
	}

	public static int GetGlobalAttackTargetVal()
	{
		int ret = (int)GlobalVariables.Instance.GetVariable(GlobalVariablesName.Global_Attack_Target).GetValue();
		return ret;
	}

	public static void SetGlobalMoveTargetIdxVal(int idx)
	{
		SetSharedIntGlobalValue(GlobalVariablesName.Global_TargetTo_Idx, idx, ref _moveTargetSharedInt);
	}

	public static int GetGlobalMoveTargetIdxVal()
	{
		int ret = (int)GlobalVariables.Instance.GetVariable(GlobalVariablesName.Global_TargetTo_Idx).GetValue();
		return ret;
	}

	/// <summary>
	/// Only forgets the cached objects. The globals keep their last registered variables until the
	/// next set, which creates a fresh instance and registers it.
	/// </summary>
	public static void Clear()
	{
		_randomValueSharedInt = null;
		_attackTargetSharedInt = null;
		_moveTargetSharedInt = null;
	}

    /// <summary>
    /// The ref parameter writes a newly created SharedInt back into the static cache field.
    /// Registering on every call keeps the global bound to this object, including after Clear has
    /// swapped it.
    /// </summary>
    static void SetSharedIntGlobalValue(string globalName, int val, ref SharedInt sharedInt)
	{
		if (null == sharedInt)
			sharedInt = ScriptableObject.CreateInstance<SharedInt>();

		sharedInt.SetValue(val);
		GlobalVariables.Instance.SetVariable(globalName, sharedInt);
	}

	/// <summary>
	/// Float counterpart of SetSharedIntGlobalValue, with the same lazy creation and
	/// re-registration on every call.
	/// </summary>
	static void SetSharedFloatGlobalValue(string globalName, float val, ref SharedFloat sharedFloat)
	{
		if (null == sharedFloat)
			sharedFloat = ScriptableObject.CreateInstance<SharedFloat>();

		sharedFloat.SetValue(val);
		GlobalVariables.Instance.SetVariable(globalName, sharedFloat);
	}
} // AiGS

/// <summary>
/// Ends an AI sequence by clearing the move and attack target globals, then dispatching an event.
/// It always returns Success and leaves the attack random value as it was.
/// </summary>
public class ActionOver : BehaviorDesigner.Runtime.Tasks.Action {

	public override void OnStart()
	{
		base.OnStart();
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();
		// 重置移动目标为 -1,无移动目标
		AIGlobalCache.SetGlobalMoveTargetIdxVal(-1);
		// 重置攻击目标为 0, 无攻击目标
		AIGlobalCache.SetGlobalAttackTargetVal(0);

		// Dispatched after the resets, so any listener reading the globals sees the cleared
		// values.
		EventDispatcher.OnEvent( AIController.Instance().eventSys, new ZentafenEventArgs(0, null) );
					
		return TaskStatus.Success;
	}
}

/*
	判断是否有警戒范围外的可攻击目标
	当移动具有优先选用相邻单位攻击时，需要判断移动过后，以原地为中心八格范围能否有可攻击目标，并依此选择相邻目标

	judge target by move->attack, in purpose of agvation

	GlobalData :
		$WorldAttackUtil.GetRegionAttackByUnitID(unitID, curIdx, minAttackRange, maxAttackRange)
		$WorldPathUtil.GetWorldCanMovePath(unitID
		$WorldMoveUtil.GetRegionMove(unitID, curIdx, maxMove) -> move idx list

 * */
public class HasAttackTarget : BehaviorDesigner.Runtime.Tasks.Conditional {

	/// <summary>
	/// When true, and the unit is not a FightFacility, targets are judged from the tiles the unit
	/// could move to using the controller's graph search. Otherwise only the current tile counts.
	/// </summary>
	public bool isNeedToJudgeAboutMoving = false;

	public override void OnStart()
	{
		base.OnStart();
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();
		return HasAttackableTarget();
	}

	public override void OnEnd()
	{
		base.OnEnd();
	}

	/// <summary>
	/// Returns Failure when the owner unit is missing, destroyed or has attackActive false. In that
	/// last case neither list nor target is set, so ret stays false.
	/// </summary>
	BehaviorDesigner.Runtime.Tasks.TaskStatus HasAttackableTarget()
	{
		bool ret = false;

		ArmyUnit ownerArmy = HubDataUtil.Get_ArmyUnit(this.GetComponent<UnitController>().unitID);

		if (null != ownerArmy && ! ownerArmy.IsDestroied())
		{
			ArmyUnit attackWorthArmy = null;
			List<ArmyUnit> attackableArmys = null;

			// One roll in the range 0 to 1 feeds the target picker and is stored with the target,
			// so later tasks can reuse the same roll.
			float randomVal = IRandomUtil.Range(0, 1.0f);
			ComAttribute comAttr = ownerArmy.GetAttribute<ComAttribute> ();
			FightAttribute fightAttr = ownerArmy.GetAttribute<FightAttribute>();

			if (fightAttr.attackActive) // 攻击可行
			{
				if (isNeedToJudgeAboutMoving && fightAttr.belongType != BelongType.FightFacility) // 以移动目标为中心寻找目标, 如果是抢夺类目标，就用没有移动的方法
				{
					GraphSearch curArmyGSearch = AIController.Instance().AlgorithmSearch(ownerArmy);
					attackableArmys = AICaculator.GetCanAttackEnemys2(ownerArmy, curArmyGSearch);
					attackWorthArmy = AICaculatorHelper.GetHightestAttackWorthValueUnit(ownerArmy, attackableArmys, randomVal); 
				}
				else // 以固定单位为中心寻找目标
				{
					// Success needs this list to be non-empty, while the target is picked from the tiles
					// in arr. The two can disagree.
					attackableArmys = AICaculator.GetCanAttackEnemys1(ownerArmy);

					// Tile indices between the unit's minimum and maximum attack range around its
					// current position. The Ex picker chooses among the units on these tiles.
					List<int> arr = WorldAttackUtil.GetRegionAttackByUnitID(comAttr.clientID, comAttr.curPosIdx, fightAttr.minAttackRan, fightAttr.maxAttackRan);
					attackWorthArmy = AICaculatorHelper.GetHightestAttackWorthValueUnitEx(ownerArmy, arr, randomVal);
				}
			}

			// Success needs a non-empty enemy list and a picked target, so a Success always
			// writes the picked target to the globals.
			ret = (attackableArmys != null && attackableArmys.Count > 0 && null != attackWorthArmy) ? true : false;

			// Writing depends only on a picked target, not on ret. A Failure can therefore still
			// leave a new attack target and roll in the globals.
			if (null != attackWorthArmy)
			{
				AIGlobalCache.SetGlobalAttackRandomVal(randomVal);
				AIGlobalCache.SetGlobalAttackTargetVal(attackWorthArmy.GetAttribute<ComAttribute>().clientID);
			}
		}
			
		return ret ? TaskStatus.Success : TaskStatus.Failure;
	}
} // HasAttackTarget

/// <summary>
/// Succeeds only for a live unit whose FightAttribute forceType is Cavalry. A missing or destroyed
/// unit fails.
/// </summary>
public class IsCavalry : BehaviorDesigner.Runtime.Tasks.Conditional {

	public override void OnStart()
	{
		base.OnStart();
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();

		ArmyUnit unit = HubDataUtil.Get_ArmyUnit(this.GetComponent<UnitController>().unitID);
		
		if (null != unit && ! unit.IsDestroied())
		{
			return unit.GetAttribute<FightAttribute>().forceType == ForceType.Cavalry ? TaskStatus.Success : TaskStatus.Failure;
		}
		return TaskStatus.Failure;
	}
} // IsCavalry

/// <summary>
/// Succeeds when the unit's current hex is FOREST or SWAMP. A missing unit, a destroyed unit or a
/// null hex node fails.
/// </summary>
public class IsInComplexTerrain : BehaviorDesigner.Runtime.Tasks.Conditional {
	public override void OnStart()
	{
		base.OnStart();
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();

		ArmyUnit unit = HubDataUtil.Get_ArmyUnit(this.GetComponent<UnitController>().unitID);

		if (null != unit && ! unit.IsDestroied())
		{
			PlaneHexMap.HexNode node = WorldUtil.GetHexNode(unit.GetAttribute<ComAttribute>().curPosIdx);
			if (node != null)
			{
				if (node.terrainType() == terrain_type.FOREST || node.terrainType() == terrain_type.SWAMP)
					return TaskStatus.Success;
			}
		}

		return TaskStatus.Failure;
	}
}

/// <summary>
/// Picks an attack target through GetAttackWortherThanEarningWorthTarget and stores it with its
/// roll. Both branches call the same picker and differ only in where the enemy list comes from.
/// </summary>
public class MarkTargetByAttackWorthMoreThanEarning : BehaviorDesigner.Runtime.Tasks.Action {

	public bool isNeedToJudgeMoveAttack = false;

	public override void OnStart()
	{
		base.OnStart();
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();
		return SearchTargetByAttackWorthMoreThanEarning();
	}

	public BehaviorDesigner.Runtime.Tasks.TaskStatus SearchTargetByAttackWorthMoreThanEarning()
	{
		ArmyUnit ownerUnit = HubDataUtil.Get_ArmyUnit( this.GetComponent<UnitController>().unitID);
				
		// The null check comes first because the next two conditions dereference the unit.
		// FightFacility units never search here.
		if(null != ownerUnit 
			&& ownerUnit.GetAttribute<FightAttribute>().belongType != BelongType.FightFacility // 目标为特殊单位时，不进入攻击检测
			&& !ownerUnit.IsDestroied())
		{
			ArmyUnit targetUnit = null;
			List<ArmyUnit> canAttackEnemys = null;
			float randVal = IRandomUtil.Range(0, 1.0f);

			// judge attack target around current pos or move pos
			if (isNeedToJudgeMoveAttack)
			{
				GraphSearch curArmyGSearch = AIController.Instance().AlgorithmSearch(ownerUnit);
				canAttackEnemys = AICaculator.GetCanAttackEnemys2(ownerUnit, curArmyGSearch);
				targetUnit = AICaculatorHelper.GetAttackWortherThanEarningWorthTarget( ownerUnit, randVal, canAttackEnemys);
			}
			else
			{
				canAttackEnemys = AICaculator.GetCanAttackEnemys1(ownerUnit);
				targetUnit = AICaculatorHelper.GetAttackWortherThanEarningWorthTarget( ownerUnit, randVal, canAttackEnemys);
			}
				
			// Unlike HasAttackTarget, globals are written only on Success.
			if (null != targetUnit)
			{
				AIGlobalCache.SetGlobalAttackRandomVal(randVal);
				AIGlobalCache.SetGlobalAttackTargetVal(targetUnit.GetAttribute<ComAttribute>().clientID);
				return TaskStatus.Success;
			}
		}

		return TaskStatus.Failure;
	}
} // MarkTargetByAttackWorthMoreThanEarning

/*
	HasWorthTargetWithinStepLimited
 	判断相对于当前可移动范围，是否能移动到控制区内
 * */
public class MarkTargetIdxByStationedWorthWithnStepLimited : BehaviorDesigner.Runtime.Tasks.Action { 
	/// <summary>
	/// Most rounds, as counted by GraphSearch.GetRoundCount, that a candidate tile may take to
	/// reach. The default is 1.
	/// </summary>
	public int stepRoundLimited = 1;

	public override void OnStart()
	{
		base.OnStart();
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();
		return SearchStationedWortherTargetIdx();
	}

	/// <summary>
	/// A greedy maximum over the move region, seeded with the current tile's worth, so only a
	/// strictly better tile wins. Example: current worth 5, tile A worth 7 needing 2 rounds, tile B
	/// worth 6 needing 1 round, limit 1. A fails the round check, so B is stored.
	/// </summary>
	BehaviorDesigner.Runtime.Tasks.TaskStatus SearchStationedWortherTargetIdx() 
	{
		ArmyUnit ownerArmy = HubDataUtil.Get_ArmyUnit( this.GetComponent<UnitController>().unitID);

		if (null == ownerArmy || ownerArmy.IsDestroied()) 
			return TaskStatus.Failure;
		
		ComAttribute comAttr = ownerArmy.GetAttribute<ComAttribute>();
		FightAttribute fightAttr = ownerArmy.GetAttribute<FightAttribute>();
		bool isNotsetableEntity = fightAttr.belongType == BelongType.FightFacility;

		if(! isNotsetableEntity)
		{
			GraphSearch curArmyGSearch = AIController.Instance().AlgorithmSearch(ownerArmy);
				
			float curWorth = AICaculator.StationWorthValue(ownerArmy, comAttr.curPosIdx, curArmyGSearch);
			int preferTarget = -1;

			// curActionVal serves as the movement budget for the region. An empty region leaves
			// preferTarget at -1, which gives Failure.
			List<int> moveRegion = WorldMoveUtil.GetRegionMove(comAttr.clientID, comAttr.curPosIdx, fightAttr.curActionVal);
			for (int i = 0; i < moveRegion.Count; i++) 
			{
				int curMoveToTarget = moveRegion[i];
					
				if (! curArmyGSearch.HasPathToTarget(curMoveToTarget)) 
					continue;
					
				PlaneHexMap.HexNode hexNode = WorldUtil.GetHexNode(curMoveToTarget);
				// A nonzero army ID means another army occupies the tile, so the tile is skipped.
				int gridSetable = PlaneHexMap.WorldArmyUtil.GetArmyID( hexNode );
					
				if ( gridSetable != 0)
					continue;
					
				float tmp = AICaculator.StationWorthValue( ownerArmy, curMoveToTarget, curArmyGSearch);
					
				// Because the comparison is strict, on equal worth the tile found earlier is kept.
				// curWorth rises only when a tile also passes the round limit.
				if ( tmp > curWorth && curArmyGSearch.GetRoundCount(curMoveToTarget, false) <= stepRoundLimited)
				{
					preferTarget = curMoveToTarget;
					curWorth = tmp;
				}
			} // Loop

			if (-1 != preferTarget) 
			{
				AIGlobalCache.SetGlobalMoveTargetIdxVal(preferTarget);
					
				return TaskStatus.Success;
			}
		}
			
		return TaskStatus.Failure;
	}
} // MarkTargetIndexBestStationed

/// <summary>
/// Names the globals are registered under. The getters depend on them matching exactly.
/// </summary>
public class GlobalVariablesName {
	public static string Global_TargetTo_Idx = "globalMoveToIdx";
	public static string Global_Attack_Target = "globalAttackTarget";
	public static string Global_Attack_Random = "globalAttackRandom";
	public static string Global_DependCommandID = "globalDependComamndID";
}

/// <summary>
/// Only a null unit fails here. A destroyed unit still succeeds if its ComAttribute marks it as AI.
/// </summary>
public class IsAI : BehaviorDesigner.Runtime.Tasks.Conditional {

	public override void OnStart()
	{
		base.OnStart();
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();

		ArmyUnit unit = HubDataUtil.Get_ArmyUnit(this.GetComponent<UnitController>().unitID);

		if (null != unit && unit.GetAttribute<ComAttribute>().isAI)
		{
			return TaskStatus.Success;
		}
		return TaskStatus.Failure;
	}
} // IsAI

public class IsCurAttackStrategy : BehaviorDesigner.Runtime.Tasks.Conditional {
	
	public override void OnStart()
	{
		base.OnStart();
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();
		
		// Succeeds when the strategy's underlying value is 0, compared as an integer rather than
		// through a named member.
		AI_Strategy strategyVal = AIController.Instance().curStrategy;
		
		if ( (int)strategyVal == 0)
		{
			return TaskStatus.Success;
		}
		
		return TaskStatus.Failure;
	}
} // IsCurAttackStrategy

/// <summary>
/// Succeeds only while the AI controller's current strategy is Defense.
/// </summary>
public class IsCurDefenceStrategy : BehaviorDesigner.Runtime.Tasks.Conditional {
	public override void OnStart()
	{
		base.OnStart();
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();

		AI_Strategy strategyVal = AIController.Instance().curStrategy;

		if (strategyVal == AI_Strategy.Defense)
		{
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
} // IsCurDefenceStrategy

/// <summary>
/// Succeeds only while the AI controller's current strategy is Retreat.
/// </summary>
public class IsCurRetreatStrategy : BehaviorDesigner.Runtime.Tasks.Conditional {
	public override void OnStart()
	{
		base.OnStart();
	}

	public override BehaviorDesigner.Runtime.Tasks.TaskStatus OnUpdate()
	{
		base.OnUpdate();

		AI_Strategy strategyVal = AIController.Instance().curStrategy;

		if (strategyVal == AI_Strategy.Retreat)
		{
			return TaskStatus.Success;
		}

		return TaskStatus.Failure;
	}
} // IsCurRetreatStrategy
