/*
 * A soldier state that, on entry, starts the Defense action after delaytime and reports itself as
 * DEFENCE.
 */
using UnityEngine;

public class SDefenceState : ISoldierState
{
    public SDefenceState(float delaytime)
        : base(delaytime)
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

        soldier.actionFSM.DoActionState(ActionFSM.ActionState.Defense, delaytime);
    }

    public override SoldierState state
    {
        get { return SoldierState.DEFENCE; }
    }

}
