/*
 * Moves a unit across the planet surface from the source tile to the target tile. Init stores both
 * tile ids, snaps the positions onto the sphere and starts a new trip. Update advances lerpTime
 * linearly, interpolates between the stored origin and the target, and projects the result back to
 * the planet radius. It keeps the ActionFSM in Run while moving and switches it to IdleEx on
 * arrival. finish fires once per Init, because States moves from 1 to 3.
 */
using UnityEngine;

public class PlanetZhenchabing : BaseActionEvtController 
{
	public ActionFSM fsm;
	private Transform trans;
	private float lerpTime = 0;
	public float smooth = 4f;
	//	原地位置
	private Vector3 mOrigin = Vector3.zero;
	private Vector3 mSourcePos = Vector3.zero;
	//	目标位置
	private Vector3 mTargetPos = Vector3.zero;
	
	public OnVoidHandler finish;
	
	/// <summary>
	/// 1 while travelling; set to 3 after finish has fired.
	/// </summary>
	private int States;
	
	private int sourceID;
	private int targetID;

	private float exeTime = 0;
	
	void Awake()
	{
		trans = this.transform;
		if(fsm == null)
			fsm = this.GetComponent<ActionFSM>();
	}
	
	public void Init(int source,int target)
	{
		this.sourceID = source;
		this.targetID = target;
		this.States = 1;
		UpdatePos();
		
		this.exeTime = Time.time;
		lerpTime = 0 ;
	}
	
	private void UpdatePos()
	{
		Vector3 _vec = WorldPlanetUtil.Instance().getIndexPosition(this.sourceID);
		this.mSourcePos = WorldPlanetUtil.Instance().getPlanetRadius() * _vec.normalized;
		this.mOrigin = this.mSourcePos;

		Vector3 _posTarget = WorldPlanetUtil.Instance().getIndexPosition(this.targetID);
		this.mTargetPos = WorldPlanetUtil.Instance().getPlanetRadius() * _posTarget.normalized;
		
		UpdateTrans();
	}
	
	void Update()
	{
		// Update waits while exeTime lies ahead of the current time; Init sets it to the current
		// time, so the trip starts at once.
		if( this.exeTime > Time.time )
			return ;
		
		// lerpTime grows linearly, so with smooth at 4 the trip takes 0.25 s whatever the
		// distance.
		lerpTime += Time.deltaTime * smooth;
		if(lerpTime < 0) 
			return;
		
		lerpTime = Mathf.Clamp01(lerpTime);
		
		mSourcePos = Vector3.Lerp(mOrigin,mTargetPos,lerpTime);
		// Pushing the chord point back onto the sphere keeps the unit on the surface. Its speed is
		// uneven along the arc.
		mSourcePos = WorldPlanetUtil.Instance().getPlanetRadius() * mSourcePos.normalized;
		
		// Arrival is declared within 0.1 units of the target.
		if(Vector3.Distance(mSourcePos, mTargetPos) < 0.1f)
		{
			fsm.mState = ActionFSM.ActionState.IdleEx;
			if(States == 1)
			{
				if(finish != null)
					finish.Invoke();
				States = 3;
			}
		}
		else
		{
			fsm.mState = ActionFSM.ActionState.Run;
			UpdateTrans();
		}
	}
	
	void UpdateTrans()
	{		
		trans.position = mSourcePos;
		
		Vector3 _up = mSourcePos.normalized;
		Vector3 _cross = Vector3.Cross(_up, mTargetPos.normalized);
		// Forward is the surface tangent pointing toward the target, and up is the outward normal.
		trans.rotation = Quaternion.LookRotation(Vector3.Cross(_cross,_up ), _up); 
	}
}
