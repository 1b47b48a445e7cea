namespace UIFramework
{
    /// <summary>
    /// What a window can be told to do by the window manager.
    /// </summary>
    public interface IWindowHanlder
    {
        void Show();
        void Hide();
    }

    /// <summary>
    /// HideOthers hides every other window when this one is shown.
    /// </summary>
    public enum WindowShowMode
    {
        Normal,
        HideOthers,
    }

    /// <summary>
    /// Whether a window blocks the input to the windows under it.
    /// </summary>
    public enum WindowModal
    {
        None,
        Modal,
    }
}
