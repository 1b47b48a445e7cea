/// <summary>
/// 新手等级表
/// </summary>
public class Newbe_Level
{
    public static readonly string level = "level";
    /// <summary>
    /// Column key for the hurt value stored in each level row.
    /// </summary>
    public static readonly string hurt_val = "hurt_val";
}
