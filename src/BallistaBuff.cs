/*
 * Sets ballista2AttackBuffFactor to the buff value over 100 and clears it on destroy.
 */
using UnityEngine;

public class BallistaBuff : BaseBuff
{
    public BallistaBuff(FightAttribute fa, Buff data) : base(fa, data)
    {
    }

    /// <summary>
    /// Left empty; this buff acts only through the factor set in UpdateAttributeValue.
    /// </summary>
    protected override void _Run()
    {
    }

    protected override void UpdateAttributeValue()
    {
        base.UpdateAttributeValue();
        this._fightAttribute.ballista2AttackBuffFactor = this._buff.val / 100f;
    }

    protected override void _RundDestroy()
    {
        base._RundDestroy();
        this._fightAttribute.ballista2AttackBuffFactor = 0;
    }

    protected override bool _IsValid()
    {
        if (base._IsValid() == false)
        {
            return false;
        }
        // Also requires nuqiVal of at least 1, so nuqiVal 0 makes the buff invalid even when the
        // base check passes.
        return this._fightAttribute.nuqiVal >= 1;
    }
}
