/*
 * Triggers a powder keg. It removes the keg from its hex, applies the blast's life change and
 * action cost to the triggering unit, gives the same life change to each listed AOE unit, and
 * plays the keg buff. When the buff ends, vision is updated. A destroyed unit is removed; a
 * surviving unit's move range, depletion and panel state are refreshed unless the command is a
 * dismantle.
 */
using UnityEngine;
using System.Collections.Generic;


//触发火药桶
public class TriggerPowderKeg3DExecutor : BaseTriggerTrapExecutor
{
	private BaseBehavior behaviorHit;
	public TriggerPowderKeg3DExecutor(ZentafenCommand command)
        : base(command)
	{	
		// The triggering unit is looked up once, at construction, and reused in Execute and in the
		// finish callback.
		behaviorHit = HubDataUtil.Get_ArmyUnit(command.actorID).behavior;
	}

	public override bool Execute ()
	{
		if(base.Execute())
		{
			TraTriCommand tcmd = command as TraTriCommand;
			
			//清理地图数据
            PlaneHexMap.HexNode targetNode = WorldUtil.GetHexNode(tcmd.data.mIdx);
            PlaneHexMap.WorldPowerKegUtil.RemovePowerKeg(targetNode);
			
			//是否的拆除逻辑
			bool bIsDisarmAble = behaviorHit.GetAttribute<FightAttribute>().IsDistarmEnable();
			
			//效果值数据生效处理
			behaviorHit.UpdateLife((int)tcmd.data.GetRealInfluence());
			behaviorHit.UpdateAction(-tcmd.actionVal);
			behaviorHit.IncsDisarmCounter();
			
			BureTriData data = tcmd.data as BureTriData;
			List<int> lstIds = data.GetTriAoeUnits();
			for(int i=0; lstIds != null && i<lstIds.Count; i++)
			{
				ArmyUnit iUnit = HubDataUtil.Get_ArmyUnit(lstIds[i]);
				if(iUnit != null)
				{
					// Each AOE unit takes the same influence value as the triggering unit; IDs
					// with no unit are skipped.
					int iVal = (int)tcmd.data.GetRealInfluence();
					iUnit.behavior.UpdateLife(iVal);
					iUnit.behavior.UpdateLifeBar(iVal, false);
				}
			}
			
			BureBuff buff = BuffCreator.Create(behaviorHit, tcmd.data) as BureBuff;
			buff.SetDisarmEnable(bIsDisarmAble);
			buff.Play(OnFinishTriggerCallback);
			
			return true;
		}
		
		return false;
	}
	
	protected override void OnFinishTriggerCallback()
	{
        ComAttribute attribute = behaviorHit.GetAttribute<ComAttribute>();
        FightAttribute fig = behaviorHit.GetAttribute<FightAttribute>();

        // Vision is shown only while the unit is not destroyed.
        ISetter.Setter().Set_ArmyUnitFieldsofViewOnBehavior(attribute, fig, fig.curVision, !behaviorHit.IsDestroied(), 0.0f);
		
		base.OnFinishTriggerCallback();
		
    	if (behaviorHit.IsDestroied())
        {
			behaviorHit.Destroy(false, 0.0f, true);
        }
		else
		{
			if(command.IsDismantle())
			{
				return;
			}
			
			behaviorHit.ShowMoveRange();
			bool bActionIs0 = fig.curActionVal <= 0.0f;
			// DoDeplete runs here only when action is at or below zero.
			if(bActionIs0)
			{
				behaviorHit.DoDeplete(true, bActionIs0);
			}
			
			behaviorHit.TickShowCliGlobal(true);
			
	        //显示军团任务
	        ((FightUnitBehavior)behaviorHit).ShowMounterTextOnTerrain();
			
            //行动力为0时 隐藏操作菜单
            if (fig.curActionVal <= 0.0f)
            {
                ArmyOperatePanel.HidePanel(0.0f);
            }
		}
	}
}
