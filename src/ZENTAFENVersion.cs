/// <summary>
/// The installed build's version, read from the "version" resource: the app version shown to
/// the player, the version of its resource files (compared with the server's) and the protocol
/// version sent at login.
/// </summary>
public class ZENTAFENVersion
{
    public string version;
    public int resource;
    public int protocol;
    public string channel;
}
