/// <summary>
/// Sets nuQiInceFactor to the buff value over 100 (val 30 gives 0.3) after the base update, and
/// resets it to 0 on destroy.
/// </summary>
public class AngerIncValBuff : BaseBuff
{
    public AngerIncValBuff(FightAttribute fa, Buff buff) : base(fa, buff)
    {
    }

    protected override void UpdateAttributeValue()
    {
        base.UpdateAttributeValue();
        this._fightAttribute.nuQiInceFactor = this._buff.val / 100f;
    }

    protected override void _RundDestroy()
    {
        base._RundDestroy();
        this._fightAttribute.nuQiInceFactor = 0;
    }
}
