/*
 * Keeps a label showing how many more non-castle buildings may still be built at the current
 * castle level, and hides the label when none remain. Start fills the type list, refreshes once,
 * and subscribes to the construct, upgrade, cancel, speed-up, finish and instant-build events.
 * OnDestroy removes those same handlers. Every one of these events, and an experience change
 * passed to OnExpChangeHandler, runs the same recount.
 */
using UnityEngine;
using System.Collections.Generic;
using Construction;

public class ConstructAvaliableCount : MonoBehaviour {

	public UILabel avaliable_construct;
	public List<int> all_types = new List<int>();
	
	/// <summary>
	/// Starts at -1 so the first recount always differs from it and writes the label, even when the
	/// count is 0.
	/// </summary>
	private int total_count = -1;
	void Start(){
		all_types = BuildingConfig.BuildingTypesNotCastle();
		UpdateBtnStatus();
		BuildingConstruct.BeforeToServer += BuildingConstruct_BuildConstructEvent;
		BuildingUpgrade.AfterToServer += BuildingUpgrade_BuildingAftUpgradeEvent;
		BuildingCancel.AfterToServer += BuildingCancel_BuildCancelEvent;
		BuildingSpeedup.AfterToServer += BuildingSpeedup_BuildSpeedupEvent;
		BuildingFinish.AddListener( BuildingFinish_BuildFinishEvent );
		BuildingAtOnce.AfterToServer += BuildingAtOnce_BuildAtOnceAfterEvent;
	}

	void OnDestroy()
	{
		BuildingConstruct.BeforeToServer -= BuildingConstruct_BuildConstructEvent;
		BuildingUpgrade.AfterToServer -= BuildingUpgrade_BuildingAftUpgradeEvent;
		BuildingCancel.AfterToServer -= BuildingCancel_BuildCancelEvent;
		BuildingSpeedup.AfterToServer -= BuildingSpeedup_BuildSpeedupEvent;
		BuildingFinish.RemoveListener( BuildingFinish_BuildFinishEvent );	
		BuildingAtOnce.AfterToServer -= BuildingAtOnce_BuildAtOnceAfterEvent;
	}

	void BuildingAtOnce_BuildAtOnceAfterEvent (int hole_id)
	{
		UpdateBtnStatus();
	}

	void BuildingFinish_BuildFinishEvent (int hole_id)
	{
		UpdateBtnStatus();
	}

	void BuildingSpeedup_BuildSpeedupEvent (int hole_id)
	{
		UpdateBtnStatus();
	}

	void BuildingCancel_BuildCancelEvent (int hole_id, bool cancel_upgrade)
	{
		UpdateBtnStatus();
	}

	void BuildingUpgrade_BuildingAftUpgradeEvent (int hole_id)
	{
		UpdateBtnStatus();
	}

	void BuildingConstruct_BuildConstructEvent (int hole_id)
	{
		UpdateBtnStatus();
	}

	public void OnExpChangeHandler(PlayerAtti atti){
		if(atti == PlayerAtti.Player_Exp){
			UpdateBtnStatus();
		}
	}

	public void UpdateBtnStatus(){
		if( avaliable_construct!= null ){
			int count = 0;
			for( int i=0;i<all_types.Count;++i){
				int ava_count=0;
				if(BuildingUtil.ConstructAmountAvaliable( all_types[i] , ref ava_count )){
					count += ava_count;
				}
			}
			// The label is touched only when the sum changes. For example, types with 2 and 0 free
			// slots give 2, so the label shows 2 and stays active.
			if( count != total_count ){
				total_count = count;
				avaliable_construct.text = count.ToString();
				avaliable_construct.gameObject.SetActive( count > 0 );
			}
		}
	}
}
