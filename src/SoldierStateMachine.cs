/*
 * Holds one soldier's current and previous ISoldierState. SetCurrentState swaps them, and Update
 * runs the current state's Execute.
 */
using UnityEngine;

public class SoldierStateMachine
{
    private Soldier mSoldier = null;
    private ISoldierState mLastState = null;
    private ISoldierState mCurrentState = null;
        
    public SoldierStateMachine(Soldier soldier)
    {
        mSoldier = soldier;
        mLastState = null;
        mCurrentState = null;
    }
    
    public void Update()
    {
        if(mCurrentState != null)
        {
            // SetCurrentState compares kinds before OnEnter, so a match here happens only when a
            // state changes its reported kind during OnEnter. SAttackState can do this by moving
            // from ATTACK to STRIKE. In that case Execute is skipped.
            if(mLastState == null || mCurrentState.state != mLastState.state)
                mCurrentState.Execute();
        }
    }

    public void SetCurrentState(ISoldierState state)
    {
        if(state != null)
        {
            //相同状态则无需进入
            if(mCurrentState != null && state.state == mCurrentState.state)
                return;

            if(currentState != null)
                currentState.OnExit();
            
            mLastState = mCurrentState;
            mCurrentState = state;
            // The soldier must be assigned before OnEnter, because the states' OnEnter methods
            // read it.
            mCurrentState.soldier = mSoldier;
            mCurrentState.OnEnter();
        }
    }

    public SoldierState GetCurState()
    {
        return currentState != null ? currentState.state : SoldierState.UNKNOWN;
    }

    public SoldierState GetLastState()
    {
        return lastState != null ? lastState.state : SoldierState.UNKNOWN;
    }

    public ISoldierState currentState
    {
        get
        {
            return mCurrentState;
        }
    }
    public ISoldierState lastState
    {
        get
        {
            return mLastState;
        }
    }
}
