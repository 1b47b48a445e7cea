namespace Construction
{
    public delegate void BuildAtOnceHandler(int hole_id);
    public delegate void BuildConstructHandler(int hole_id);
    public delegate void BuildSpeedupHandler(int hole_id);
    public delegate void BuildingUpgradeHandler(int hole_id);
    /// <summary>
    /// upgrade is true when an upgrade was cancelled, false for a construction.
    /// </summary>
    public delegate void BuildingCanelHandler(int hole_id, bool upgrade);
    /// <summary>
    /// Called when diamonds run short: lack is what is missing, cost the full price.
    /// </summary>
    public delegate void RequireDiamond(int lack, int cost);
    public delegate void TemplateFinish(TemplateTerrain template);
}
