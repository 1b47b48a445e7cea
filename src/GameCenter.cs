/// <summary>
/// The platform's player account (Google Play games): sign-in and sign-out go to the Play
/// services' connection. No such service runs on this device, so the player is never signed in
/// and isBinded stays false.
/// </summary>
public class GameCenter : Singleton<GameCenter>
{
    public bool isBinded = false;

    public void Init()
    {
        isBinded = false;
        LogDebug.Log("platform sign-in: no service on this device");
    }

    public void Authenticate_Google()
    {
        GooglePlayConnection.instance.connect();
    }

    public void Disconnect_Google()
    {
        isBinded = false;
        GooglePlayConnection.instance.disconnect();
    }
}
