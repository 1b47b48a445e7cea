/*
 * Moves a unit inside a battle command step by step. After each path node it records the new cell
 * and queues node executors, then runs them as a task on the BattleManager. The task raises
 * OnPathNodeMoveFinished after each node, which the attack executors use to start the hit once no
 * steps are left.
 */
using System.Collections.Generic;
using UnityEngine;

public class BaseBattleMoveExecutor : BaseMoveExecutor 
{
    public BaseBattleMoveExecutor(BaseBehavior behavior,ZentafenCommand command,List<int> lstPath, PathNode stepNode, float actionCost = 0f,float delaytime = 0f)
        :base(behavior,command,lstPath,stepNode,actionCost,delaytime)
    {
 
    }

    /// <summary>
    /// Battle moves are started by other executors that have already checked their own
    /// preconditions, so they always run.
    /// </summary>
    protected override bool IsCanExecute() {
        return true;
    }

    protected override void PathNodeStepMovingFinishedCallback()
    {
        if (_movePath != null)
        {
            ComAttribute attr = _behavior.GetAttribute<ComAttribute>();
            // The unit's cell is worked out from its current transform, and the previous cell is
            // saved before the position is updated.
            int posIdx = WorldCoordUtil.GetBelongsIdx(new Vector2(_behavior.transform.position.x, _behavior.transform.position.z));

            this._behavior.UpdateLastPosition(attr.curPosIdx);
            _behavior.UpdatePosition(posIdx);

            // (1) 检测是否会诱发aoe的判定..
            AttackCommand cmd = command as AttackCommand;

            bool bHasNodeAndStepExecutor = false;
            AoeData aoeData = HasTriAngerAoe();
            INodeExecutor triAnger = null;

            // The AOE executor is only added at the last node of the path, and only when the
            // attack command has a valid AOE and the mover is alive.
            if (aoeData != null && _movePath.Count == 0)              
            {                
                BaseBehavior defencerBehavior = HubDataUtil.Get_ArmyUnit(cmd.defencerID).behavior;
                triAnger = AddNodeExecutor(new NodeTriAoeExecutor(_behavior, defencerBehavior, aoeData, null));
            }


            // (2) 结算当前路径
            bool conditional = _movePath.Count == 0; //如果步骤路径均走完则进入移动排序队列的处理情况；
            INodeExecutor history = AddNodeExecutor(new NodeMovedExecutor(_behavior, posIdx, conditional, null));

            conditional = bHasNodeAndStepExecutor ? triAnger != null : false ;
            SetNodeExecuteFinishHandler(triAnger, conditional, () =>
                {
                    DoCallbackOnEventTrigger(Executor_Evt.AoeTriPerform);
                }
            );

            // The history node always gets a handler, so OnPathNodeMoveFinished is raised after
            // every node.
            conditional = true;
            SetNodeExecuteFinishHandler(history, conditional, () =>
            {
                DoCallbackOnEventTrigger(Executor_Evt.OnPathNodeMoveFinished);
            });
            

            Task task = new Task(BattleManager.Instance(), NodeExecutorHandler(posIdx), true, true);
        }
    }

    /// <summary>
    /// Null executors are not added and are returned as null, so the callers can pass the result
    /// straight to SetNodeExecuteFinishHandler.
    /// </summary>
    INodeExecutor AddNodeExecutor(INodeExecutor ne)
    {
        if (ne == null)
            return null;

        this._lstNodeExecutor.Add(ne);
        return ne;
    }

    void SetNodeExecuteFinishHandler(INodeExecutor ne, bool conditional, OnVoidHandler handler)
    {
        if (ne == null || handler == null)
            return;

        if(conditional)
            ne.SetFinishHandler(handler);
    }

    protected override void OnUnitMoveExecuteFinished()
    {
        ExecuteFinishCallback();
    }

    /// <summary>
    /// Returns the command's AOE data only if the mover is alive and cmd.IsAoeValid() holds;
    /// otherwise it returns null.
    /// </summary>
    protected AoeData HasTriAngerAoe()
    {        
        AttackCommand cmd=(command as AttackCommand);
        
        if (!_behavior.IsDestroied() && cmd.aoeData != null)
        {
            bool bValid=cmd.IsAoeValid();

            return bValid ? cmd.aoeData: null;
        }
        return null;
    }
}
