/*
 * Switches a soldier to the Idle animation after the state's delay.
 */
using UnityEngine;

public class SIdleState : ISoldierState
{
    public SIdleState(float delaytime)
        : base(delaytime)
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

        if (soldier.parent.GetAttribute<FightAttribute>().armyType == CArmyType.Nuche)
        {
            //进行连弩攻击状态，不能执行此操作
            Ballista2Behavior behavior = soldier.parent.behavior as Ballista2Behavior;

            // While the Ballista2 behavior reports IsDoing, entering this state leaves the action
            // FSM as it is, so the current animation keeps running.
            if(behavior.IsDoing())
            {
                return;
            }
        }

        soldier.actionFSM.DoActionState(ActionFSM.ActionState.Idle, delaytime);
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void Execute()
    {
        base.Execute();
    }

    public override SoldierState state
    {
        get { return SoldierState.IDLE; }
    }

}
