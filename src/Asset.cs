using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The game's asset store: paths are relative to the Resources folder and keep their extension
/// ("Prefab/UI/Common/ModelDialog.prefab"). Every asset ships with the game, so a load is done
/// when the call returns and its callback has already run.
/// </summary>
public static class Asset
{
    private static Dictionary<string, Object> loaded = new Dictionary<string, Object>();

    public static void Load(string path, OnVoidHandler<Object> callback)
    {
        Object obj = Fetch(path, typeof(Object));
        if (obj == null)
        {
            LogDebug.LogError("asset not found: " + path);
        }
        if (callback != null)
        {
            callback(obj);
        }
    }

    /// <summary>
    /// Loads every path, then runs the callback once; Get returns each of them afterwards.
    /// </summary>
    public static void Load(List<string> paths, OnVoidHandler callback)
    {
        for (int i = 0; i < paths.Count; i++)
        {
            if (Fetch(paths[i], typeof(Object)) == null)
            {
                LogDebug.LogError("asset not found: " + paths[i]);
            }
        }
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Null when the path holds nothing of type T.
    /// </summary>
    public static T Get<T>(string path) where T : Object
    {
        return Fetch(path, typeof(T)) as T;
    }

    /// <summary>
    /// Registers the prefab with the pool, which makes its instances on demand (amount is the
    /// number a pool would keep ready).
    /// </summary>
    public static void AddPrefabTo(SpawnPool pool, GameObject prefab, int amount)
    {
        if (prefab != null)
        {
            pool.Add(prefab.transform);
        }
    }

    private static Object Fetch(string path, System.Type type)
    {
        Object obj;
        if (loaded.TryGetValue(path, out obj) && obj != null && type.IsInstanceOfType(obj))
        {
            return obj;
        }
        obj = Resources.Load(path, type);
        if (obj != null)
        {
            loaded[path] = obj;
        }
        return obj;
    }
}
