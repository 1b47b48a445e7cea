/*
 * Flies an effect in two legs. Play tweens it from the source to a join point over a random 0.5 to
 * 1 second and plays its sound. arriveJoin reuses the same TweenPosition for a 0.5 second leg from
 * the join point to the target, fading alpha to 0 and scale to zero. arriveTarget plays a gold
 * sound and destroys the object. Play must run first, because arriveJoin uses mPlayTween and
 * mTarget, which Play sets.
 */
using UnityEngine;

public class ResFollowEffect : MonoBehaviour {
	
	protected Vector3 mSource;
	protected Vector3 mJoin;
	protected Vector3 mTarget;
	
	private TweenAlpha mTweenAlpha;
	private TweenScale mTweenScale;
	private TweenPosition mTweenPosition;
	private UIPlayTween mPlayTween;
	

	void Start () {
				
	}
	
	public void Play(Vector3 sourcePos, Vector3 joinPos, Vector3 targetPos)
	{
		mPlayTween = gameObject.GetComponent<UIPlayTween>();
		mTweenPosition = gameObject.GetComponent<TweenPosition>();
		
		mTweenPosition.worldSpace = true;
		mTweenPosition.duration = 0.5f + Random.value * 0.5f;
		
		mTarget = targetPos;
		
		mTweenPosition.from = sourcePos;
		mTweenPosition.to = joinPos;	
		
		// Set replaces any earlier listeners, so arriveJoin is the only callback when the first
		// leg finishes.
		EventDelegate.Set(mTweenPosition.onFinished, arriveJoin);
		mPlayTween.Play(true);
		UIPlaySound PlayAudio = gameObject.GetComponent<UIPlaySound>();
		PlayAudio.Play();
	}
	
	public void arriveJoin()
	{

		EventDelegate.Set(mTweenPosition.onFinished, arriveJoin);

		mTweenPosition.ResetToBeginning();
		mTweenPosition.duration = 0.5f;
		// The new leg starts where the first one ended, at the join point.
		mTweenPosition.from = mTweenPosition.to;
		mTweenPosition.to = mTarget;
		
		EventDelegate.Add(mTweenPosition.onFinished, arriveTarget);

		
		mTweenAlpha = gameObject.GetComponent<TweenAlpha>();		
		mTweenScale = gameObject.GetComponent<TweenScale>();
		
		// Resetting makes the fade and shrink start from their begin values each time.
		mTweenAlpha.ResetToBeginning();
		mTweenScale.ResetToBeginning();
		
		mTweenAlpha.to = 0f;
		mTweenScale.to = new Vector3(0.0f,0.0f,0.0f);

		mPlayTween.Play(true);
	}
	
	//播放完毕
	public void arriveTarget()
	{
		AudioClip clip = Resources.Load("Audio/gold_ding_01") as AudioClip;
		UIPlaySound PlayAudio = gameObject.GetComponent<UIPlaySound>();
		PlayAudio.audioClip = clip;
		PlayAudio.Play();
		// The object is destroyed right after its sound is started.
		NGUITools.Destroy(gameObject);
	}
}
