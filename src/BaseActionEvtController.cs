using UnityEngine;

/// <summary>
/// Receives the animation events of a model. By default each event is passed on upwards to the
/// parent objects (the soldier's controller handles them there); a model that acts on its own
/// events overrides them.
/// </summary>
public class BaseActionEvtController : MonoBehaviour
{
    public virtual void OnAttackStartEvent() { Relay("OnAttackStartEvent"); }
    public virtual void OnAttackNotifyEnemyHurtedEvent() { Relay("OnAttackNotifyEnemyHurtedEvent"); }
    public virtual void OnAttackOverEvent() { Relay("OnAttackOverEvent"); }
    public virtual void OnIdleExOverEvent() { Relay("OnIdleExOverEvent"); }
    public virtual void OnRemoteAttackReleaseEvent() { Relay("OnRemoteAttackReleaseEvent"); }
    public virtual void OnHurtOverEvent() { Relay("OnHurtOverEvent"); }
    public virtual void DoAttackActionPerform() { Relay("DoAttackActionPerform"); }
    public virtual void DoBallisa2AttackPerfrom() { Relay("DoBallisa2AttackPerfrom"); }

    void Relay(string evt)
    {
        if (transform.parent != null)
        {
            transform.parent.SendMessageUpwards(evt, SendMessageOptions.DontRequireReceiver);
        }
    }
}
