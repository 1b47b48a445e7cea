// Stand-in for the Google Play services plug-in's sign-in: there is no Play service on this device, so a connect()
// fails as the plug-in reports a missing service and the connection stays disconnected; disconnect() drops it.
using UnityEngine;

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnection
{
    static GooglePlayConnection s_Instance;

    public static GPConnectionState state { get; private set; } = GPConnectionState.STATE_DISCONNECTED;

    public static GooglePlayConnection instance => s_Instance ??= new GooglePlayConnection();

    public void connect()
    {
        state = GPConnectionState.STATE_DISCONNECTED;
        Debug.Log("[GooglePlay] connect failed: no Play service on this device");
    }

    public void disconnect()
    {
        state = GPConnectionState.STATE_DISCONNECTED;
        Debug.Log("[GooglePlay] disconnected");
    }
}
