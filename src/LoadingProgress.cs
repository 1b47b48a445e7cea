/// <summary>
/// Flags shared by the loading screen and the start: stop ends the loading screen's progress
/// once the game takes over the screen; needWaitStart holds the start sequence back while set.
/// </summary>
public static class LoadingProgress
{
    public static bool stop = false;
    public static bool needWaitStart = false;
}
