/*
 * Prepares a new round once no living army on either side is active. On execution it marks every
 * living army active. On the local player's turn it applies per-army round data (rage, building
 * destruction, city damage and buffs) to the side chosen by report mode and buffs to the other
 * side, then waits out any building explosions before finishing; otherwise it finishes at once.
 * Finishing deactivates all armies, runs global buffs, recovers round data, adjusts touch
 * selection, starts the half round, raises EVENT_ROUND_READY and notifies the scheduler with 0.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RoundReadyExecutor : CmdExecutor
{
    public RoundReadyExecutor(ZentafenCommand command, float delaytime):base(command,delaytime)
    {
    }

    public override bool Execute()
    {
        if (base.Execute())
        {
            DoExecute();
            return true;
        }
        return false;
    }

    protected override bool IsCanExecute()
    {
        // The AI dictionary (true) is checked first, then the other one; any active living army
        // delays the round.
        bool bRet = IsCampArmyBusy(true);
        if (!bRet)
        {
            bRet = IsCampArmyBusy(false);
        }
        if (!bRet)
        {
            ActiveExecutor();
            return true;
        }
        return false;
    }

    bool IsCampArmyBusy(bool bAI)
    {
        bool bRet = false;
        Dictionary<int, ArmyUnit> armys = HubDataUtil.Get_DictArmyUnits(bAI);
        foreach (var unit in armys)
        {

            if (!unit.Value.behavior.IsDestroied())
            {

                if (ActivityAssistScheduler.Instance().IsActive((unit.Key)))
                {
                    bRet = true;
                    break;
                }

            }
        }
        return bRet;
    }

    /// <summary>
    /// Activation covers every army rather than one actor: living armies on both sides are
    /// activated, while deactivation clears every army, destroyed or not.
    /// </summary>
    protected override void ActiveExecutor()
    {
        InternalActiveExecutor(true, true);
        InternalActiveExecutor(true, false);
    }

    protected override void InActiveExecutor()
    {
        InternalActiveExecutor(false, true);
        InternalActiveExecutor(false, false);
    }

    private void InternalActiveExecutor(bool active,bool isAI)
    { 
        Dictionary<int, ArmyUnit> armys = HubDataUtil.Get_DictArmyUnits(isAI);
        Dictionary<int, ArmyUnit>.Enumerator iter = armys.GetEnumerator();
        while (iter.MoveNext())
        {
            if (active)
            {
                if (!iter.Current.Value.behavior.IsDestroied())
                {
                    ActivityAssistScheduler.Instance().Active(iter.Current.Key);
                }
            }
            else
            {
                ActivityAssistScheduler.Instance().InActive(iter.Current.Key);
            }
        }
    }

    private void DoExecute()
    {
        if (BattleController.Instance().isMyOperation)
        {
            // time is the total building-destruction delay, so the finish waits until the last
            // explosion.
            float time = UpdateNoAIDataStatus();
            UpdateAIDataStatus();
            new Task(BattleManager.Instance(), OnDestroyBuildingUnitFinishedCallback(time), true, true);
        }
        else
        {
            OnDestroyBuildingUnitFinished();
        }
    }


    private float UpdateNoAIDataStatus()
    {
        ArmyUnit cityUnit = HubDataUtil.Get_CityArmyUnit();
        RoundReadyCommand readyCommand = (RoundReadyCommand)this.command;
        float time=0;
        bool bAI= IBtInitializer.IsReport() ? true:false;
        Dictionary<int, ArmyUnit> armys = HubDataUtil.Get_DictArmyUnits(bAI);
        foreach (var army in armys)
        {
            if (!army.Value.behavior.IsDestroied())
            {
                int clientID = army.Value.behavior.GetAttribute<ComAttribute>().clientID;

                if (readyCommand.dictNoAIAtoms.ContainsKey(clientID))
                {
                    RoundAtomic atomNoAi = readyCommand.dictNoAIAtoms[clientID];
                    army.Value.behavior.UpdateNuqiVal(atomNoAi.nuqiVal2);
                    // A buildingID of 0 means no building is attached to this army's atom.
                    if (atomNoAi.buildingID != 0)
                    {
                        ArmyUnit building_unit = HubDataUtil.Get_BuildUnit(atomNoAi.buildingID);
                        if (building_unit != null && (!building_unit.behavior.IsDestroied()))
                        {
                            army.Value.behavior.UpdateNuqiVal(atomNoAi.nuqiVal);
                            // The building loses its full lifeValue; each building destroyed this
                            // way adds 0.2s, so explosions are staggered, for example at 0.2s and
                            // 0.4s for two buildings, and the round finishes after 0.4s.
                            building_unit.behavior.UpdateLife(-building_unit.behavior.GetAttribute<ComAttribute>().lifeValue);
                            if (cityUnit != null)
                            {
                                cityUnit.behavior.UpdateLife(atomNoAi.decCityHP);
                                cityUnit.behavior.UpdateLifeBar(0,true);
                            }
                            if (building_unit.behavior.IsDestroied())
                            {
                                time += 0.2f;
                                BattleViewController.ForcusToIdx(building_unit.behavior.GetCurrentIdx(),0.2f);
                                new Task(BattleManager.Instance(), DestroyBuildingPerform(time, building_unit.behavior.transform.position), true, true);
                                HubDataUtil.Destroy_BuildUnit(building_unit,time);    
                            }
                        }
                    }
                    army.Value.behavior.UpdateNuqiBar();
                    ((FightUnitBehavior)army.Value.behavior).UpdateBuff(atomNoAi.lstBuff);

                }
            }
        }
        return time;
    }

    IEnumerator DestroyBuildingPerform(float delay,Vector3 v)
    {
        yield return new WaitForSeconds(delay);
        CameraShake.Shake(0.2f, 0.05f);
        BattleEffectManager.Instance().PlayEff("bz", v, 1.0f, 0, 1.4f);
        AudioManager.Play("boom");
    }
    void UpdateAIDataStatus()
    {
        // Takes the opposite side to UpdateNoAIDataStatus: AI armies normally, non-AI armies in
        // report mode.
        bool bAI = IBtInitializer.IsReport() ? false:true;
        Dictionary<int, ArmyUnit> armys = HubDataUtil.Get_DictArmyUnits(bAI);
        foreach (var army in armys)
        {
            int clientID = army.Value.behavior.GetAttribute<ComAttribute>().clientID;
            RoundReadyCommand readyCommand = (RoundReadyCommand)this.command;
            if (readyCommand.dictAIAtoms.ContainsKey(clientID))
            {
                AtomicReady atomAi = readyCommand.dictAIAtoms[clientID];
                ((FightUnitBehavior)army.Value.behavior).UpdateBuff(atomAi.lstBuff);

            }
        }
    }

    IEnumerator OnDestroyBuildingUnitFinishedCallback(float time)
    {
        // City destruction is checked only after the round finish steps have run.
        yield return new WaitForSeconds(time);
        OnDestroyBuildingUnitFinished();
        ArmyUnit cityUnit = HubDataUtil.Get_CityArmyUnit();
        if (cityUnit != null && cityUnit.behavior.IsDestroied())
        {
            cityUnit.behavior.Destroy();
        }
    }

    void OnDestroyBuildingUnitFinished()
    {
        // Deactivation comes first, releasing all armies activated by ActiveExecutor before round
        // recovery starts.
        InActiveExecutor();
        GlobalBuffsMono.Instance().Run();   
        HubDataUtil.RoundRecoverDatas(true, false);
        DoUnPickTouchArmyOnLastRound();
        BattleController.Instance().DoHalfRoundStart();
        Hashtable table = new Hashtable();
        table.Add("roundIndex",BattleController.Instance().RoundIndex);
        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)Game_Event.EVENT_ROUND_READY, table));
        ExecuteFinishNotifyCommandScheduler(0);
    }

    /// <summary>
    /// Only in normal mode, on the enemy's turn or the player's manual turn: if exactly one non-AI
    /// army is alive on the player's manual turn it is picked, otherwise the current army, if any,
    /// is unpicked.
    /// </summary>
    public void DoUnPickTouchArmyOnLastRound()
    {
        if (!IBtInitializer.IsNormal())
            return;
        BattleController game = BattleController.Instance();
        if (game.isEnemyOperation || (game.isMyOperation && false == game.autoPlay))
        {
            int count = 0;
            ArmyUnit lastUnit = null;
            Dictionary<int, ArmyUnit> dictAIs = HubDataUtil.Get_DictArmyUnits(false);
            Dictionary<int, ArmyUnit>.Enumerator iter = dictAIs.GetEnumerator();
            while (iter.MoveNext())
            {
                if (!iter.Current.Value.IsDestroied())
                {
                    ++count;
                    // lastUnit keeps the first living unit found, which is the one picked when the
                    // count is 1.
                    if (lastUnit == null)
                    {
                        lastUnit = iter.Current.Value;
                    }
                }
            }
            if (count == 1 && game.isMyOperation && false == game.autoPlay)
            {
                NormalSTouch.DoPickTouchComplete(lastUnit);
            }
            else
            {
                lastUnit = HubDataUtil.Get_CurArmyUnit();
                if (lastUnit != null)
                {
                    NormalSTouch.DoUnPickTouchArmy(lastUnit);
                }
            }
        }
    }
}
