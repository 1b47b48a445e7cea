// Stand-in for the Google Play services plug-in's sign-in: there is no Play service, so the connection stays
// disconnected.

public enum GPConnectionState { STATE_UNCONFIGURED, STATE_DISCONNECTED, STATE_CONNECTING, STATE_CONNECTED }

public class GooglePlayConnection
{
    public static GPConnectionState state { get; private set; } = GPConnectionState.STATE_DISCONNECTED;
}
