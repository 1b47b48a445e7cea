/*
 * A soldier state that, on entry, starts the IdleEx action after delaytime and reports itself as
 * IDLEEX.
 */
using UnityEngine;

public class SIdleExState : ISoldierState
{
    public SIdleExState(float delaytime)
        : base(delaytime)
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

        soldier.actionFSM.DoActionState(ActionFSM.ActionState.IdleEx, delaytime);
    }

    public override SoldierState state
    {
        get { return SoldierState.IDLEEX; }
    }

}
