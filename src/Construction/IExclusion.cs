namespace Construction
{
    /// <summary>
    /// Marks a placement rule set; ConstructionExclusion is the city's.
    /// </summary>
    public interface IExclusion
    {
    }
}
