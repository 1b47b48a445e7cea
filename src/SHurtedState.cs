/*
 * Plays the hurt animation and hurt sound for a soldier, but only when it has a transform. Both
 * use the state's delay, so they start together.
 */
using UnityEngine;

public class SHurtedState : ISoldierState
{
    public SHurtedState(float delaytime)
        : base(delaytime)
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

        if(soldier.trans != null)
            soldier.actionFSM.DoActionState(ActionFSM.ActionState.Hurted, delaytime);

        if(soldier.trans != null)
            soldier.PlaySound(ArmyUtil.GetHurtSound(soldier.parent.behavior.GetAttribute<FightAttribute>().armyType), delaytime, false);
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
        get { return SoldierState.HURTED; }
    }

}
