using UnityEngine;

/// <summary>
/// The "waiting for the server" overlay: it shows once a request has been pending for the delay
/// given to StartLoading, and its collider keeps taps off the screen beneath while it is up.
/// </summary>
public class NetLoadingHandler : MonoBehaviour
{
    private static NetLoadingHandler instance;
    public bool loading = false;
    public bool shown = false;
    private bool colliderEnabled = true;
    private float showTime;
    private BoxCollider blocker;

    public static NetLoadingHandler Instance()
    {
        if (instance == null)
        {
            GameObject go = new GameObject("NetLoading");
            DontDestroyOnLoad(go);
            instance = go.AddComponent<NetLoadingHandler>();
            instance.blocker = go.AddComponent<BoxCollider>();
            instance.blocker.enabled = false;
        }
        return instance;
    }

    /// <summary>
    /// A second start while loading keeps the first one's time.
    /// </summary>
    public void StartLoading(float delay)
    {
        if (!loading)
        {
            loading = true;
            showTime = Time.realtimeSinceStartup + delay;
        }
    }

    public void EndLoading()
    {
        loading = false;
        Show(false);
    }

    public void EnableCollider(bool enable)
    {
        colliderEnabled = enable;
        blocker.enabled = shown && colliderEnabled;
    }

    void Update()
    {
        if (loading && !shown && Time.realtimeSinceStartup >= showTime)
        {
            Show(true);
        }
    }

    private void Show(bool show)
    {
        shown = show;
        blocker.enabled = shown && colliderEnabled;
    }
}
