/*
 * Spawns a stream of pooled resource pieces for one reward and tracks when they have all arrived.
 * Play fixes the start time, the piece count and a staggered delay for each piece. Each Update
 * call spawns the pieces whose delay has passed and starts their flight. Each arrival increments a
 * counter and notifies the resource display, and once the counter reaches the piece count OnFinish
 * is invoked with this receiver.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotReceiver : MonoBehaviour
{
    #region member var =============
    public OnVoidHandler<MotReceiver> OnFinish;
    public int mResNum;
    public resource_type mResType;
    public int preSlotNum;
    public Transform mParent;
    public GameObject mResPrefab;
    public string mStrGameObject;
    /// <summary>
    /// Pending spawn delays in seconds after mActionTime; an entry is removed when its piece
    /// spawns.
    /// </summary>
    protected List<float> mActionsDelay = new List<float>();
    protected float mActionTime;
    protected Vector3 mSourcePos;
    protected Vector3 mTargetPos;

    protected int mCreateObjCount;
    protected int mFinishCount;
    #endregion

    #region public methods
    public void Play(Vector3 sourcePos, Vector3 targetPos)
    {
        mSourcePos = sourcePos;
        mTargetPos = targetPos;
        mActionTime = Time.time;
        mCreateObjCount = GetObjCount();
        mFinishCount = 0;
        // With no pieces to spawn, finish is reported at once.
        if (mCreateObjCount == 0)
        {
            OnMotionFinish();
            return;
        }
        for (int i = 0; i < mCreateObjCount; i++)
        {
            mActionsDelay.Add(GetDelayTime(i));
        }
    }

    public void Update()
    {
        float time = Time.time;
        // Walking backward lets RemoveAt drop entries without skipping the ones not yet checked.
        for (int i = mActionsDelay.Count - 1; i >= 0; i--)
        {
            if (mActionTime + mActionsDelay[i] < time)
            {
                mActionsDelay.RemoveAt(i);
                var resObj = Scene.GetPool().Spawn(mStrGameObject, mParent).gameObject;
                resObj.transform.localPosition = Vector3.zero;
                Play(resObj);
            }
        }
    }
    #endregion 

    #region protected methods
    private GameObject CreateResObj()
    {
        return GameObject.Instantiate(mResPrefab) as GameObject;
    }

    protected void Play(GameObject resObj)
    {
        MotAtomActor mActor = resObj.GetComponentInChildren<MotAtomActor>();
        mActor.mSource = mSourcePos;
        mActor.mTarget = mTargetPos;
        mActor.OnFinish = new OnVoidHandler(OnActorFinish);
        PlayInAudio(mResType);
        mActor.Play();
    }

    private void PlayInAudio(resource_type type)
    {
        string audioName = string.Empty;
        // Medals and any unlisted type play no sound. The sound plays once for each spawned piece.
        if (type == resource_type.GOLD)
        {
            audioName = "coin_in";
        }
        else if (type == resource_type.WOOD)
        {
            audioName = "wood_in";
        }
        else if (type == resource_type.STONE)
        {
            audioName = "stone_in";
        }
        else if (type == resource_type.DIAMOND)
        {
            audioName = "gem_in";
        }
        if (!string.IsNullOrEmpty(audioName))
        {
            AudioManager.Play(audioName, null);
        }
    }

    protected void OnActorFinish()
    {
        mFinishCount++;
        // The finish callback fires once all pieces have arrived, but the display is still told of
        // every piece.
        if (mFinishCount >= mCreateObjCount)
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
        if (OnFinish != null)
            OnFinish(this);
    }

    protected virtual float GetDelayTime(int no)
    {
        // Pieces spawn 0.04s apart; for example, 15 pieces span 0 to 0.56s.
        return 0.04f * no;
    }

    protected virtual int GetObjCount()
    {
        // Medals fly one piece per point.
        if (mResType == resource_type.PK)
        {
            return mResNum;
        }
        int count = 15;
        // Other types use tiers: up to 10000 gives 15 pieces, 10001 to 99999 gives 30, and 100000
        // or more gives 60. For example, 50000 gives 30.
        if (mResNum <= 10000)
        {
            count = 15;
        }
        else if (mResNum < 100000)
        {
            count = 30;
        }
        else
        {
            count = 60;
        }
        return count;
    }
    #endregion
}
