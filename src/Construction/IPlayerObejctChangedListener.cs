namespace Construction
{
    /// <summary>
    /// Told by ConstructionEventManager when a player object moves to another cell or changes its
    /// object id.
    /// </summary>
    public interface IPlayerObejctChangedListener
    {
        void ChangeGridIdx(int instance, int grid_idx);
        void ChangeObjectId(int instance, int object_id);
    }

    /// <summary>
    /// Listener list kept by ConstructionEventManager for template objects.
    /// </summary>
    public interface ITemplateObjectChangedListener
    {
    }
}
