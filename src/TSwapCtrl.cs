/*
 * Tracks whether the player is choosing a unit to swap places with, and which adjacent units
 * qualify. IsMatchforSwap (via SwapMatchUpdate) rebuilds the candidate list. Enter then highlights
 * those candidates, and TouchSwap issues the swap command for a touched candidate before Cancel
 * ends the mode. Enter does not rebuild the list, so it highlights whatever the last match update
 * left.
 */
using System.Collections.Generic;
using UnityEngine;
using PlaneHexMap;

public class TSwapCtrl
{
	private	 bool					_isWaittingforSwap;
	private List<ArmyUnit>			_temUnitsforSwap	= new List<ArmyUnit>();

	public void			Enter()
	{
		_isWaittingforSwap	= true;
		EnterSwapState(true);
		AroundEnterSwapState(true);
	}
	public void			Cancel()
	{
		if (!_isWaittingforSwap)
			return;

		_isWaittingforSwap = false;
		EnterSwapState(false);
		AroundEnterSwapState(false);
		_temUnitsforSwap.Clear();
	}
	public bool			TouchSwap(ArmyUnit unit)
	{
		bool	value = false;

		// Touches are ignored unless swap mode is on, it is the player's turn and the unit is a
		// current candidate.
		if (!_isWaittingforSwap)
			return value;
		if (!BattleController.Instance().isMyOperation)
			return value;
		if (!_temUnitsforSwap.Contains(unit))
			return value;

		value = true;

		// The swap pairs the hub's current army unit id with the touched unit's client id; Cancel
		// then removes the highlights and empties the list.
		XCommandBuilder.Instance().MakeSwap(HubDataUtil.Get_CurArmyUnitID(), unit.GetAttribute<ComAttribute>().clientID);
		Cancel();
		
		return value;
	}
	public void			SwapMatchUpdate(ArmyUnit unit)
	{
		// Clearing first means each early return below leaves no candidates.
		_temUnitsforSwap.Clear();

		if (unit == null || unit.IsDestroied())
			return ;

		ComAttribute ca		= unit.GetAttribute<ComAttribute>();
		FightAttribute fa	= unit.GetAttribute<FightAttribute>();

		if (fa.curActionVal <= 0)
			return;

		HexNode node			= WorldUtil.GetHexNode(ca.curPosIdx);
		List<HexNode> nodelist	= WorldUtil.GetNeighborNodes(ca.curPosIdx);

		for (int i = 0; i < nodelist.Count; i++)
		{
			HexNode hexNode = nodelist[i];
			ArmyUnit unit2	= HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(hexNode));

			if (unit2 == null || unit2.IsDestroied())
				continue;

			ComAttribute ca2	= unit2.GetAttribute<ComAttribute>();
			FightAttribute fa2	= unit2.GetAttribute<FightAttribute>();

			// AI units, buildings and units without action points never qualify.
			if (ca2.isAI || ca2.isBuiling || fa2.curActionVal <= 0)
				continue;

			HexNode node2	= WorldUtil.GetHexNode(ca2.curPosIdx);

			// Each unit's cost to step into the other's cell uses its own limit and spent points,
			// and both must afford it: curActionVal 2 against a cost of 3 excludes the pair.
			float cost1		= HexMapAlgorithms.AlgorithmsActionCost(node,	node2,	node, ca.clientID,  fa.limitActionVal, fa.limitActionVal - fa.curActionVal);
			float cost2		= HexMapAlgorithms.AlgorithmsActionCost(node2,	node,	node2, ca2.clientID, fa2.limitActionVal, fa2.limitActionVal - fa2.curActionVal);

			if (cost1 > fa.curActionVal || cost2 > fa2.curActionVal)
				continue;

			_temUnitsforSwap.Add(unit2);
		}
	}

	public bool			IsMatchforSwap(ArmyUnit unit)
	{
		SwapMatchUpdate(unit);

		return 0 < _temUnitsforSwap.Count;
	}
	public bool			IsWaittingforSwap()
	{
		return _isWaittingforSwap;
	}
	
	//	Private:
	//
	private void		EnterSwapState(bool enter)
	{
	}
	private void		AroundEnterSwapState(bool splash)
	{
		// Cancel calls this before clearing the list, so the same candidates get their outline
		// turned off.
		for (int i = 0; i < _temUnitsforSwap.Count; i++)
			_temUnitsforSwap[i].behavior.OutRimSplash(splash);
	}
}
