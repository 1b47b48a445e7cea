/*
 * Passes the buff value, as an int, to the attack-range buff and, for Gongjianshou units only, to
 * the added vision value; destroy sets both to 0.
 */
using UnityEngine;

public class AttackRanValBuff : BaseBuff
{
    public AttackRanValBuff(FightAttribute fa, Buff buff)
        : base(fa, buff)
    {
    }

    protected override void UpdateAttributeValue()
    {
        base.UpdateAttributeValue();
        this._fightAttribute.FlushAttackRanBuffVal((int)(this._buff.val));
        if (_fightAttribute.armyType == CArmyType.Gongjianshou)
        {
            _fightAttribute.FlushAddVisionVal((int)_buff.val);
        }
    }

    protected override void _RundDestroy()
    {
        base._RundDestroy();
        this._fightAttribute.FlushAttackRanBuffVal(0);
        // Only Gongjianshou units had vision raised, so only they get it cleared.
        if (_fightAttribute.armyType == CArmyType.Gongjianshou)
        {
            _fightAttribute.FlushAddVisionVal(0);
        }

    }
}
