/// <summary>
/// 攻速增加
/// </summary>
public class IncActionValBuff : BaseBuff {
    public IncActionValBuff(FightAttribute fa, Buff buf) : base(fa, buf) {
    }

    protected override void UpdateAttributeValue() {
        base.UpdateAttributeValue();
        // Passes the buff value unscaled and leaves any clamping to FightAttribute.
        _fightAttribute.FlushLimitIncActionBuffVal(_buff.val);
    }

    protected override void _RundDestroy() {
        base._RundDestroy();
        // Flushing with 0 withdraws this buff's speed increase after the base cleanup.
        _fightAttribute.FlushLimitIncActionBuffVal(0);
    }
}
