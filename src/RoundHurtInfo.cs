/// <summary>
/// Damage total for one round; UpdateRoundHurtInfo adds another record's damage only when the round
/// indices match, so 30 plus 12 in the same round gives 42.
/// </summary>
public class RoundHurtInfo
{
    public float hurtAttakValue;
    public int roundIndex = 1;

    public RoundHurtInfo(int iRoundIndex, float hurtValue)
    {
        roundIndex = iRoundIndex;
        hurtAttakValue = hurtValue;
    }

    public void UpdateRoundHurtInfo(RoundHurtInfo info)
    {
        if (roundIndex == info.roundIndex)
        {
            hurtAttakValue += info.hurtAttakValue;
        }
    }
}
