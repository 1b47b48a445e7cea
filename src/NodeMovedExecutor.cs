/*
 * Runs after a unit moves to a node. It refreshes the unit's field of view with its current
 * vision, hiding it when the unit is destroyed, shows the mounter text only on the last node, and
 * finishes at once.
 */
using UnityEngine;

public class NodeMovedExecutor : INodeExecutor {

	protected bool _last;
	protected int _nodeIdx;
	protected BaseBehavior _behavior;
	
	public NodeMovedExecutor(BaseBehavior behavior, int idx, bool last, OnVoidHandler handler = null)
		:base(handler)
	{
		_last = last;
		_nodeIdx = idx;
		_behavior = behavior;
	}
	
	public override bool Execute ()
	{
		if(base.Execute())
		{
			ComAttribute atc = _behavior.GetAttribute<ComAttribute>();
			FightAttribute fac = _behavior.GetAttribute<FightAttribute>();
			bool unhild = _behavior.IsDestroied() ? false : true;
			ISetter.Setter().Set_ArmyUnitFieldsofViewOnBehavior(atc, fac, fac.curVision, unhild);
			
			// On the last node the behaviour must be a FightUnitBehavior for this cast.
			if(_last) {
				((FightUnitBehavior)_behavior).ShowMounterTextOnTerrain();
			}
			
			OnFinished();
			
			return true;
		}
		
		return false;
	}
}
