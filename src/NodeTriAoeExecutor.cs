/*
 * Marks an AoE for 0.6 seconds. An "aoelock" marker spawns under the target and under each AoE
 * item's hex, and the target and every item unit that can be found are splashed. A coroutine then
 * despawns the markers, finishes the node and resumes all live soldiers on both sides. _lstLock
 * holds the spawned markers until that despawn.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class NodeTriAoeExecutor : INodeExecutor {

	protected AoeData _data;
	protected BaseBehavior _behavior;
	protected BaseBehavior _target;
	protected List<Transform> _lstLock = new List<Transform>();

	public NodeTriAoeExecutor(BaseBehavior behavior, BaseBehavior target, AoeData data, OnVoidHandler handler = null)
		:base(handler)
	{
		_data = data;
		_behavior = behavior;
		_target = target;
	}

	public override bool Execute()
	{
		if(base.Execute())
		{
			float delay = 0.6f;

			Transform tt = Scene.GetPool().Spawn("aoelock").transform;
			// Markers sit at height 0.01 and are turned 90 degrees about x, so they lie flat on
			// the ground.
			tt.position = new Vector3(_target.transform.position.x, 0.01f, _target.transform.position.z);
			tt.localRotation = Quaternion.Euler(new Vector3(90, 0, 0));
			_lstLock.Add(tt);

			// The splash lasts as long as the markers, using the same delay.
			_target.Splash(true, 50, delay);

			if(_data != null && _data.lstAoeitems != null)
			{
				for(int i = 0; i < _data.lstAoeitems.Count; i++)
				{
					Aoeitem ea = _data.lstAoeitems[i];
					Transform tb = Scene.GetPool().Spawn("aoelock").transform;
					PlaneHexMap.HexNode hn = WorldUtil.GetHexNode(ea.idxPos);
					// The hex's world position is two-dimensional; its y becomes the world z.
					tb.position = new Vector3(hn.GetWorldPos().x, 0.01f, hn.GetWorldPos().y);
					tb.localRotation = Quaternion.Euler(new Vector3(90f, 0f, 0f));
					_lstLock.Add(tb);
					ArmyUnit au = HubDataUtil.Get_ArmyUnit(_data.lstAoeitems[i].unitID);
					
					// Items with no matching unit still get a marker; only their splash is
					// skipped.
					if(au == null) continue;
					
					au.behavior.Splash(true, 50, delay);
				}
			}

			new Task(BattleManager.Instance(), WaittingforFinished(delay));

			return true;
		}
		
		return false;
	}
	
	private IEnumerator WaittingforFinished(float delay)
	{
		yield return new WaitForSeconds(delay);

		for(int i = 0; i < _lstLock.Count; i++){
			Scene.GetPool().Despawn(_lstLock[i], Scene.GetPool().transform);
		}
		// Cleared after despawning so a later run starts with no stale markers.
		_lstLock.Clear();

		// The node finishes before the soldiers on either side resume.
		OnFinished();

		List<Soldier> lss = _behavior.director3D.lstLiveSoldiers;
		for(int i = 0; i < lss.Count; i++){
			Soldier ss = lss[i];
			ss.controller.Resume();
		}
		
		lss = _target.director3D.lstLiveSoldiers;
		for(int i = 0; i < lss.Count; i++){
			Soldier ss = lss[i];
			ss.controller.Resume();
		}
	}
}
