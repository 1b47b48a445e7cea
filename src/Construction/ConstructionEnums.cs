namespace Construction
{
    /// <summary>
    /// Result codes of ConstructionExclusion.MaySettle: NoMutex lets the object settle, the others
    /// name what blocks the cell.
    /// </summary>
    public enum MutexType
    {
        NoMutex = -1,
        BirthPlace = 1,
        SameObject = 2,
        Mutex = 4,
        InvalidHex = 5
    }

    /// <summary>
    /// Building menu buttons; the names are the sprite names MenuPanel sets and reads back.
    /// </summary>
    public enum PanelBtn
    {
        cancel,
        detail,
        speedup,
        upgrade_arrow
    }

    /// <summary>
    /// How many of the three menu buttons are shown.
    /// </summary>
    public enum MenuStyle
    {
        OneBtn,
        TwoBtn,
        ThreeBtn
    }
}
