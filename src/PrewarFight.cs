/*
 * Places an attacker at a random spot near the source tile, on the planet surface and facing the
 * target tile, and switches its ActionFSM to Attack. Init does all of this once; the unit does not
 * move afterwards.
 */
using UnityEngine;

public class PrewarFight : BaseActionEvtController 
{
	public ActionFSM fsm;
	private Transform trans;
	private float lerpTime = 0;
	public float smooth = 4f;
	
	private Vector3 mSourcePos = Vector3.zero;
	//	目标位置
	private Vector3 mTargetPos = Vector3.zero;
	
	void Awake()
	{
		trans = this.transform;
		if(fsm == null)
			fsm = this.GetComponent<ActionFSM>();
	}
	
	public void Init(int sourceID, int targetID)
	{
		float RandStep = 0.3f;
		Vector3 _SourcePos = WorldPlanetUtil.Instance().getIndexPosition(sourceID);
		// The jitter is up to 0.3 on each axis and is added before normalizing, so the final point
		// still lies exactly at the planet radius.
		_SourcePos.x += UnityEngine.Random.Range(-RandStep, RandStep);
		_SourcePos.y += UnityEngine.Random.Range(-RandStep, RandStep);
		_SourcePos.z += UnityEngine.Random.Range(-RandStep, RandStep);
		
		mSourcePos = WorldPlanetUtil.Instance().getPlanetRadius() * _SourcePos.normalized;
				
		Vector3 _posTarget = WorldPlanetUtil.Instance().getIndexPosition(targetID);
		mTargetPos = WorldPlanetUtil.Instance().getPlanetRadius() * _posTarget.normalized;
		
		UpdateTrans();
		
		fsm.mState = ActionFSM.ActionState.Attack;
	}
	
	void UpdateTrans()
	{
		trans.position = mSourcePos;
		Vector3 _up = mSourcePos.normalized;
		Vector3 _cross = Vector3.Cross(_up, mTargetPos.normalized);
		// The unit stands upright on the sphere and looks along the surface toward the target.
		trans.rotation = Quaternion.LookRotation(Vector3.Cross(_cross,_up ), _up); 
	}

}
