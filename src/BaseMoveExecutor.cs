/*
 * Moves a unit along a path of hex indices and then, optionally, to a final step node, as a chain
 * of tweens. DoStart spends action points and hides overlays, then DoNext picks the next stage.
 * Each path hop tweens to a hex node; its finish callback updates the unit's position and queues a
 * NodeMovedExecutor, which a coroutine runs until finished before calling DoNext again. After the
 * path, the step node is tweened to if present, and OnUnitMoveExecuteFinished handles retreat
 * removal, restores UI for the player's own unit, deactivates the executor and notifies the
 * scheduler.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BaseMoveExecutor : CmdExecutor
{
    /// <summary>
    /// Action points deducted in DoStart.
    /// </summary>
    protected float _actionVal = 0;
    /// <summary>
    /// Optional final target used once the hex path is exhausted; cleared as soon as its tween is
    /// scheduled.
    /// </summary>
    protected PathNode _stepNode = null;
	/// <summary>
	/// Remaining hex indices. Each hop removes the head, and the list is set to null once it is
	/// empty after node execution.
	/// </summary>
	protected  List<int> _movePath;
    protected BaseBehavior _behavior = null;
    protected List<INodeExecutor> _lstNodeExecutor = new List<INodeExecutor>();
    public BaseMoveExecutor(BaseBehavior behavior, ZentafenCommand command, List<int> lstPath, PathNode stepNode,float actionCost,float delaytime)
        :base( command, delaytime)
    {
        _behavior = behavior;
        _stepNode = stepNode;
        _actionVal = actionCost;
        if (lstPath != null)
        {
			// Copied so that consuming the path does not alter the caller's list.
			_movePath = new List<int>(lstPath.ToArray());
        }
    }

    public override bool Execute()
    {
          if (base.Execute())
          {
              DoStart();
              return true;
          }
          return false;
    }

    protected override bool IsCanExecute()
    {
        if (command == null)
            return true;

        ArmyUnit cmdUnit = HubDataUtil.Get_ArmyUnit(command.actorID);
        if (cmdUnit == null)
        {
            BattleController.Instance().commandScheduler.RemoveCommand(command.Id);
            return false;
        }
        bool isDestroied = cmdUnit.behavior.IsDestroied();

        // Only the actor's own activity is checked here, not the related units as in the catapult
        // and generation executors.
        if (false == isDestroied && false == ActivityAssistScheduler.Instance().IsActive(command.actorID))
        {
            if(IsSomeActivityArmysOccupyTargetIdx())
                return false;

            ActiveExecutor();
            return true;
        }
        return false;
    }

	public List<int> lstPath{
		get{
			return _movePath;	
		}
	}

   /// <summary>
   /// Every path index is checked with the flag !bAI, and the last index is also checked with bAI,
   /// so the destination is tested both ways; for example, path [a,b,c] checks a and b with !bAI,
   /// and c with !bAI and then bAI.
   /// </summary>
   private bool IsSomeActivityArmysOccupyTargetIdx()
    {
        List<int> lstActivites = ActivityAssistScheduler.Instance().GetActivityListArmys();
        // With no active armies or no path, nothing can block the move.
        if (lstActivites.Count == 0 || null == lstPath || 0 == lstPath.Count)
        {
            return false;
        }
        bool bfind   = false;
        for (int j = 0; j < lstPath.Count; ++j)
        {
            int idx = lstPath[j];
            int clientID = _behavior.GetAttribute<ComAttribute>().clientID;
            bool bAI =_behavior.GetAttribute<ComAttribute>().isAI;
            if (ExecutorUtil.IsOcupyOnBehavior(clientID, idx, !bAI))
            { 
                bfind = true;
                break;
            }
            else
            {
                if (j == lstPath.Count - 1)
                {
                    if (ExecutorUtil.IsOcupyOnBehavior(clientID, idx, bAI)) 
                    {
                        bfind = true;
                        break;
                    }
                }

            }
                 
        }

        return bfind;
    }

    protected virtual void OnUnitMoveExecuteFinished()
    {
        // Must run first: a unit that reached its retreat target loses its full life here, so the
        // IsDestroied check below takes the removal branch.
        SetRetreatingMode();
        ComAttribute comAttr = _behavior.GetAttribute<ComAttribute>();
        FightAttribute fightAttr = _behavior.GetAttribute<FightAttribute>(); ;
        bool isMyOperation = HubDataUtil.Get_CurArmyUnitID() == comAttr.clientID;
        if (_behavior.IsDestroied())
        {
            bool noEffect = true;
            float dealy = 1;
            bool bRetreat = IsRunningRetreating();
            // A unit that ends by retreating is removed at once with a smoke effect and retreat
            // sound; any other destroyed unit is removed after 1 second with noEffect set.
            if (bRetreat)
            {
                AudioManager.Play("retreat");
                BattleEffectManager.Instance().PlayEff("yanwudan_Pre", _behavior.transform.position, 1.0f, 0, 3.0f);
                dealy = 0;
                noEffect = false;
            }
            HubDataUtil.Get_ArmyUnit(comAttr.clientID).
                Destroy(dealy, noEffect, true, !bRetreat);
            Debug.Log("--->Destory unit [" + comAttr.clientID + "] on BaseMoveExecutor ExecuteFinishCallback!!!!");
        }
        else
        {
            // Dismantle commands skip restoring the outline, depletion display and terrain text.
            if (command == null || false == command.IsDismantle())
            {
                _behavior.ShowOutline();
                _behavior.DoDeplete(false);
                _behavior.TickShowCliGlobal(true);
                ((FightUnitBehavior)_behavior).ShowMounterTextOnTerrain();
            }
            // The panel and merge neighbours are handled only for a non-AI unit that is the
            // current selection; with no action points left, the panel and move range are hidden
            // instead.
            if (!comAttr.isAI && isMyOperation)
            {
                _behavior.GetMergeCtrl().SetNeighborforMergeArmys();
                if (fightAttr.curActionVal > 0)
                {                   
                    _behavior.GetMergeCtrl().ShowNeighborforMergeArmys();
                    if (command == null || false == command.IsDismantle())
                    {
                        _behavior.ShowMoveRange();
                    }
                    ArmyOperatePanel.ShowPanel(_behavior, true);
                }
                else
                {
                    ArmyOperatePanel.HidePanel(0.0f);
                    _behavior.HideMoveRange();
                }
            }
        }
        _behavior.HideUnderBuilding();
        InActiveExecutor();
        ExecuteFinishNotifyCommandScheduler(_behavior.GetAttribute<ComAttribute>().clientID);
    }

    private void SetRetreatingMode()
    {
        // Life is reduced by the unit's full lifeValue.
        if (IsRunningRetreating())
        {
            ComAttribute attr = _behavior.GetAttribute<ComAttribute>();
            _behavior.UpdateLife(-attr.lifeValue);
        }
    }
    private bool IsRunningRetreating()
    {
        // A unit counts as retreating only while the AI is retreating and its current index equals
        // the target for the active strategy: retreatTargetIdx for Retreate, runAwayTargetIdx for
        // RunAway.
        if (AIController.Instance().isRetreating == false)
        {
            return false; 
        }
        ComAttribute comAttr = _behavior.GetAttribute<ComAttribute>();
        FightAttribute fightAttr = _behavior.GetAttribute<FightAttribute>();
        if (AIController.Instance().curRetreatStrategy == AIRetreat.Retreate)
        {
            return comAttr.curPosIdx == fightAttr.retreatTargetIdx;
        }
        else if (AIController.Instance().curRetreatStrategy == AIRetreat.RunAway)
        {
            return comAttr.curPosIdx == fightAttr.runAwayTargetIdx;
        }
        else
        {
            return false;
        }
    }

    protected virtual void DoStart()
    {
        _behavior.DoDeplete(true);
        _behavior.HideOutline();
        _behavior.HideMoveRange();
        _behavior.HideAttackRange();       
        _behavior.TickShowCliGlobal(false);
        _behavior.UpdateAction(-_actionVal);
        ((FightUnitBehavior)_behavior).HideMounterTextOnTerrain();
        ArmyOperatePanel.HidePanel(0.0f);  
        // DoNext(true) marks the first hop, which waits for the executor's delaytime.
        DoNext(true);
    }

    void StepMoving(Vector3 target, ref List<int> lstPath, float duration, float delaytime, EventDelegate evtDelegate)
    {
        if (_behavior != null)
        {
            
            // The finish delegate drives the next stage, and the path head is removed as soon as
            // the tween is scheduled, so _movePath.Count is the number of hops left after this
            // one.
            TweenPosition tween = TweenPosition.Begin(_behavior.transform.gameObject, duration, target);

            tween.delay = delaytime;
            tween.ignoreTimeScale = false;
            tween.SetOnFinished(evtDelegate);
            if (lstPath != null && lstPath.Count > 0)
            {
                lstPath.RemoveAt(0);
            }
        }
    }

    
    protected virtual void PathNodeStepMovingFinishedCallback()
    {
        if (_movePath != null)
        {
            ComAttribute comAttr = _behavior.GetAttribute<ComAttribute>();
            // The index is recomputed from the unit's world position after the tween, and bLast is
            // true when no path hops remain.
            int aimIdx = WorldCoordUtil.GetBelongsIdx(new Vector2( _behavior.transform.position.x ,_behavior.transform.position.z)); 
        
            _behavior.UpdateLastPosition(comAttr.curPosIdx);
            _behavior.UpdatePosition(aimIdx);
            bool bLast = _movePath.Count == 0;
            _lstNodeExecutor.Add(new NodeMovedExecutor(_behavior, aimIdx, bLast,new OnVoidHandler(() =>
               {
                   DoCallbackOnEventTrigger(Executor_Evt.OnPathNodeMoveFinished); 
               })));
            // The coroutine is run as a Task on BattleManager, so the node executors can span
            // several frames.
            new Task(BattleManager.Instance(), NodeExecutorHandler(aimIdx), true, true);
        }
    }
    protected IEnumerator NodeExecutorHandler(int idx)
    {
        // Each frame runs the head node executor once and drops it when it reports finished; the
        // loop ends when the queue is empty.
        while (true)
        {
            if (_lstNodeExecutor.Count == 0)
            {
                break;
            }
            INodeExecutor ne = _lstNodeExecutor[0];
            ne.Execute();
            if (ne.IsFinished())
            {
                _lstNodeExecutor.RemoveAt(0);
                ne = null;
            }
            yield return null;
        }
        if (_movePath != null && _movePath.Count == 0)
        {
            _movePath = null;
        }
        // Movement continues only if the unit survived the node effects.
        if (!_behavior.IsDestroied())
        {
            DoNext(false);
        }
    }

    private void NoPathNodeStepMovingFinishedCallback()
    {
        OnUnitMoveExecuteFinished();
    }

    void Step_1_PathNodeMoving(bool bStart)
    {
        // The first hop adds 0.1s to the executor delay, and later hops start at once; for
        // example, delaytime 0.5 gives 0.6 before the first hop and 0 afterwards.
        float delay = bStart ? this.delaytime + 0.1f : 0;
        _behavior.ShowUnderBuilding();
        PlaneHexMap.HexNode node = WorldUtil.GetHexNode(_movePath[0]);
        // Hex world positions are 2D, with their y mapped to world z; the unit's current height is
        // kept.
        Vector3 target = new Vector3(node.GetWorldPos().x, _behavior.transform.position.y, node.GetWorldPos().y);

        StepMoving(target, ref _movePath, BattleConf.GetPerMoveTime(), delay, new EventDelegate(PathNodeStepMovingFinishedCallback));
    }

    void Step_2_StepNodeMoving(bool bStart)
    {
        if (_behavior != null)
        {
            float delay = bStart ? this.delaytime : 0;
            Vector3 target = new Vector3(_stepNode.value.x, _behavior.transform.position.y, _stepNode.value.y);

            StepMoving(target, ref _movePath, BattleConf.GetPerMoveTime(), delay, new EventDelegate(NoPathNodeStepMovingFinishedCallback));
            _stepNode = null;
        }
    }

    protected void DoNext(bool bStart)
    {
        
        // Fires only when the path list exists but is empty, as with an empty path passed to the
        // constructor; after the last hop, NodeExecutorHandler sets the path to null before
        // calling DoNext.
        if (_movePath != null && _movePath.Count == 0)
        {
            DoCallbackOnEventTrigger(Executor_Evt.AllPathNodeMoveFinished); 
        }
        if (_movePath != null && _movePath.Count > 0)
        {
            // The terrain defend effect and merge neighbours are hidden only before the first hop.
            if (bStart)
            {
                ((FightUnitBehavior)_behavior).HideSteOnTerrainDefendAdditioanlEff();
                _behavior.GetMergeCtrl().HideNeighborforMergeArmys();
            }
            Step_1_PathNodeMoving(bStart);
        }
        else if (_stepNode != null)
        {
            Step_2_StepNodeMoving(bStart);
        }
        else
        {
            OnUnitMoveExecuteFinished();
        }
    }
}
