/*
 * Plays the ActionFSM actions on this object for an idle model. Start schedules PlayIdleEx through
 * InvokeRepeatingEx with arguments 2 and 8. When the attack or IdleEx action ends, the FSM is sent
 * back to Idle, so the model rests between the repeated IdleEx plays.
 */
using UnityEngine;

/// <summary>
/// barrack model.
/// 兵营中兵种模型控制 GameObject
/// </summary>
/// <see cref="RecruitSystem.BarrackBuilding"/>
public class BarrackModel : BaseActionEvtController
{
    public void Start()
    {
        this.InvokeRepeatingEx(PlayIdleEx, 2, 8);
    }

    public override void OnAttackOverEvent()
    {
        base.OnAttackOverEvent();

        GetComponent<ActionFSM>().DoActionState(ActionFSM.ActionState.Idle, 0);
    }

    public override void OnIdleExOverEvent()
    {
        base.OnIdleExOverEvent();

        GetComponent<ActionFSM>().DoActionState(ActionFSM.ActionState.Idle, 0);
    }

    public void PlayIdleEx()
    {
        GetComponent<ActionFSM>().DoActionState(ActionFSM.ActionState.IdleEx, 0);
    }
}
