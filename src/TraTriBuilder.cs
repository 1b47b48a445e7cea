/*
 * Triggers a trap object on a hex node for an acting unit: Set supplies the actor, node index,
 * action cost and trap type. Build validates them and asks General for trigger data. Only when
 * data is produced does it charge the action value, increment the disarm counter and register a
 * TraTriCommand. General yields data for powder kegs whose template trap type matches the request
 * and for chests present on the node; other types give null. SetPowerVisible sets powder keg
 * visibility across a node's line-of-sight region.
 */
using System;
using System.Collections.Generic;
using PlaneHexMap;
//引爆器一个命令计算过程
public class TraTriBuilder : IBuildHandler, ICmdBuilder
{
	protected float _acVal;
	protected int _actorID;
	protected TrapType _tt;
	protected int _nodeIdx = -1;

	/// <summary>
	/// Set the specified actorID, idx, acVal and tt.
	/// </summary>
	/// <param name="actorID">Actor ID.</param>
	/// <param name="idx">Hex node index.</param>
	/// <param name="acVal">Ac V.</param>
	/// <param name="tt">Trap type.</param>
	public void Set(int actorID, int idx, float acVal, TrapType tt)
	{
		_actorID = actorID;
		_nodeIdx = idx;
		_acVal = acVal;
		_tt = tt;
	}

	public ICommand Build()
	{
		TraTriCommand traTriCmd = null;
		// -1 marks an unset node index, the value the field starts with and Clear restores; a trap
		// type cast to 0 also counts as unset.
		if(0 == _actorID || -1 == _nodeIdx || 0 == (int)_tt) {Clear(); return traTriCmd;}
		
		HexNode hn = WorldUtil.GetHexNode(_nodeIdx);
		if(null == hn){Clear(); return traTriCmd;}

		ArmyUnit unit = HubDataUtil.Get_ArmyUnit(_actorID);
		if(null == unit || unit.IsDestroied()){Clear(); return traTriCmd;}

		TriData data = General(unit, hn, _tt);
		if(null == data){Clear(); return traTriCmd;}
		unit.UpdateActionValue(-_acVal);
		unit.IncsDisarmCounter();

		traTriCmd = new TraTriCommand(_actorID, data, _acVal);
		traTriCmd.SetDimantle(_dismantle);
		traTriCmd.CaculateDependID();

		OnBuildSuccess(traTriCmd);
		Clear();

		return traTriCmd;
	}
	
	public void Clear()
	{
		TemClear();
		_actorID = 0;
		_nodeIdx = -1;
		_tt = TrapType.Unknown;
	}

	TriData General(ArmyUnit unit, HexNode hNode, TrapType tt)
	{
		TriData data = null;
		if(null == hNode) {return data;}

		switch(tt)
		{
		case TrapType.PowderKeg:
		case TrapType.HugePowderKey:
			if(WorldPowerKegUtil.HasPowerKeg(hNode))
			{
				TrapType t = (TrapType)Trap_Template.GetTrapType(ObjectUtil.Object2TrapTempID(WorldPowerKegUtil.GetPowerKeg(hNode).objID));
				// A keg whose template trap type differs from the requested one produces no data.
				if(t == tt)
				{
					data = new BoomTriDataGenerator().GeneTriData(unit, hNode);
				}
			}
			break;
		case TrapType.Chest:
			if(WorldChestUtil.HasChest(hNode))
			{
				data = new ChestTriDataGenerator().GeneTriData(unit, hNode);
			}
			break;

		default:
			break;
		}

		return data;
	}

	public static void SetPowerVisible(HexNode hn, int vision, bool visible)
	{
		List<int> pidx = WorldRegionUtil.GetRegionLos(hn.Index(), vision);
		for(int i = 0; i < pidx.Count; ++i)
		{
			HexNode hNode = WorldUtil.GetHexNode(pidx[i]);
			
			if(WorldPowerKegUtil.HasPowerKeg(hNode))
			{
				WorldPowerKegUtil.SetPowerKegVisible(hNode, visible);
			}
		}
	}
}
