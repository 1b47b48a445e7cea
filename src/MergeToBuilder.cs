/*
 * Merges one army unit into another once both exist, are alive and the MergeCommand is valid. The
 * source's merge force is appended to the target, and the target gains life and the source's rage
 * and spends its action. The source leaves its hex, loses its sight and has its life set to 0. The
 * command records the life actually added and the target's buffs.
 */
using UnityEngine;

using PlaneHexMap;
public class MergeToBuilder : IBuildHandler, ICmdBuilder {

    protected int _targetUnitID;
    protected int _srcUnitID;   // 执行合兵操作将领的唯一标识

    public MergeToBuilder() {}

    public void Set(int targetID, int srcUnitID) {
        _srcUnitID = srcUnitID;
        _targetUnitID = targetID;
    }

    public ICommand Build() {
        MergeCommand cmd = null;

        ArmyUnit srcArmyUnit = HubDataUtil.Get_ArmyUnit(_srcUnitID);
        ArmyUnit dstArmyUnit = HubDataUtil.Get_ArmyUnit(_targetUnitID);

        if (srcArmyUnit == null || dstArmyUnit == null || srcArmyUnit.IsDestroied() || dstArmyUnit.IsDestroied()) {
            Clear();
            return cmd;
        }

        int additionalLife = 0;
        ComAttribute atkerCommAttr = srcArmyUnit.GetAttribute<ComAttribute>();
        FightAttribute atkerFightAttr = srcArmyUnit.GetAttribute<FightAttribute>();
        FightAttribute defFightAttr = dstArmyUnit.GetAttribute<FightAttribute>();

        // additionalLife is still 0 here and is filled in after the life update. The validity
        // check runs before any unit state changes, so a rejected merge leaves both units as they
        // were.
        cmd = new MergeCommand(_targetUnitID, _srcUnitID, additionalLife, defFightAttr.curActionVal);
        if (!cmd.IsValid()) {
            cmd = null;
            Clear();
            return null;
        }
        defFightAttr.lstMergeDatas.Add(ArmyUtil.GetMergeForce(srcArmyUnit));

        //合并后的被投掷单位增加、重置、增加的生命值
        int addLifeValue = Caculator.GetMergeAddLifeValue(srcArmyUnit, dstArmyUnit);
        // The command reports UpdateLifeValue's return value, not addLifeValue.
        additionalLife = dstArmyUnit.UpdateLifeValue(addLifeValue);
        // Spends all of the target's remaining action; the state below is chosen from what is
        // left.
        dstArmyUnit.UpdateActionValue(-defFightAttr.curActionVal);
        dstArmyUnit.UpdateNuqiVal(atkerFightAttr.nuqiVal);
        cmd.dictBuffs[dstArmyUnit.GetAttribute<ComAttribute>().clientID] = dstArmyUnit.nuQiSkill.GetBuffs();

        // 单位聚合过程中，设置position(该函数调用的时候单位为非法状态)
        HubDataUtil.SetArmyUnitInHexNode(0, atkerCommAttr.curPosIdx);
        ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(atkerCommAttr, atkerFightAttr, atkerFightAttr.curVision, false);

        dstArmyUnit.state = defFightAttr.curActionVal > 0f ? State.Idle : State.Attacked;

        cmd.additionalLife = additionalLife;

        //合兵的动作执行后，无论之前srcArmyUnit有多少生命，都设置为0
        srcArmyUnit.GetAttribute<ComAttribute>().lifeValue = 0;

        cmd.CaculateDependID();
        OnBuildSuccess(cmd);

        Clear();
        return cmd;
    }

    public void Clear() {
        _srcUnitID = 0;
        _targetUnitID = 0;
    }
}
