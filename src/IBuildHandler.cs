/*
 * Base class for the command builders, holding two flags and the shared success path. After a
 * builder makes a command, OnBuildSuccess can log it and reports it under the previous round
 * index. It adds the command to BattleController's list only when IBtInitializer.IsNormal is true.
 * The ZentafenCommand overload also dispatches an event and derives the producer from the actor
 * unit; the other overload takes the producer from its caller.
 */
using UnityEngine;
using System.Collections;

using PlaneHexMap;

public class IBuildHandler
{
    protected bool _dismantle = false;
    /// <summary>
    /// When true, OnBuildSuccess marks the AI search dirty and writes the command to the dumper
    /// log.
    /// </summary>
    protected bool _dumpforlog = true;

    public IBuildHandler()
    {

    }

    public void SetDismantle(bool dismantle)
    {
        _dismantle = dismantle;
    }

    public void SetDumpforlog(bool val)
    {
        _dumpforlog = val;
    }

    /// <summary>
    /// 执行指令成功，则做相应的操作
    /// </summary>
    /// <param name="cmd">Command.</param>
    public virtual void OnBuildSuccess(ZentafenCommand cmd)
    {
        if (_dumpforlog)
        {
            AIController.Instance().SetAlgorithmSearchDirty(cmd != null);
            DumperManager.Instance().Dumper.Log(cmd);
        }

        // cmd.actorID must resolve to a unit, since AddToReport reads its attributes.
        NotifyMakeSuccess(cmd.actorID, cmd.type);
        AddToReport(cmd, HubDataUtil.Get_ArmyUnit(cmd.actorID));

        if (!IBtInitializer.IsNormal())
            return;

        BattleController.Instance().AddCommand(cmd);
    }

    public virtual void OnBuildSuccess(ICommand cmd, CProducter producter)
    {
        if (_dumpforlog)
        {
            AIController.Instance().SetAlgorithmSearchDirty(cmd != null);
            DumperManager.Instance().Dumper.Log(cmd);
        }

        AddToReport(cmd, producter);

        if (!IBtInitializer.IsNormal())
            return;

        BattleController.Instance().AddCommand(cmd);
    }

    /// <summary>
    /// Resets both flags to their defaults; MoveBuilder.Clear calls it.
    /// </summary>
    protected void TemClear()
    {
        _dismantle = false;
        _dumpforlog = true;
    }

    private void AddToReport(ICommand command, CProducter producter)
    {
        // Example: with RoundIndex 3 the command is filed under round 2.
        int roundIndex = BattleController.Instance().RoundIndex - 1;
        BattleReport.Instance().AddRoundCommand(command, roundIndex, producter);
    }

    private void AddToReport(ZentafenCommand command, ArmyUnit unit)
    {
        ComAttribute comAttr = unit.GetAttribute<ComAttribute>();
        FightAttribute fAttr = unit.GetAttribute<FightAttribute>();
        int roundIndex = BattleController.Instance().RoundIndex - 1;
        // AI units count as DefencerAI; other units count as Succor if they belong to the succor
        // side, else as Attacker.
        CProducter producter = comAttr.isAI ? CProducter.DefencerAI : (fAttr.belongType == BelongType.Succor ? CProducter.Succor : CProducter.Attacker);
        BattleReport.Instance().AddRoundCommand(command, roundIndex, producter);
    }

    private void NotifyMakeSuccess(int unitID, CommandType type)
    {
        Hashtable param = new Hashtable();
        param.Add("unitID", unitID);
        param.Add("commandType", type);

        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(1000, param));
    }
}
