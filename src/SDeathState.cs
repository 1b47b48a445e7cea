/*
 * Puts a soldier into its death state: it marks the soldier dead, plays the death animation and
 * sound, removes it from the 3D director and returns its transform to the pool.
 */
using UnityEngine;

public class SDeathState : ISoldierState
{

    public SDeathState(float delaytime)
        : base(delaytime)
    {

    }

    public override void OnEnter()
    {
        base.OnEnter();

        // This is set even when the soldier has no transform, in which case nothing else happens.
        soldier.bRealforDeath = true;

        if (soldier.trans != null)
        {
            BaseBehavior behavior = soldier.parent.behavior;

            soldier.actionFSM.DoActionState(ActionFSM.ActionState.Death, delaytime);
            soldier.PlaySound(ArmyUtil.GetDeathSound(soldier.parent.behavior.GetAttribute<FightAttribute>().armyType), 0f, false);
            behavior.director3D.RemoveSolider(soldier);
            // Despawn waits three seconds past the animation delay, so a delay of 0.5 gives 3.5
            // seconds.
            Scene.GetPool().Despawn(soldier.trans, delaytime + 3, Scene.GetPool().transform);
        }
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
        get { return SoldierState.DEATH; }
    }

}
