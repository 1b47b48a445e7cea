/*
 * Moves one collected-resource icon in two tweened legs, from mSource to mJoin and then on to
 * mTarget. Play starts the first leg, and each finish of the position tween calls arrive. arrive
 * moves tweenPos from 0 to 1 by starting the second leg. It moves tweenPos from 1 to 2 by
 * resetting the tweens, calling OnFinish and returning the parent object to the pool. arriveJoin
 * and arriveTarget chain the same two legs through a finish listener they add themselves.
 */
using UnityEngine;

		
public class ReceiveActor : MonoBehaviour {
	private TweenRotation mTweenRotation = null;
	private TweenPosition mTweenPosition = null;
	private TweenScale mTweenScale = null;
	private UIPlayTween mPlayTween = null;
	public  Vector3 mSource;
	public 	Vector3 mJoin;
	public  Vector3 mTarget;
	public  float fJoinDuration
	{ get{
			return mJoinDuration;
		}set{
			mJoinDuration = value;
			mTweenPosition.duration = value;
		}
	}
	
	public delegate void CallBack();
	public  CallBack OnFinish = null;
	
	protected float mJoinDuration;
	
	/// <summary>
	/// Duration from the prefab, captured in Awake before fJoinDuration overwrites the tween; it is
	/// used to size the second leg.
	/// </summary>
	private float mTweenPositionInitDuration;
	public int tweenPos = 0;
	void Awake()
	{
		mPlayTween    = gameObject.GetComponent<UIPlayTween>();
		mTweenRotation = gameObject.GetComponent<TweenRotation>();
        mTweenPosition = gameObject.GetComponent<TweenPosition>();
        mTweenScale    = gameObject.GetComponent<TweenScale>();
		
		// ignoreTimeScale lets these tweens run on real time, so they keep moving when the game's
		// time scale is changed or zero.
		if(null != mTweenScale)
		{
			mTweenScale.ignoreTimeScale = true;
		}
		if(null != mTweenRotation){
		    mTweenRotation.ignoreTimeScale = true;
		}
		mTweenPositionInitDuration = mTweenPosition.duration;
		// Every finish of the position tween routes into arrive, which uses tweenPos to tell which
		// leg just ended.
		EventDelegate.Add(mTweenPosition.onFinished,arrive);
	}
	
	public void arrive()
	{
		if( tweenPos == 0){
	        mTweenPosition.ResetToBeginning();
		    // The second leg takes what remains of the prefab duration after the join leg, or 0.3
		    // seconds when nothing remains. Example: prefab 1.0 and join 0.6 give 0.4; prefab 0.5
		    // and join 0.6 give -0.1, replaced by 0.3.
		    mTweenPosition.duration = mTweenPositionInitDuration - mTweenPosition.duration;
			mTweenPosition.duration = mTweenPosition.duration <= 0 ? 0.3f :mTweenPosition.duration;
			mTweenPosition.from = mTweenPosition.to;
			mTweenPosition.to = mTarget;
			mTweenPosition.ignoreTimeScale = true;
			mPlayTween.Play(true);
			tweenPos = 1;
		}else if( tweenPos == 1){
	        mTweenPosition.ResetToBeginning();
		    if( mTweenRotation != null )
		    {
		    	mTweenRotation.ignoreTimeScale = true;
		    	mTweenRotation.ResetToBeginning();
		    }
		    if( mTweenScale != null  )
		    {
				mTweenScale.ignoreTimeScale = true;
		    	mTweenScale.ResetToBeginning();
		    }
            // OnFinish is called without a null check, so it must be assigned before the second
            // leg ends; despawning transform.parent returns the whole pooled object, not just this
            // child.
            OnFinish();
			Scene.GetPool().Despawn(transform.parent);
			tweenPos = 2;
		}
	}
	
	
	public void Play()
	{
		tweenPos = 0;
		mTweenPosition.ignoreTimeScale = true;
		mTweenPosition.worldSpace = true;
		
		mTweenPosition.from = mSource;
		mTweenPosition.to = mJoin;
		mPlayTween.Play(true);
	}
	
	public void arriveJoin()
	{
		mTweenPosition.ResetToBeginning();
		mTweenPosition.duration = mTweenPositionInitDuration - mTweenPosition.duration;
		mTweenPosition.duration = mTweenPosition.duration <= 0 ? 0.3f :mTweenPosition.duration;

		mTweenPosition.from = mTweenPosition.to;
		mTweenPosition.to = mTarget;
		
		EventDelegate.Add(mTweenPosition.onFinished,arriveTarget);
		mPlayTween.Play(true);
	}
	
	public void arriveTarget()
	{
		mTweenPosition.ResetToBeginning();

		if( mTweenRotation != null )
		{
			mTweenRotation.ignoreTimeScale = true;
			mTweenRotation.ResetToBeginning();
		}
		if( mTweenScale != null  )
		{
			mTweenScale.ignoreTimeScale = true;
			mTweenScale.ResetToBeginning();
		}
		OnFinish();
		// A missing pool is logged instead of despawning.
		if(null != Scene.GetPool())
		{
			Scene.GetPool().Despawn(transform.parent);
		}else{
			Debug.LogError("Current Pool Is Not Exsist!!!");
		}
	}
}
