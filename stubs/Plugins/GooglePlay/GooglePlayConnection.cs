// Stand-in for the Google Play services plug-in's sign-in: there is no Play service, so the connection stays
// disconnected until connect() is called (which then connects at once) and drops again on disconnect().
using UnityEngine;

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnection
{
    static GooglePlayConnection s_Instance;

    public static GPConnectionState state { get; private set; } = GPConnectionState.STATE_DISCONNECTED;

    public static GooglePlayConnection instance => s_Instance ??= new GooglePlayConnection();

    public void connect()
    {
        state = GPConnectionState.STATE_CONNECTED;
        Debug.Log("[GooglePlay] connected");
    }

    public void disconnect()
    {
        state = GPConnectionState.STATE_DISCONNECTED;
        Debug.Log("[GooglePlay] disconnected");
    }
}
