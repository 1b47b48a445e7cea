/*
 * Moves a unit along a path to its last hex. Build validates the unit and path, charges the action
 * value and picks the unit's new state. It then moves occupancy from the old hex to the
 * destination, updates position and sight, and emits a MoveCommand. A unit that retreats or runs
 * away is not placed on the destination and has its life set to zero. Clear also resets the base
 * class flags through TemClear.
 */
using UnityEngine;
using System.Collections.Generic;

using PlaneHexMap;

public class MoveBuilder : IBuildHandler, ICmdBuilder {
    protected int _actorID;          // 执行移动将领的唯一标识
    protected bool _easyMove;            // 辅助寻路算法是否使用简易模式
    protected float _actionVal;        // 将领当前体力值

    protected List<int> _movePath;       // 将领执行的移动路径
    protected PathNode _zooidPathNode;     //< 子节点寻路，长途奔杀专用
    protected int _targetIdx = -1;

    public MoveBuilder() { }

    public void Set(int actorID, List<int> lPath, PathNode zooidNode, float acVal) {
        _actorID = actorID;
        _actionVal = acVal;
        _movePath = lPath;
        _zooidPathNode = zooidNode;
    }

    public void SetTargetIdx(int idx) {
        _targetIdx = idx;
    }

    public void SetEasyMove(bool easy) {
        _easyMove = easy;
    }

    public ICommand Build() {
        MoveCommand cmd = null;

        // A zooid node alone passes this check but is stopped by the path check below.
        if (_actorID == 0
            || ((_movePath == null || _movePath.Count == 0)
                && (_zooidPathNode == null))) {
            Clear();
            return cmd;
        }

        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(_actorID);
        if (unit == null || unit.IsDestroied()) {
            Clear();
            return cmd;
        }

        // Reads the last step of _movePath; a build with only a zooid node and no path ends here.
        if (_movePath == null || _movePath.Count == 0) {
            Clear();
            return cmd;
        }
        int dstPosIdx = _movePath[_movePath.Count - 1];

        FightAttribute fAttr = unit.GetAttribute<FightAttribute>();
        ComAttribute cAttr = unit.GetAttribute<ComAttribute>();

        // Charged before GetState, which reads the remaining action to choose between Idle and
        // Attacked.
        unit.UpdateActionValue(-_actionVal);

        unit.state = GetState(cAttr, fAttr, _targetIdx);

        // An ID of 0 keeps a retreating or fleeing unit from being marked on the destination.
        int updateVal = unit.state == State.Retrated || unit.state == State.RunnedAway ? 0 : _actorID;
        // The origin is cleared only if it still holds this unit, so another unit on that hex is
        // not removed.
        if (WorldArmyUtil.GetArmyID(WorldUtil.GetHexNode(cAttr.curPosIdx)) == cAttr.clientID) {
            HubDataUtil.SetArmyUnitInHexNode(0, cAttr.curPosIdx);
        }

        HexNode dNode = WorldUtil.GetHexNode(dstPosIdx);
        // An occupied destination keeps its current army.
        if (!WorldArmyUtil.HasArmy(dNode))
            HubDataUtil.SetArmyUnitInHexNode(updateVal, dstPosIdx);

        // Recorded before UpdatePosition moves the unit.
        unit.UpdateLastPosition(cAttr.curPosIdx);
        unit.UpdatePosition(dstPosIdx);

        //单位撤退或逃跑后，生命值清零
        int updateVal2 = unit.state == State.RunnedAway || unit.state == State.Retrated ? -cAttr.lifeValue : 0;
        unit.UpdateLifeValue(updateVal2);

        ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(cAttr, fAttr, fAttr.curVision, true);

        // Player scouts reveal kegs around their new hex.
        if (!cAttr.isAI && fAttr.isScoutUnit)
            TraTriBuilder.SetPowerVisible(WorldUtil.GetHexNode(cAttr.curPosIdx), fAttr.curVision, true);

        cmd = new MoveCommand(_actorID, _targetIdx, _movePath, null, _actionVal, _easyMove);
        cmd.SetDimantle(_dismantle);
        cmd.CaculateDependID();

        OnBuildSuccess(cmd);

        Clear();

        return cmd;
    }

    public void Clear() {
        TemClear();

        _actorID = 0;
        _targetIdx = -1;
        _actionVal = 0.0f;
        _movePath = null;
        _zooidPathNode = null;
    }


    /// <summary>
    /// Retrated only for a player unit under the Retreate strategy heading to its retreat hex.
    /// RunnedAway only for an AI unit under RunAway heading to its run-away hex. Otherwise the unit
    /// is Idle while action remains, else Attacked.
    /// </summary>
    private State GetState(ComAttribute ca, FightAttribute fa, int targetIdx) {
        State state = State.Idle;
        if(!ca.isAI && AIController.Instance().curRetreatStrategy == AIRetreat.Retreate
            && targetIdx == fa.retreatTargetIdx) {
            state = State.Retrated;
        }
        else if(ca.isAI && AIController.Instance().curRetreatStrategy == AIRetreat.RunAway
            && targetIdx == fa.runAwayTargetIdx) {
            state = State.RunnedAway;
        }
        else {
            state = fa.curActionVal > 0f ? State.Idle : State.Attacked;
        }

        return state;
    }
}
