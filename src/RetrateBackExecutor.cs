/*
 * Starts an army-wide retreat once no living army on the chosen side is active; report mode
 * selects the AI dictionary (true), otherwise the non-AI one. Execute sets the AI retreat strategy
 * to Retreate, points each living non-building army's retreatTargetIdx at its original index and
 * doubles the time scale. It then raises a retreat command event and, outside report mode, turns
 * on auto play.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class RetrateBackExecutor : Executor
{
    protected  ICommand command = null;
    public RetrateBackExecutor(ICommand command):base()
    {
        this.command = command;    
    }
    /// <summary>
    /// Not an override of the base class; Execute calls it only after base.Execute succeeds.
    /// </summary>
    bool IsCanExecute()
    {
        bool bAI=IBtInitializer.IsReport() ? true:false;
        Dictionary<int, ArmyUnit> armys = HubDataUtil.Get_DictArmyUnits(bAI);
        foreach (var army in armys)
        {
            if (!army.Value.behavior.IsDestroied())
            {
                if (ActivityAssistScheduler.Instance().IsActive(army.Value.behavior.GetAttribute<ComAttribute>().clientID))
                    return false;
            }
        }
        return true;
    }
    public override bool Execute()
    {
        if (base.Execute() && IsCanExecute())
        {
            // BaseMoveExecutor's retreat check reads this strategy when units reach
            // retreatTargetIdx.
            AIController.Instance().curRetreatStrategy = AIRetreat.Retreate;
            bool bAI=IBtInitializer.IsReport() ? true:false;
            Dictionary<int, ArmyUnit> armys = HubDataUtil.Get_DictArmyUnits(bAI);
            foreach (var army in armys)
            {
                if (!army.Value.behavior.IsDestroied())
                {
                    ComAttribute attr = army.Value.behavior.GetAttribute<ComAttribute>();
                    if (!attr.isBuiling)
                    {
                        ComAttribute comAttr = army.Value.behavior.GetAttribute<ComAttribute>();
                        FightAttribute fightAttr = army.Value.behavior.GetAttribute<FightAttribute>();
                        fightAttr.retreatTargetIdx = comAttr.originalPosIdx;
                    }
                }
            }
            // The rest of the retreat plays at double speed.
            Time.timeScale = 2;
           OnFinishNotify();
            return true;
        }
        return false;
    }

    void OnFinishNotify()
    {
        Hashtable tableData = new Hashtable();
        tableData.Add("commandID", command.Id);
        tableData.Add("commandType", command.type);
        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)Game_Event.EVENT_COMMAND_EXE_RETREAT, tableData));
        if (!IBtInitializer.IsReport())
        {
            BattleController.Instance().AutoPlay(true);
            EventDispatcher.OnEvent(BattleController.Instance().eventSys,new ZentafenEventArgs( (int)Game_Event.EVENT_GAME_AUTO, null));
        }
    }
}
