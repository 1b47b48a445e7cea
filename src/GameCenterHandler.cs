/// <summary>
/// The platform's achievement centre; none runs on this device, so calls are only logged.
/// </summary>
public static class GameCenterHandler
{
    public static void Enter()
    {
        LogDebug.Log("game center: no service on this device");
    }

    public static void UnlockAchievement(int id)
    {
        LogDebug.Log("game center: achievement " + id + " not reported, no service on this device");
    }
}
