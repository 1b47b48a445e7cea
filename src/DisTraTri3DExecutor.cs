

/******************************************************************************************/
/// <summary>
/// 发现三角 到达
/// </summary>
public class DisTraTri3DExecutor : CmdExecutor
{
    /// <summary>
    /// Resolved once in the constructor from the command's actorID.
    /// </summary>
    BaseBehavior behavior;

    public DisTraTri3DExecutor(ZentafenCommand command)
        : base(command, 0)
    {
        behavior = HubDataUtil.Get_ArmyUnit(command.actorID).behavior;
    }

    public override bool Execute()
    {
        if (base.Execute())
        {

            DisTraTriCommand c = command as DisTraTriCommand;

			// 计算能力值前,先减去消耗值
			behavior.UpdateAction(-c.actionVal);

            // The callback first finishes the executor and notifies the scheduler. It then
            // refreshes the move range, sets the depletion state and updates the labels, unless
            // the command was dismantled.
            new NodeDiscoverPowerExecutor(behavior, c.lstTridatas, ()=>
            {
                //结束状态
                ExecuteFinishCallback();
                InActiveExecutor();
                ExecuteFinishNotifyCommandScheduler(command.actorID);



                if (command.IsDismantle()) return;

                //显示正确的移动范围
                behavior.ShowMoveRange();

                // At or below zero action value, the unit is shown as depleted.
                bool deplete = behavior.GetAttribute<FightAttribute>().curActionVal <= 0;
                if (deplete)
                {
                    behavior.DoDeplete(true, deplete);
                }

                behavior.TickShowCliGlobal(true);
                (behavior as FightUnitBehavior).ShowMounterTextOnTerrain();

            }).Execute();
            return true;
        }
        return false;
    }
}
