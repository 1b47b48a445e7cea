using System.IO;
using UnityEngine;

/// <summary>
/// Opens the asset store before anything is loaded from it. The store is the Resources folder
/// shipped with the game, so it is ready once that folder is found.
/// </summary>
public class AssetManager : Singleton<AssetManager>
{
    public bool isReady = false;

    public void StartProcess()
    {
        isReady = Directory.Exists(Application.dataPath);
        if (!isReady)
        {
            LogDebug.LogError("asset folder missing: " + Application.dataPath);
        }
    }
}
