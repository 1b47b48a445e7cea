using UnityEngine;

/// <summary>
/// Shows a web page over the game. The page opens in the device's browser; webView stands for
/// the open page until Close.
/// </summary>
public class UnityWeb : MonoBehaviour
{
    public GameObject webView;

    public void Open(string url, Rect rect)
    {
        webView = new GameObject("WebView " + url);
        webView.transform.parent = transform;
        Application.OpenURL(url);
    }

    public void Close()
    {
        Destroy(webView);
        webView = null;
    }
}
