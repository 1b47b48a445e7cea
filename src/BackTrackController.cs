/*
 * Counts undo steps over issued commands and remembers whose command was undone last; Reset sets
 * both to zero.
 */
using UnityEngine;

public class BackTrackController
{
    public int lastBackTrackUnitID
    {
	    get { return mLastBackTrackUnitID; }
        set { mLastBackTrackUnitID = value; }
    }
    public int backTrackStepCounter
	{
        get { return mBackTrackStepCounter; }
        set { mBackTrackStepCounter = value; }
	}


    public void DoCommandBackTrack(ICommand command)
    {
        bool bDone = XCommandBuilder.Instance().MakeBackStep(command);

        // Only when XCommandBuilder managed the back step is the command revoked from the
        // scheduler, the counter raised and the actor recorded; otherwise nothing changes.
        if (bDone)
        {
            // Assumes the command is a ZentafenCommand; another ICommand makes this throw.
            int shooterID = (command as ZentafenCommand).actorID;

            BattleController.Instance().commandScheduler.RevocateLastCommand(command as ZentafenCommand);

            backTrackStepCounter++;

            lastBackTrackUnitID = shooterID;
        }
    }

    public void Reset()
    {
        mLastBackTrackUnitID = 0;
        mBackTrackStepCounter = 0;
    }

    int mLastBackTrackUnitID;
    int mBackTrackStepCounter;
}
