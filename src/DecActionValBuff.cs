/// <summary>
/// 降低自身的speed
/// </summary>
public class DecActionValBuff : BaseBuff {
    public DecActionValBuff(FightAttribute fa, Buff buf) : base(fa, buf) {
    }

    protected override void UpdateAttributeValue() {
        base.UpdateAttributeValue();
        // Passes the buff value unscaled and leaves any clamping to FightAttribute.
        _fightAttribute.FlushLimitDecActionBuffVal(_buff.val);
    }

    protected override void _RundDestroy() {
        base._RundDestroy();
        // Flushing with 0 withdraws this buff's speed decrease after the base cleanup.
        _fightAttribute.FlushLimitDecActionBuffVal(0);
    }
}
