namespace Planet
{
    /// <summary>
    /// Kind of battle an island gives, set from its enemy type when the world data is parsed
    /// (DataManager.ParseIsland). Saved in reports as its number, so the order is kept.
    /// </summary>
    public enum BattleType
    {
        PVE,
        PVP,
        ResIsland,
        ResIslandOwn,
        BT_Level = PVE,
    }
}
