/// <summary>
/// The retreat states under the names the move code uses; the values are AIController's.
/// </summary>
public static class AIRetreat
{
    public const AIController.EmRetreatStrategy Retreate = AIController.EmRetreatStrategy.Retreate;
    public const AIController.EmRetreatStrategy RunAway = AIController.EmRetreatStrategy.RunAway;
}

public static class EnumRetreatStrategy
{
    public const AIController.EmRetreatStrategy UNKNOWN = AIController.EmRetreatStrategy.UNKNOWN;
}
