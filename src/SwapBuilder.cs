/*
 * Swaps the hex positions of two live units identified through Set. Each unit pays the action cost
 * of moving onto the other's node, then positions and hex node occupancy are exchanged and vision
 * is recomputed for both. A SwapCommand carrying both costs is then registered. An invalid ID or a
 * missing or destroyed unit clears the builder and returns null.
 */
using System;
using PlaneHexMap;
public class SwapBuilder : IBuildHandler, ICmdBuilder
{
	protected int _actorID;
	protected int _swapID;
	
	public void Set(int actorID, int swapID)
	{
		_actorID = actorID;
		_swapID = swapID;
	}
	
	public ICommand Build()
	{
		SwapCommand swapCmd = null;

		// IDs of zero or below count as unset.
		if(0 >= _actorID || 0 >= _swapID)
		{
			Clear();
			return swapCmd;
		}
		
		ArmyUnit actor	= HubDataUtil.Get_ArmyUnit(_actorID);
		ArmyUnit target	= HubDataUtil.Get_ArmyUnit(_swapID);
		
		if(null == actor || actor.IsDestroied() || null == target || target.IsDestroied())
		{
			Clear();
			return swapCmd;
		}


		ComAttribute actorCom = actor.GetAttribute<ComAttribute>();
		FightAttribute actorFight = actor.GetAttribute<FightAttribute>();
		ComAttribute targetCom = target.GetAttribute<ComAttribute>();
		FightAttribute targetFight = target.GetAttribute<FightAttribute>();
		
		HexNode actorHNode = WorldUtil.GetHexNode(actorCom.curPosIdx);
		HexNode targetHNode = WorldUtil.GetHexNode(targetCom.curPosIdx);
		
		// The last argument is the action value already used; for example, a limit of 10 with 6
		// left passes 4.
		float actorCostVal = HexMapAlgorithms.AlgorithmsActionCost(actorHNode, targetHNode, actorHNode, actorCom.clientID, actorFight.limitActionVal,  actorFight.limitActionVal-actorFight.curActionVal);
		float targetCostVal = HexMapAlgorithms.AlgorithmsActionCost(targetHNode, actorHNode, targetHNode, targetCom.clientID, targetFight.limitActionVal,  targetFight.limitActionVal-targetFight.curActionVal);
		
		actor.UpdateActionValue(-actorCostVal);
		target.UpdateActionValue(-targetCostVal);
		
		// Last positions are recorded before the moves so each still holds that unit's own
		// starting index.
		actor.UpdateLastPosition(actorCom.curPosIdx);
		actor.UpdatePosition(targetHNode.Index());
		target.UpdateLastPosition(targetCom.curPosIdx);
		target.UpdatePosition(actorHNode.Index());
		
		// Both nodes stay occupied after a swap, so each receives the other unit's ID and neither
		// is cleared with 0.
		HubDataUtil.SetArmyUnitInHexNode(_actorID, targetHNode.Index());
		HubDataUtil.SetArmyUnitInHexNode(_swapID, actorHNode.Index());
		
		ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(actorCom, actorFight, actorFight.curVision, true);
		ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(targetCom, targetFight, targetFight.curVision, true);
		
		swapCmd = new SwapCommand(_actorID, _swapID, targetHNode.Index(), actorHNode.Index(), actorCostVal, targetCostVal);
		swapCmd.SetDimantle(_dismantle);
		swapCmd.CaculateDependID();
	
		OnBuildSuccess(swapCmd);
		
		Clear();
		
		return swapCmd;
	}

	public void Clear()
	{
		TemClear();
		
		_actorID = 0;
		_swapID = 0;
	}
}
