/*
 * Drives a Unity Animator from a small action state machine. Callers pick an ActionState through
 * DoActionState, either at once or after a delay. Each FSMUpdate then writes the matching
 * AnimCommand number into the Animator's integer parameter until layer 0 reports the target state.
 * Delayed requests wait in the mDelay fields, and FSMUpdate moves them into mState once enough
 * game time has passed. Initialize fetches the Animator on the same GameObject and applies the
 * starting state. SetAnimator can replace that Animator later.
 */
using UnityEngine;
using System.Collections;

public class ActionFSM : FSM
{
    /// <summary>
    /// Action - State
    /// </summary>
    public enum ActionState
    {
        UnKnown,
        Idle,
        IdleEx,
        Defense,
        Hurted,
        Run,
        Attack,
        Strike,
        Death,
    }

    /// <summary>
    /// This is the speed that Pause(false) restores. SetAnimSpeed does not change it, so unpausing
    /// discards any custom speed.
    /// </summary>
    protected float _normalAnimSpeed = 1f;
    public ActionState mState = ActionState.Idle;

    enum AnimCommand
    {
        //空闲 
        AnimCmd_Idle = 1,
        //跑动
        AnimCmd_Run = 2,
        //攻击
        AnimCmd_Attack = 3,
        //防御
        AnimCmd_Defence = 4,
        //死亡
        AnimCmd_Death = 5,
        //受伤
        AnimCmd_Hurted = 6,
        //空闲2
        AnimCmd_IdleEx = 7,
        //冲锋
        AnimCmd_Strike = 8,

        AnimCmd_Start = 1000,
    };

    protected Animator mAnimator;
    /// <summary>
    /// These hold a pending delayed request: its start time in game seconds and how long to wait.
    /// mDelayState stays UnKnown, the enum's default, when nothing is pending.
    /// </summary>
    private float mDelayStartedTime = -1f, mDelayDuringTime;
    private ActionState mDelayState;

    /// <summary>
    /// Name of the Animator integer parameter that receives AnimCommand values.
    /// </summary>
    private string AnimTransCommand = "TransCommand";

    protected override void Initialize()
    {
        base.Initialize();
        mAnimator = GetComponent<Animator>();
        DoActionState(mState, 0);
    }

    public void SetAnimator(Animator animator)
    {
        mAnimator = animator;
    }

    public void SetAnimSpeed(float speed)
    {
        if (mAnimator != null)
        {
            mAnimator.speed = speed;
        }
    }

    public float normalAnimSpeed
    {
        get
        {
            return _normalAnimSpeed;
        }
    }

    public void Pause(bool pause)
    {
        float speed = pause ? 0f : _normalAnimSpeed;
        mAnimator.speed = speed;
    }

    public bool IsInAttackState()
    {
        return mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Attack") ||
            mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Strike");
    }

    protected override void FSMUpdate()
    {
        base.FSMUpdate();

        if (mAnimator == null)
        {
            return;
        }

        // Example: DoActionState(Run, 0.5f) called at Time.time 10 keeps the old state until the
        // first update after 10.5. Run then replaces mState and the pending slot is cleared.
        if (mDelayState != ActionState.UnKnown && Time.time - mDelayStartedTime > mDelayDuringTime)
        {
            mState = mDelayState;
            mDelayState = ActionState.UnKnown;
        }

        // Each case re-sends its command every frame until the Animator's current layer-0 state
        // has the expected name. UnKnown has no case and leaves the Animator untouched. Defense
        // checks for the name Defence.
        switch (mState)
        {
            case ActionState.Idle:
                if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Idle"))
                {
                    doActionTrans(AnimTransCommand, (int)AnimCommand.AnimCmd_Idle);
                }
                break;

            case ActionState.IdleEx:
                if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.IdleEx"))
                {
                    doActionTrans(AnimTransCommand, (int)AnimCommand.AnimCmd_IdleEx);
                }
                break;

            case ActionState.Defense:
                if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Defence"))
                {
                    doActionTrans(AnimTransCommand, (int)AnimCommand.AnimCmd_Defence);
                }
                break;

            case ActionState.Attack:
                if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Attack"))
                {
                    doActionTrans(AnimTransCommand, (int)AnimCommand.AnimCmd_Attack);
                }
                break;

            case ActionState.Strike:
                if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Strike"))
                {
                    doActionTrans(AnimTransCommand, (int)AnimCommand.AnimCmd_Strike);
                }
                break;

            case ActionState.Run:
                if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Run"))
                {
                    doActionTrans(AnimTransCommand, (int)AnimCommand.AnimCmd_Run);
                }
                break;

            case ActionState.Death:
                if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Death"))
                {
                    doActionTrans(AnimTransCommand, (int)AnimCommand.AnimCmd_Death);
                }
                break;

            case ActionState.Hurted:
                if (!mAnimator.GetCurrentAnimatorStateInfo(0).IsName("Base Layer.Hurted"))
                {
                    doActionTrans(AnimTransCommand, (int)AnimCommand.AnimCmd_Hurted);
                }
                break;
        }
    }

    public ActionState state
    {
        get
        {
            return mState;
        }
        // Assigning here does not cancel a pending delayed request, which will still overwrite
        // mState when its time elapses.
        set
        {
            mState = value;
        }
    }

    public void DoActionState(ActionState state, float delaytime = 0f)
    {
        // A positive delay only records the request, so the current animation keeps playing. Zero
        // or a negative value applies the state now and clears any pending request.
        mDelayState = delaytime > 0f ? state : ActionState.UnKnown;
        mDelayStartedTime = delaytime > 0f ? Time.time : 0f;
        mDelayDuringTime = delaytime;

        if (mDelayState == ActionState.UnKnown)
        {
            setActionState(state);
            // Updating at once sends the animator command in this same frame rather than on the
            // next update. It also runs the base class update an extra time.
            FSMUpdate();
        }
    }

    void setActionState(ActionState state)
    {
        this.state = state;
    }

    void doActionTrans(string AnimTransCommand, int value)
    {
        mAnimator.SetInteger(AnimTransCommand, value);
    }

    IEnumerator setActionStateDelay(float delaytime, ActionState state)
    {
        yield return new WaitForSeconds(delaytime);
        setActionState(state);
    }
}
