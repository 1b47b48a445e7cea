/*
 * Soldier attack state. On entry it picks a normal or strike attack, sets the controller's attack
 * limit and asks the action FSM to play the attack after the state's delay.
 */
using UnityEngine;

public class SAttackState : ISoldierState
{
    protected bool bStrikeAttack = false;
    protected SoldierState mState = SoldierState.ATTACK;

    public SAttackState(float delaytime, bool strikeAttack = false)
        : base(delaytime)
    {
        bStrikeAttack = strikeAttack;
    }

    public override void OnEnter()
    {
        base.OnEnter();

        // Strike is used only when the state was built as a strike and the controller is the
        // attacker. In that case mState reports STRIKE.
        ActionFSM.ActionState state = (bStrikeAttack && soldier.controller.isAttacker) ? ActionFSM.ActionState.Strike : ActionFSM.ActionState.Attack;
        mState = state == ActionFSM.ActionState.Strike ? SoldierState.STRIKE : SoldierState.ATTACK;

        int count = (state == ActionFSM.ActionState.Strike) ? 1 : soldier.controller.mInitAttackLimitCount;
        soldier.controller.mAttackLimitCount = count;

        if (soldier.parent.GetAttribute<FightAttribute>().armyType == CArmyType.Nuche)
        {
            soldier.actionFSM.SetAnimSpeed(3);
        }

        soldier.actionFSM.DoActionState(state, delaytime);
    }

    public override void OnExit()
    {
        base.OnExit();
    }

    public override void Execute()
    {
        base.Execute();
        // Undoes the triple speed set for Nuche units in OnEnter once the state machine executes
        // this state.
        soldier.actionFSM.SetAnimSpeed(soldier.actionFSM.normalAnimSpeed);
    }

    public override SoldierState state
    {
        get { return mState; }
    }
}
