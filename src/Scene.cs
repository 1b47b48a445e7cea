using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One scene the game switches to by name. A scene handler sets the events right after Run; the
/// load starts on the next frame: the last scene quits, onBeginEvent, the level loads, onWaitEvent
/// runs to its end, then onLoadedEvent (SceneManager drives it).
/// </summary>
public class Scene
{
    public enum LoadState
    {
        None,
        Begin,
        Loading,
        Wait,
        End,
    }

    /// <summary>
    /// DefaultUI shows the loading panel during the switch; None shows nothing.
    /// </summary>
    public enum UIType
    {
        None,
        DefaultUI,
    }

    public const string PoolName = "Global";
    private const string PoolPrefabRoot = "Prefab/Pool";
    private static GameObject handlerRoot;

    public string SceneName;
    public LoadState state = LoadState.None;
    public bool isAsync = false;
    public bool unloadAssets = false;
    /// <summary>
    /// Null lets the loading panel pick a random tip; empty shows no tip.
    /// </summary>
    public string loadingTip;
    public OnVoidHandler<Scene> onBeginEvent;
    public Func<IEnumerator> onWaitEvent;
    public OnVoidHandler<Scene> onLoadedEvent;
    public OnVoidHandler<Scene> onQuitEvent;

    public Scene(string sceneName, bool unloadAssets)
    {
        SceneName = sceneName;
        this.unloadAssets = unloadAssets;
    }

    public void SetAsync(bool async)
    {
        isAsync = async;
    }

    public void SetLoadingTip(string tip)
    {
        loadingTip = tip;
    }

    public void ClearHandler()
    {
        onBeginEvent = null;
        onWaitEvent = null;
        onLoadedEvent = null;
        onQuitEvent = null;
    }

    /// <summary>
    /// The pool shared by all scenes (made on first use if no scene holds it), stocked with every
    /// prefab under Prefab/Pool.
    /// </summary>
    public static SpawnPool GetPool()
    {
        SpawnPool pool;
        if (!PoolManager.Pools.TryGetValue(PoolName, out pool) || pool == null)
        {
            pool = PoolManager.Pools.Create(PoolName);
            UnityEngine.Object.DontDestroyOnLoad(pool.gameObject);
        }
        if (pool.prefabs.Count == 0)
        {
            GameObject[] prefabs = Resources.LoadAll<GameObject>(PoolPrefabRoot);
            for (int i = 0; i < prefabs.Length; i++)
            {
                pool.Add(prefabs[i].transform);
            }
        }
        return pool;
    }

    public static GameObject SpawnPoolItem(string name)
    {
        Transform t = GetPool().Spawn(name);
        return t != null ? t.gameObject : null;
    }

    public static void DespawnPoolItem(Transform t)
    {
        GetPool().Despawn(t);
    }

    public static Scene Run(string sceneName, bool unloadAssets)
    {
        return Singleton<SceneManager>.Instance.Run(new Scene(sceneName, unloadAssets));
    }

    public static Scene GetCurScene()
    {
        return Singleton<SceneManager>.Instance.curScene;
    }

    public static void ShowUI(OnVoidHandler callback, UIType type)
    {
        GetPool();
        if (type == UIType.DefaultUI)
        {
            UILoading.ShowUI(callback);
        }
        else if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// The scene handler of type T, kept on an object that lives through the switch; a handler
    /// removes itself when its scene quits.
    /// </summary>
    public static T GetHandler<T>() where T : Component
    {
        if (handlerRoot == null)
        {
            handlerRoot = new GameObject("SceneHandler");
            UnityEngine.Object.DontDestroyOnLoad(handlerRoot);
        }
        T handler = handlerRoot.GetComponent<T>();
        if (handler == null)
        {
            handler = handlerRoot.AddComponent<T>();
        }
        return handler;
    }
}
