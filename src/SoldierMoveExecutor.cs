/*
 * Wraps one soldier's move in its controller's callbacks. The constructor turns the hex path and
 * end node into world points at the soldier's current height and hands them to the controller;
 * Execute then registers the callbacks and starts it. With the aoe flag, finishing the path idles
 * and suspends the soldier. The end of all path nodes fires the delegate set through
 * SetOnMovePathNodeFinishedCallback with argsEx. The end of the whole move sets idle and fires the
 * finish callback.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class SoldierMoveExecutor : Executor
{
    private Soldier soldier;
    private ExecuteArgs argsEx;
    private ExecutorDelegate mPathNodeDelegate;
	
	private bool _isAoeOnLastNode;
	
    #region APIs:

    public SoldierMoveExecutor(Soldier soldier, List<int> movePath, PathNode zooidPathNode, float delaytime, 
        bool bRotation = true, bool aoe = false, bool suspend = false)
        : base(delaytime)
    {
        this.soldier = soldier;
        // argsEx starts with null args; AddCallbackArgumentEx replaces them before the path
        // delegate fires.
        argsEx = new ExecuteArgs((Hashtable)null);
		
		_isAoeOnLastNode = aoe;

        Vector3 end = PathMoveUtil.PToV3(zooidPathNode, soldier.trans.position.y);

        // Path points include the soldier's offset, but the end point does not; callers add the
        // offset to the end node themselves, as the move-back code does.
        List<Vector3> path = PathMoveUtil.ToV3Path(movePath, soldier.trans.position.y, soldier.offset);

        soldier.controller.InitSet(path, end, bRotation, suspend, delaytime);
    }

    public override bool Execute()
    {
        if (!base.Execute()) return false;
        //定义回调（移动，寻路结束动作）
        soldier.controller.SetStartedMovingCalback(OnMovingStartedCallback);
        soldier.controller.SetPathNodeMovingFinishedCallback(OnPathNodeMovingFinishedCallback);
        soldier.controller.SetAllPathNodesMovingFinishedCallback(OnAllPathNodesMovingFinishedCallback);
        soldier.controller.SetStepNodeMovingFinishedCallback(OnStepNodeMvoingFinishedCallback);
        soldier.controller.SetMovingFinishedCallback(OnMovingFinishedCallback);
        soldier.controller.DoStart(1f);

        return true;
    }

    #endregion

    #region Callbacks:

    private void OnMovingStartedCallback(ExecuteArgs args)
    {
        // The move state uses the same delay the executor was built with.
        soldier.DoMoveState(delaytime);
    }

    private void OnPathNodeMovingFinishedCallback(ExecuteArgs args)
    {
        if (soldier == null || soldier.trans == null) return;
        // The lookup subtracts the offset, so the hex found is the one under the formation centre
        // rather than under the soldier.
        PlaneHexMap.HexNode hex = WorldCoordUtil.GetBelongsHexNode(
            new Vector2(soldier.trans.position.x - soldier.offset.x, soldier.trans.position.z - soldier.offset.z));
        if (hex != null)
        {
            // Only with aoe and the path finished does the soldier go idle and its controller
            // suspend; it then waits for a resume elsewhere.
            if (soldier.controller.IsNodePathFinished() && _isAoeOnLastNode)
            {
                soldier.DoIdleState(0f);
                soldier.controller.Suspend();
                return;
            }
        }
    }

    private void OnAllPathNodesMovingFinishedCallback(ExecuteArgs args)
    {
        // Does nothing when no delegate was set.
        if (mPathNodeDelegate != null) mPathNodeDelegate.Do(argsEx);
    }

    private void OnStepNodeMvoingFinishedCallback(ExecuteArgs args)
    {
    }

    private void OnMovingFinishedCallback(ExecuteArgs args)
    {
        // Every completed move ends in idle before the finish callback, so finish callbacks that
        // set another state override it.
        soldier.DoIdleState(0f);
        ExecuteFinishCallback();
    }

    #endregion

    public void SetOnMovePathNodeFinishedCallback(OnExecuteFinishCallback func)
    {
        mPathNodeDelegate = new ExecutorDelegate(func);
    }

    public void AddCallbackArgumentEx(Hashtable args)
    {
        argsEx.hsArgs = args;
    }
}
