// 投石机攻击buff
public class CatapultBuff : BaseBuff {
    public CatapultBuff(FightAttribute fa, Buff data) : base(fa, data) {
    }

    /// <summary>
    /// Empty on purpose: this buff has no per-run effect and works only through
    /// catapultAttackFactor.
    /// </summary>
    protected override void _Run() {

    }

    protected override void UpdateAttributeValue() {
        base.UpdateAttributeValue();
        // The buff value is copied unscaled, and destroy resets it to 0.
        _fightAttribute.catapultAttackFactor = _buff.val;
    }

    protected override void _RundDestroy() {
        base._RundDestroy();
        _fightAttribute.catapultAttackFactor = 0f;
    }

    protected override bool _IsValid() {
        if (base._IsValid()) {
            // Needs nuqiVal of at least 1, so 0.9 makes the buff invalid even when the base check
            // passes.
            return _fightAttribute.nuqiVal >= 1f;
        }
        return false;
    }
}
