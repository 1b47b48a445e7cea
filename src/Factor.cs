/// <summary>
/// The AI's weighting factors, read from the battle tuning (CaculatorConf).
/// </summary>
public class Factor
{
    public static float StrengthFactor(ForceType fType)
    {
        return CaculatorConf.StrengthFactor(fType);
    }

    public static float ActionFactor(ForceType fType)
    {
        return CaculatorConf.ActionFactor(fType);
    }

    public static float EliteFactor()
    {
        return CaculatorConf.eliteFactor;
    }

    public static float RefrainFactor()
    {
        return CaculatorConf.refrainFactor;
    }

    /// <summary>
    /// The priority of a target; the priority_factor table is keyed by force type only.
    /// </summary>
    public static float PriorityFactorEx(ForceType fType, CArmyType armyType)
    {
        return CaculatorConf.PriorityFactor(fType);
    }
}
