/*
 * Moves its GameObject through a list of world positions and then to an optional final step node.
 * Each DoUpdate takes one MoveTowards step and can turn the object to face the next target. A
 * caller sets the route with InitSet, registers callbacks, then calls DoStart, which waits
 * mDelaytime in a coroutine before taking the first target. Progress is reported through
 * callbacks. Most are cleared after firing once, while the per-node finished callback repeats
 * until the whole path ends. Suspend and Resume gate movement, and a step node with INVALID_POS on
 * all three axes means there is none.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MoveController : MonoBehaviour
{
    /// <summary>
    /// A sentinel for "no step node"; each check compares all three axes against it.
    /// </summary>
    private const float INVALID_POS = -10000f;

    protected bool mbStarted = false;
    protected bool mbSuspend = false;
    protected bool mbFinished = false;
    protected bool mbRotation = false;
    protected float mDelaytime = 0f;
    protected Vector3 mLocalEulerAngles = Vector3.zero;
    /// <summary>
    /// Units per second, multiplied by speedScale each frame.
    /// </summary>
    protected float moveSpeed = 3f;
    protected float speedScale = 1f;
    private List<Vector3> mListPath = null;
    private Vector3 mNextPos = Vector3.zero;
    private Vector3 mStepNode = new Vector3(INVALID_POS, INVALID_POS, INVALID_POS);

    private Executor.OnExecuteFinishCallback OnStartedMovingCallback = null;
    private Executor.OnExecuteFinishCallback OnPathNodeMovingStartedCallback = null;  //节点
    private Executor.OnExecuteFinishCallback OnPathNodeMovingFinishedCallback = null;
    private Executor.OnExecuteFinishCallback OnStepNodeMovingFinishedCallback = null;
    private Executor.OnExecuteFinishCallback OnAllPathNodesMovingFinisedCallback = null;
    private Executor.OnExecuteFinishCallback OnMovingFinishedCallback = null;
    private Executor.OnExecuteFinishCallback OnSuspendCallback = null;
    private Executor.OnExecuteFinishCallback OnResumeCallback = null;
    /// <summary>
    /// Advances one frame only while movement has started, is not finished and is not suspended.
    /// </summary>
    protected virtual void DoUpdate()
    {
        if (mbStarted && !mbFinished && !mbSuspend)
        {
            RotateTo();
            MoveTo();
        }
    }

    public bool IsNodePathFinished()
    {
        // True while heading to the last path node, because each node leaves the list when taken
        // as a target. A null list (never set, or cleared at path end) gives false.
        return mListPath != null && mListPath.Count == 0;
    }

    public void SetStartedMovingCalback(Executor.OnExecuteFinishCallback func)
    {
        OnStartedMovingCallback = func;
    }

    public void SetPathNodeMovingFinishedCallback(Executor.OnExecuteFinishCallback func)
    {
        OnPathNodeMovingFinishedCallback = func;
    }

    public void SetStepNodeMovingFinishedCallback(Executor.OnExecuteFinishCallback func)
    {
        OnStepNodeMovingFinishedCallback = func;
    }

    public void SetMovingFinishedCallback(Executor.OnExecuteFinishCallback func)
    {
        OnMovingFinishedCallback = func;
    }

    public void SetSuspendCallback(Executor.OnExecuteFinishCallback func)
    {
        OnSuspendCallback = func;
    }

    public void SetAllPathNodesMovingFinishedCallback(Executor.OnExecuteFinishCallback func)
    {
        OnAllPathNodesMovingFinisedCallback = func;
    }

    public void SetOnResumeCallback(Executor.OnExecuteFinishCallback func)
    {
        OnResumeCallback = func;
    }

    public void SetPathNodeMovingStartedCallback(Executor.OnExecuteFinishCallback func)
    {
        OnPathNodeMovingStartedCallback = func;
    }

    private void DoOnMovingFinishedCallback()
    {
        if(OnMovingFinishedCallback != null)
        {
            Hashtable args = new Hashtable();
            // The moved GameObject is handed to the listener under the key "so".
            args.Add("so", transform.gameObject);
            OnMovingFinishedCallback(new ExecuteArgs(args));
            OnMovingFinishedCallback = null;
        }
    }

    private void DoOnStartedMovingCallback()
    {
        if(OnStartedMovingCallback != null)
        {
            OnStartedMovingCallback(null);
            OnStartedMovingCallback = null;
        }
    }

    private void DoOnPathNodeMovingFinishedCallback()
    {
        if(OnPathNodeMovingFinishedCallback != null)
        {
            // Unlike the other callbacks, this one is not cleared here, so it fires at every path
            // node until the all-nodes callback clears it.
            OnPathNodeMovingFinishedCallback(null);
        }
    }

    private void DoOnStepNodeMovingFinsihedCallback()
    {
        if(OnStepNodeMovingFinishedCallback != null)
        {
            OnStepNodeMovingFinishedCallback(null);
            OnStepNodeMovingFinishedCallback = null;
        }
    }

    private void DoOnSuspendCallback()
    {
        if(OnSuspendCallback != null)
        {
            OnSuspendCallback(null);
            OnSuspendCallback = null;
        }
    }

    private void DoOnAllPathNodesMovingFinishedCallback()
    {
        if(OnAllPathNodesMovingFinisedCallback != null)
        {
            OnAllPathNodesMovingFinisedCallback(null);
            OnAllPathNodesMovingFinisedCallback = null;
            // Clearing the per-node callback here stops it firing for the step node that may
            // follow.
            OnPathNodeMovingFinishedCallback = null;
        }
    }

    private void DoOnResumeCallback()
    {
        if(OnResumeCallback != null)
        {
            OnResumeCallback(null);
            OnResumeCallback = null;
        }
    }

    private void DoOnPathNodeMovingStartedCallback()
    {
        if(OnPathNodeMovingStartedCallback != null)
        {
            OnPathNodeMovingStartedCallback(null);
            OnPathNodeMovingStartedCallback = null;
        }
    }

    /// <summary>
    /// InitSet keeps a reference to lstPath rather than copying it, and movement removes entries
    /// from that same list.
    /// </summary>
    public void InitSet(List<Vector3> lstPath,Vector3 stepNode,bool bRotation,bool suspend = false,float delaytime = 0f)
    {
        mListPath = lstPath;
        mStepNode = stepNode;
        mDelaytime = delaytime;        
        mbRotation = bRotation;
        if(suspend)
        {
            // Suspend fires the suspend callback only if the controller was not already suspended.
            Suspend();
        }
        else
        {
            mbSuspend = false;
        }
    }

    public void DoStart(float sc =1f)
    {
        if(this.gameObject.activeInHierarchy == false)
        {
            Debug.Log("test error!");   
        }

        speedScale = sc;
        // The coroutine is started by name so OnDespawned can stop it with
        // StopCoroutine("StartInternal").
        StartCoroutine("StartInternal");
    }

    public void Suspend()
    {
        // Repeated calls leave the state unchanged and do not fire the callback again.
        if(mbSuspend == false)
        {
            mbSuspend = true;
            DoOnSuspendCallback();
        }
    }

    public bool IsSuspend()
    {
        return mbSuspend;
    }

	public void Resume()
    {
        if(mbSuspend)
        {
            mbSuspend = false;
            DoOnResumeCallback();
        }
    }

    private IEnumerator StartInternal()
    {
        // After the delay, the loop exits at once when not suspended. While suspended, it waits
        // one frame at a time, but it also exits when there is neither a path nor a step node.
        yield return new WaitForSeconds(mDelaytime);
        while (true)
        {
            if (!IsSuspend())
            {
                break;
            }
            if ((mListPath == null || mListPath.Count == 0) &&
                (mStepNode.x == INVALID_POS && mStepNode.y == INVALID_POS && mStepNode.z == INVALID_POS))
            {
                break;
            }
            yield return null;
        }
      
        StartedInternal();
    }

    private void StartedInternal()
    {
        // The first target comes from the path. Without a path, the step node is used if it is set
        // and differs from the current local x or z. Otherwise the finished callback fires at once
        // and mbStarted stays false.
        if(mListPath != null && mListPath.Count>0)
        {
            mNextPos = mListPath[0];
            mListPath.RemoveAt(0);
            DoOnPathNodeMovingStartedCallback();
        }
        else
        {
            if((mStepNode.x != INVALID_POS && mStepNode.y !=INVALID_POS && mStepNode.z!=INVALID_POS) && 
                (transform.localPosition.x != mStepNode.x || transform.localPosition.z != mStepNode.z))
            {
                mNextPos = mStepNode;
            }
            else
            {
                DoOnMovingFinishedCallback();
                return;
            }
        }
        mbStarted = true;
        mbFinished = false;
        // Starting clears any suspension left over from InitSet, even if Resume was never called.
        mbSuspend = false;
               
        DoOnStartedMovingCallback();
    }

    protected virtual void RotateTo()
    {
        if (mbRotation && !IsFinished())
        {
            // LookAt points at the target, then only the yaw is kept so the object stays upright.
            transform.LookAt(mNextPos);
            Vector3 v3 = transform.eulerAngles;
            float eulerY = Mathf.MoveTowardsAngle(v3.y, v3.y, 120f * Time.deltaTime);
            mLocalEulerAngles.Set(0f, eulerY, 0f);
            transform.localEulerAngles = mLocalEulerAngles;
        }
    }

    protected virtual void MoveTo()
    {
        if(!IsFinished())
        {
            if(mbSuspend)
            {
                return;
            }
            Vector3 lp = transform.position;
            // Exact equality is enough because MoveTowards lands exactly on the target once the
            // remaining distance is no larger than one step.
            if (lp == mNextPos)
            {
                if(mListPath != null)
                {
                    DoOnPathNodeMovingFinishedCallback();
                    if(mListPath.Count == 0)
                    {
                        // Nulling the list makes IsFinished depend only on the step node, which
                        // becomes the next target.
                        mListPath = null;
                        mNextPos = mStepNode;
                        DoOnAllPathNodesMovingFinishedCallback();
                        // With no step node set, movement finishes in the same frame the last path
                        // node is reached.
                        if(IsFinished())
                        {
                            DoOnMovingFinishedCallback();
                            mbFinished = true;
                            mbStarted = false;
                            mbSuspend = false;
                        }
                    }
                    else
                    {
                        mNextPos = mListPath[0];
                        mListPath.RemoveAt(0);
                        DoOnPathNodeMovingStartedCallback();
                    }
                }
                else if (mStepNode.x != INVALID_POS && mStepNode.y != INVALID_POS && mStepNode.z != INVALID_POS)
                {
                    DoOnStepNodeMovingFinsihedCallback();
                    // Resetting the step node to the sentinel is what makes IsFinished true just
                    // after.
                    mStepNode.Set(INVALID_POS, INVALID_POS, INVALID_POS);
                    if(IsFinished())
                    {
                        DoOnMovingFinishedCallback();
                        mbFinished = true;
                        mbStarted = false;
                        mbSuspend = false;
                    }
                }
                
            }
            else
            {
                // For example, with moveSpeed 3, speedScale 1 and deltaTime 0.02, the object moves
                // 0.06 units toward the target without overshooting.
                transform.position = Vector3.MoveTowards(lp, mNextPos, speedScale*moveSpeed * Time.deltaTime);              
            }
        } 
    }

    private bool IsFinished()
    {
        // Finished means there is no path list and no step node.
        return mListPath == null && (mStepNode.x == INVALID_POS && mStepNode.y == INVALID_POS && mStepNode.z == INVALID_POS)
; 
    }

    /// <summary>
    /// Resets the flags and the delay, but leaves the path, the step node and the callbacks in
    /// place.
    /// </summary>
    public void Recover()
    {
        mbStarted = false;
        mbSuspend = false;
        mbFinished = false;
        mbRotation = false;
        mDelaytime = 0f;
    }
    
    /// <summary>
    /// Clearing every callback and stopping the start coroutine means a despawned object notifies
    /// none of its previous listeners.
    /// </summary>
    void OnDespawned()
    {
        OnStartedMovingCallback = null;
        OnPathNodeMovingStartedCallback = null;  //节点
        OnPathNodeMovingFinishedCallback = null;
        OnStepNodeMovingFinishedCallback = null;
        OnAllPathNodesMovingFinisedCallback = null;
        OnMovingFinishedCallback = null;
        OnSuspendCallback = null;
        OnResumeCallback = null;
        StopCoroutine("StartInternal");
    }
}
