/*
 * Plays a unit's discover step. Every live soldier runs its extended idle state, and the last one
 * to call back shows the markers for trigger entries of type 1 and finishes the node. Mounter
 * activation and the army-type sound start right away, alongside the soldiers.
 */
using UnityEngine;
using System.Collections.Generic;

public class NodeDiscoverPowerExecutor : INodeExecutor {

	protected int _activityCount = 0;
	protected List<BTriData> _lstTridatas;
	protected BaseBehavior _behavior;
	
	public NodeDiscoverPowerExecutor(BaseBehavior behavior, List<BTriData> lst, OnVoidHandler handler = null)
		:base(handler)
	{
		  _lstTridatas = lst;
		  _behavior = behavior;
	}

	public override bool Execute()
	{
		if(base.Execute()){
			BattleEventment _Eventment = BattleController.Instance().battleEventment;

			List<Soldier> lss = _behavior.director3D.lstLiveSoldiers;
			// Counts the callbacks still to come. With no live soldiers no callback ever fires, so
			// the markers show and the node finishes directly below.
			_activityCount = lss.Count;
			for(int i = 0; i < lss.Count; i++)
			{
				Soldier ss = lss[i];
				// Each callback returns its soldier to plain idle and counts down; only the call
				// that reaches zero finishes the node.
				ss.DoIdleExState(0.0f, (Soldier s)=>{
					
					_activityCount--;
					
					s.DoIdleState(0f);
					
					if(_activityCount <= 0){
						
						Debug.Log("===>Unit_" + _behavior.GetAttribute<ComAttribute>().clientID + " discover power finished!");
						
						ShowBuresAndFinish(_Eventment);
					}
					
				}); 
			}
			
			// Runs after the soldier states start, whatever their callbacks do later.
			_behavior.adapter.GetArmyMounter().SetDiscoverActive();
			_behavior.PlaySound(ArmyUtil.GetInvesSound(_behavior.GetAttribute<FightAttribute>().armyType));
			
			if(lss.Count == 0){
				ShowBuresAndFinish(_Eventment);
			}
			
			return true;
		}

		return false;
	}

	private void ShowBuresAndFinish(BattleEventment eventment)
	{
		NewbiewLevelUtil.DiscoverBure(true, 1.3f);
		
		for(int j = 0; j < _lstTridatas.Count; j++){
			// Only entries whose mStype is 1 show markers, chosen by their mIdx.
			if(_lstTridatas[j].mStype == 1){
				eventment.ShowObjectBures(_lstTridatas[j].mIdx);
			}
		}

		// Reached from the last soldier callback, or directly when there are no live soldiers.
		OnFinished();
	}
}
