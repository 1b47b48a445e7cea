/*
 * Completes a merge command. After DataMerge applies the merge, it restores the host unit's
 * outline and depletion state and destroys the operate panel. It then deactivates the executor and
 * notifies the command scheduler that the host actor is done.
 */
using UnityEngine;

/// <summary>
/// 玩家发动的合兵命令
/// 合并兵团命令执行器 与后台 MergeCommend.cs合作完成业务
/// </summary>
public class Unit3DMergeExecutor : BaseMergeExecutor
{
    public Unit3DMergeExecutor(ZentafenCommand command, float delaytime)
        : base(command, delaytime)
    {
        
    }

    protected override void DoMerge()
    {
		MergeCommand cmd = (MergeCommand)command;
		
        DataMerge(cmd);

        //30. 合并完成 执行合并兵团的过渡 收缩 表现
        ArmyUnit hostUnit = HubDataUtil.Get_ArmyUnit(cmd.actorID);
		hostUnit.behavior.ShowOutline();  //显示描边图
        // The depleted look is chosen when the host has no action left.
        hostUnit.behavior.DoDeplete(true, hostUnit.behavior.GetAttribute<FightAttribute>().curActionVal <= 0.0f);

		ArmyOperatePanel.DestroyPanel();
		
        InActiveExecutor();
		
        //执行完成通知dispatch中的队列 告知已执行完成，可以继续调度下一个兵团的行为
        ExecuteFinishNotifyCommandScheduler(cmd.actorID);
    }
}
