/*
 * Flies one spawned resource piece from a source to a jittered target and reports its arrival.
 * Play sets up the object's position, rotation and optional scale tweens and starts an alpha fade
 * near the end of the flight. When the position tween finishes, arriveTarget rewinds everything,
 * calls OnFinish and returns the parent object to the scene pool. OnFinish must be set before
 * Play.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotAtomActor : MonoBehaviour
{
    public Vector3 mSource;
    public Vector3 mTarget;
    public OnVoidHandler OnFinish;
    private TweenRotation mTweenRotation;
    private TweenPosition mTweenPosition;
    private TweenScale mTweenScale;
    private CommonAlphaController alphaController;

    public void Play()
    {
        alphaController = GetComponent<CommonAlphaController>();

        mTweenRotation = this.gameObject.GetComponent<TweenRotation>();
        mTweenPosition = this.gameObject.GetComponent<TweenPosition>();
        // The scale tween is optional on the prefab and is looked up only once, then kept.
        if (mTweenScale == null)
        {
            mTweenScale = this.gameObject.GetComponent<TweenScale>();
        }
        Vector3 offsetC = Vector3.zero;
        // Random jitter keeps pieces from converging on one point: x in -0.5..0.35, y in
        // -0.1..0.2, z in -0.35..0.35.
        offsetC.Set(UnityEngine.Random.Range(-0.5f, 0.35f), UnityEngine.Random.Range(-0.1f, 0.2f), 
            UnityEngine.Random.Range(-0.35f, 0.35f));
        mTweenPosition.delay = 0.1f;
        // Local space, so source and target are relative to the piece's parent.
        mTweenPosition.worldSpace = false;
        mTweenPosition.from = mSource;
        mTweenPosition.to = mTarget + offsetC;
        mTweenPosition.enabled = true;
        mTweenPosition.SetOnFinished(new EventDelegate(arriveTarget));
        mTweenPosition.PlayForward();

        mTweenRotation.enabled = true;
        mTweenRotation.delay = UnityEngine.Random.Range(0.0f, 0.2f);
        mTweenRotation.PlayForward();

        if (mTweenScale != null)
        {
            mTweenScale.enabled = true;
            mTweenScale.PlayForward();
        }

        if (alphaController != null)
        {
            alphaController.SetAlpha(1f);
            // Started by name so arriveTarget can stop it by the same name.
            StartCoroutine("AlphaController");
        }
    }

    System.Collections.IEnumerator AlphaController()
    {
        // Waits 85 percent of the flight and fades over the last 15 percent. For example, a 1s
        // flight waits 0.85s and then fades for 0.15s.
        yield return new WaitForSeconds(mTweenPosition.duration * 0.85f);

        if (alphaController != null)
        {
            alphaController.FadeIn(mTweenPosition.duration * 0.15f);
        }
    }

    public void arriveTarget()
    {
        // Rewinding first leaves the tweens ready for the next spawn from the pool.
        Resetting();

        if (alphaController != null)
        {
            alphaController.SetAlpha(0);
            alphaController.Reset();
        }

        StopCoroutine("AlphaController");
        OnFinish();
        if (Scene.GetPool() != null)
        {
            // The parent is despawned, so the pooled object is the piece's parent that holds this
            // actor.
            Scene.GetPool().Despawn(this.transform.parent, Scene.GetPool().transform);
        }
    }

    private void Resetting()
    {
        if (mTweenPosition != null)
        {
            mTweenPosition.ResetToBeginning();
        }
        if (mTweenRotation != null)
        {
            mTweenRotation.ResetToBeginning();
        }
        if (mTweenScale != null)
        {
            mTweenScale.ResetToBeginning();
        }
    }
}
