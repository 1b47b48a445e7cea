/*
 * Turns the buff value into an attack factor scaled down by 100, so val 15 sets
 * attackFactorBuffVal to 0.15; destroy resets it to 0.
 */
using UnityEngine;

public class AttackValBuff : BaseBuff
{
    public AttackValBuff(FightAttribute fa, Buff buff) : base(fa, buff)
    {
    }

    protected override void UpdateAttributeValue()
    {
        base.UpdateAttributeValue();
        this._fightAttribute.attackFactorBuffVal = this._buff.val / 100f;
    }

    protected override void _RundDestroy()
    {
        base._RundDestroy();
        this._fightAttribute.attackFactorBuffVal = 0;
    }
}
