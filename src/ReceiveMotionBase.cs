/*
 * Runs one collection animation as a batch of pooled icons flying from a source to a target. Play
 * records the positions and start time and queues one spawn delay per icon. Update must then be
 * called repeatedly: it spawns each icon from the pool named by mStrGameObject once its delay
 * passes and hands it to a ReceiveActor. Each landed icon plays its type's sound and is reported
 * to PlayerRes when present. OnFinish fires once all icons have landed, or at once when there are
 * none.
 */
using UnityEngine;
using System.Collections.Generic;
using I2.Loc;

public class ReceiveMotionBase {
	public delegate void CallBack( ReceiveMotionBase motion );
	protected Vector3 mSourcePos;
	protected Vector3 mTargetPos;
	
	public CallBack OnFinish = null;
	
	public int mResNum = 0;
	public resource_type mResType;
	public int preSlotNum = 0;
	public GameObject mResPrefab = null;
	public string mStrGameObject;
	protected float   mActionTime = 0;
	protected int     mCreateObjCount = 0;
	protected int     mFinishCount = 0;

	protected List<float> mActionsDelay = new List<float>();

	public ReceiveMotionBase()
	{
	}

    public void Play(Vector3 sourcePos, Vector3 targetPos)
    {
        mSourcePos = sourcePos;
        mTargetPos = targetPos;
        
        mActionTime = Time.time;
        mCreateObjCount = GetObjCount();

        mFinishCount = 0;

        // With mResNum 0 there is nothing to spawn, so the finish callback fires straight away and
        // Update has no work.
        if (mCreateObjCount == 0)
        {
            OnMotionFinish();        
            return;
        }
        for (int i = 0; i < mCreateObjCount; ++i)
        {
            mActionsDelay.Add(GetDelayTime(i));
        }
	}
	
	public void Update()
	{
		float t = Time.time;
		// Walking backwards lets RemoveAt drop a due entry without shifting entries not yet
		// checked.
		for(int i = mActionsDelay.Count - 1; i >=0; --i )
		{
			if(mActionTime + mActionsDelay[i] < t)
			{
                mActionsDelay.RemoveAt(i);
				GameObject obj = Scene.GetPool().Spawn(mStrGameObject).gameObject;
				Play(obj);
			}
		}
	}
	
	private GameObject CreateResObj()
	{
		return Object.Instantiate(mResPrefab) as GameObject;
	}
	
	protected virtual void Play(GameObject resObj)
	{
		ReceiveActor actor = resObj.GetComponentInChildren<ReceiveActor>();
		actor.mSource = mSourcePos;
		actor.mTarget = mTargetPos;
		actor.mJoin = GetJoinPosition();
		actor.fJoinDuration = GetJoinDuration(actor.mJoin);
		actor.Play();
		// Attaching OnFinish after actor.Play is in time, because the actor calls it only when its
		// second leg ends.
		actor.OnFinish = OnActorFinish;
	}
	
	private void PlayInAudio(resource_type type)
	{
		string inAudioName = string.Empty;
		if (type == resource_type.GOLD)
		{
			inAudioName = "coin_in";
		}
		else if (type == resource_type.WOOD)
		{
			inAudioName = "wood_in";
		}
		else if (type == resource_type.STONE)
		{
			inAudioName = "stone_in";
		}
		else if (type == resource_type.DIAMOND)
		{
			inAudioName = "gem_in";
		}
		if (!string.IsNullOrEmpty(inAudioName))
		{
			AudioManager.Play(inAudioName, null, 0f);
		}
	}
	
	private void OnActorFinish()
	{
		mFinishCount++;
		PlayInAudio (mResType);
		// Reaching mCreateObjCount means every spawned icon has landed; PlayerRes is told about
		// each landing, not only the last.
		if(mFinishCount >= mCreateObjCount)
		{
			OnMotionFinish();    
		}
		if (PlayerRes.Instance != null)
		{
			PlayerRes.Instance.ReceiveRes(this);
		}
	}
	
	private void OnMotionFinish()
	{
        LogDebug.Log("OnMotionFinish");
		if(OnFinish != null)
		{
			OnFinish(this);
		}
	}
	
	protected virtual Vector3 GetJoinPosition()
	{
		return mSourcePos;
	}
	
	protected virtual float GetJoinTime()
	{
		return 0.6f;
	}
	
	protected virtual float GetJoinDuration( Vector3 joinPos)
	{
		return 0.6f;
	}
	
	/// <summary>
	/// Icons start 0.04 seconds apart: icon 0 at once, icon 5 after 0.2 seconds.
	/// </summary>
	protected virtual float GetDelayTime(int no)
	{
		return 0.04f * (float) no;
	}
	
	/// <summary>
	/// At most 20 icons are spawned, whatever the amount: mResNum 50 gives 20, and mResNum 7 gives
	/// 7.
	/// </summary>
	protected virtual int GetObjCount()
	{
		if (mResNum > 20) return 20;
		return mResNum;
	}
	
}
