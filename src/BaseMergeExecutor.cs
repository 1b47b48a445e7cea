/*
 * Merges one army into another. When the base executor accepts the command, DataMerge folds the
 * source unit into the destination, adding its merge data, life, action cost and rage. It then
 * turns off the source's view, destroys the source, focuses the camera, plays sound and effect,
 * and raises EVENT_ARMY_MERGE. DoMerge then destroys the operate panel, deactivates the executor
 * and notifies the scheduler with the actor ID.
 */
using System;
using  System.Collections;
using UnityEngine;
using  PlaneHexMap;

public class BaseMergeExecutor : CmdExecutor
{
    public BaseMergeExecutor(ZentafenCommand command,float delaytime):base(command,delaytime)
    {
        
    }

    public override bool Execute()
    {
        if (base.Execute())
        {
            DoMerge();
            return true;
        }
        return false;
    }

    protected virtual void DoMerge()
    {
        MergeCommand moveCommand = (MergeCommand)this.command;
        DataMerge(moveCommand);
        ArmyOperatePanel.DestroyPanel();
        InActiveExecutor();
        ExecuteFinishNotifyCommandScheduler(moveCommand.actorID);
    }

    /// <summary>
    /// Both the source and the destination must still exist for the merge to run.
    /// </summary>
    protected void DataMerge(MergeCommand mCommand)
    {
        ArmyUnit dstUnit = HubDataUtil.Get_ArmyUnit(mCommand.actorID);
        ArmyUnit srcUnit = HubDataUtil.Get_ArmyUnit(mCommand.srcUnitID);
        if (dstUnit != null && srcUnit != null)
        {
            ComAttribute srcComAttr = srcUnit.behavior.GetAttribute<ComAttribute>();
            FightAttribute srcFgtAttr = srcUnit.behavior.GetAttribute<FightAttribute>();
            ComAttribute dstComAttr=dstUnit.behavior.GetAttribute<ComAttribute>();
            FightAttribute dstFgtAttr = dstUnit.behavior.GetAttribute<FightAttribute>();
            // The count passed to DoMerge below is this list's length, so the merge entry must be
            // added first.
            dstFgtAttr.lstMergeDatas.Add(ArmyUtil.GetMergeForce(srcUnit));
            dstUnit.behavior.UpdateLife(mCommand.additionalLife);
            dstUnit.behavior.UpdateAction(-mCommand.actionCost);
            dstUnit.behavior.UpdateNuqiVal(srcFgtAttr.nuqiVal);
            // The source's field of view is switched off (last argument false) using its current
            // vision before the source is destroyed.
            ISetter.Setter().Set_ArmyUnitFieldsofViewOnBehavior(srcComAttr,srcFgtAttr, srcFgtAttr.curVision, false);
            srcUnit.Destroy(0, false, true, false);
            BattleViewController.ForcusTo(dstUnit.behavior, 0.2f);
            AudioManager.Play(ArmyUtil.GetMergeSound(dstFgtAttr.armyType));
            Vector3 vMergeEff = new Vector3(dstUnit.behavior.transform.position.x,0,dstUnit.behavior.transform.position.z);
            BattleEffectManager.Instance().PlayEff("heti", vMergeEff, 1.0f, 0, 1.4f);
            dstUnit.behavior.DoMerge(dstFgtAttr.lstMergeDatas.Count, mCommand.additionalLife);
            ((FightUnitBehavior)dstUnit.behavior).UpdateBuff(mCommand.GetBuffs(dstComAttr.clientID));
            // The event carries the source as unitID1 and templateID1, and the destination as
            // unitID2 and templateID2.
            Hashtable table = new Hashtable();
            table.Add("unitID1", mCommand.srcUnitID);
            table.Add("unitID2", mCommand.actorID);
            table.Add("templateID1", srcComAttr.tempID);
            table.Add("templateID2", dstComAttr.tempID);
            EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)Game_Event.EVENT_ARMY_MERGE, table));
        }
    }
}
