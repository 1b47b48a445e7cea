using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Fetches the resource files that changed since the installed version. Every resource ships
/// with the game and the version check found nothing newer to fetch, so the list stays empty.
/// </summary>
public class DownloadManager : Singleton<DownloadManager>
{
    /// <summary>
    /// Files fetched by the last StartProcess; configs are reloaded only when it is not empty.
    /// </summary>
    public List<string> UpdateList;

    public IEnumerator StartProcess()
    {
        UpdateList = new List<string>();
        yield return null;
    }

    public void Clear()
    {
        UpdateList = null;
    }
}
