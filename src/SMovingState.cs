/*
 * Plays the Run animation and the army type's moving sound after the state's delay. The StopSound
 * call in OnExit is paired with this sound.
 */
using UnityEngine;

public class SMovingState : ISoldierState
{
    public SMovingState(float delaytime)
        : base(delaytime)
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

        soldier.actionFSM.DoActionState(ActionFSM.ActionState.Run, delaytime);
        soldier.PlaySound(ArmyUtil.GetMovingSound(soldier.parent.behavior.GetAttribute<FightAttribute>().armyType), delaytime, true);
    }

    public override void OnExit()
    {
        base.OnExit();

        soldier.StopSound(true);
    }

    public override void Execute()
    {
        base.Execute();
    }

    public override SoldierState state
    {
        get { return SoldierState.MOVING; }
    }

}
