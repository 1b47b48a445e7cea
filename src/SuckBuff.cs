/// <summary>
/// 吸魂buff
/// </summary>
public class SuckBuff : BaseBuff {
    public SuckBuff(FightAttribute fa, Buff buff) : base(fa, buff) {
    }

    protected override void UpdateAttributeValue() {
        base.UpdateAttributeValue();
        // damageAvoid stays true for as long as the buff is active.
        _fightAttribute.damageAvoid = true;
        // The value is treated as a percentage, so val 25 gives suckFactor 0.25.
        _fightAttribute.suckFactor = _buff.val / 100f;
    }

    protected override void _RundDestroy() {
        base._RundDestroy();
        // Both flags go back to their defaults, so no effect remains after destroy.
        _fightAttribute.damageAvoid = false;
        _fightAttribute.suckFactor = 0f;
    }
}
