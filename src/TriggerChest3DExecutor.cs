/*
 * Triggers a treasure chest for the acting unit. It removes the chest from its hex, applies the
 * chest's life effect, deducts the command's action cost and plays the matching buff effect. When
 * the effect finishes, a trigger that isn't a dismantle refreshes move range, depletion state and
 * task text, hiding the operate panel if no action is left. The trigger finish callback then runs
 * in every case.
 */
using UnityEngine;

//触发宝箱
public class TriggerChest3DExecutor : BaseTriggerTrapExecutor
{
	public TriggerChest3DExecutor(ZentafenCommand command)
        : base(command)
	{	
	}

	public override bool Execute ()
	{
		if(base.Execute())
		{
			TraTriCommand tcmd = command as TraTriCommand;
			
           	//清理地图数据
            PlaneHexMap.HexNode targetNode = WorldUtil.GetHexNode(tcmd.data.mIdx);
            PlaneHexMap.WorldChestUtil.RemoveChest(targetNode);
			
			BaseBehavior behaviorHit = HubDataUtil.Get_ArmyUnit(tcmd.actorID).behavior;
			
			//效果值数据生效处理
			behaviorHit.UpdateLife((int)tcmd.data.GetRealInfluence());
			// actionVal is negated, so a positive cost lowers the unit's action.
			behaviorHit.UpdateAction(-tcmd.actionVal);
			
			//表现
			BuffCreator.Create(behaviorHit, tcmd.data).Play(delegate()
			{
				//分解秘术宝箱不生效 单位立刻消失.....
				if(!tcmd.IsDismantle())
				{
					FightAttribute atkFig = behaviorHit.GetAttribute<FightAttribute>();
					behaviorHit.ShowMoveRange();
					behaviorHit.DoDeplete(true, atkFig.curActionVal <= 0.0f);
					behaviorHit.TickShowCliGlobal(true);
					
			        //显示军团任务
			        ((FightUnitBehavior)behaviorHit).ShowMounterTextOnTerrain();
					
		            //行动力为0时 隐藏操作菜单
		            if (atkFig.curActionVal <= 0.0f)
		            {
		                ArmyOperatePanel.HidePanel(0.0f);
		            }
				}
				
				OnFinishTriggerCallback();
			});
			
			return true;
		}
		
		return false;
	}
}
