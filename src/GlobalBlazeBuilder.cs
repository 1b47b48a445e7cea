/*
 * Applies a burning buff to one unit. The burn amount is the buff's effect value from the Buff
 * config table, negated, and it is subtracted from the unit's life while the given anger is added
 * to its rage. If the burn kills the unit, its sight is withdrawn, its death is reported and its
 * hex is freed. The command is reported as produced by the defender side.
 */
using UnityEngine;

public class GlobalBlazeBuilder : IBuildHandler, ICmdBuilder
{
    protected int _unitID;
    protected float _angerVal;
    protected int _buff = -1;

    public GlobalBlazeBuilder() { }

    public void Set(int unitID, int buff, float angerVal)
    {
        _unitID = unitID;
        _buff = buff;
        _angerVal = angerVal;
    }

    public ICommand Build()
    {
        BlazeCommand cmd = null;
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(_unitID);
        if (unit == null || unit.IsDestroied())
        {
            Clear();
            return cmd;
        }

        // Example: an eff_val of "30" gives a burnVal of -30. int.Parse throws if the entry is not
        // an integer.
        int burnVal = -(int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][_buff.ToString()][Buff_Conf.eff_val]));
        cmd = new BlazeCommand(_unitID, _buff, burnVal, _angerVal);

        unit.UpdateLifeValue(burnVal);
        unit.UpdateNuqiVal(_angerVal);

        if (unit.IsDestroied())
        {
            //生命值为0，会导致不能看见该目标
            ComAttribute comm = unit.GetAttribute<ComAttribute>();
            FightAttribute fatt = unit.GetAttribute<FightAttribute>();

            ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(comm, fatt, fatt.curVision, false);

            BattleReport.Instance().AddDeathforceData(unit);
            HubDataUtil.SetArmyUnitInHexNode(0, comm.curPosIdx);
        }

        cmd.CaculateDependID();
        OnBuildSuccess(cmd, CProducter.Defencer);
        Clear();

        return cmd;
    }

    public void Clear()
    {
        _unitID = 0;
        _buff = -1;
        _angerVal = 0.0f;
    }
}
