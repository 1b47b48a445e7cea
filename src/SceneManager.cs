/*
 * Loads one scene at a time as a coroutine and drives the callbacks on the Scene object and on its
 * own events. Run starts Load and returns the scene at once. Load waits a frame, quits the
 * previous scene, then moves the new one through Begin, Loading, Wait and End. Progress of 0.1,
 * 0.6 and 1 is reported through OnLoadingEvent. The static isLoading stays true from that first
 * frame until End, and Clean stops any load in progress and forgets both scenes.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Runs the scene switches one after another and tells the loading panel how far they are.
/// </summary>
public class SceneManager : Singleton<SceneManager>
{
    /// <summary>
    /// Static, so every instance shares it. Load sets it and clears it at End, and Clean clears it
    /// when a load is stopped.
    /// </summary>
    public static bool isLoading = false;
    public Scene curScene;
    public Scene lastScene;
    /// <summary>
    /// The game's scenes in build order; the guide finds its way between scenes by these indexes.
    /// </summary>
    public List<string> sceneNameList = new List<string>();

    public event OnVoidHandler OnLoadedEvent;
    public event OnVoidHandler<float> OnLoadingEvent;
    public event OnVoidHandler<string> OnTipEvent;

    public IEnumerator StartProcess()
    {
        // Index 0 is the loading scene; the other names come from the scene handlers.
        sceneNameList = new List<string>
        {
            "Loading", MajorCitySceneHandler.sceneName, WorldSceneHandler.sceneName, BattleSceneHandler.sceneName,
            ResIslandSceneHandler.sceneName, BattleEditorSceneHandler.sceneName
        };
        Scene.GetPool();
        yield return null;
    }

    public Scene Run(Scene scene)
    {
        StartCoroutine(Load(scene));
        return scene;
    }

    /// <summary>
    /// Quits the current scene and forgets it (before a new login).
    /// </summary>
    public void Clean()
    {
        StopAllCoroutines();
        isLoading = false;
        // The current scene's quit event fires before both references are cleared; no quit event
        // fires for lastScene.
        if (curScene != null && curScene.onQuitEvent != null)
        {
            curScene.onQuitEvent(curScene);
        }
        curScene = null;
        lastScene = null;
    }

    private IEnumerator Load(Scene scene)
    {
        // The caller sets the scene's events after Run returns.
        yield return null;
        isLoading = true;
        lastScene = curScene;
        // The previous scene quits before the new scene's Begin state and its begin event.
        if (lastScene != null && lastScene.onQuitEvent != null)
        {
            lastScene.onQuitEvent(lastScene);
        }
        curScene = scene;
        scene.state = Scene.LoadState.Begin;
        Progress(0.1f);
        // An empty tip raises no tip event.
        if (scene.loadingTip == null || scene.loadingTip.Length > 0)
        {
            if (OnTipEvent != null)
            {
                OnTipEvent(scene.loadingTip);
            }
        }
        if (scene.onBeginEvent != null)
        {
            scene.onBeginEvent(scene);
        }

        scene.state = Scene.LoadState.Loading;
        if (scene.isAsync)
        {
            // An async load resumes only when the level has loaded; a synchronous load waits one
            // frame after LoadLevel.
            yield return Application.LoadLevelAsync(scene.SceneName);
        }
        else
        {
            Application.LoadLevel(scene.SceneName);
            yield return null;
        }
        Progress(0.6f);

        scene.state = Scene.LoadState.Wait;
        if (scene.onWaitEvent != null)
        {
            // The wait event is a coroutine that runs to its end before progress reaches 1.
            yield return StartCoroutine(scene.onWaitEvent());
        }
        Progress(1f);

        scene.state = Scene.LoadState.End;
        // isLoading clears before the loaded callbacks run, so any code they start sees no load in
        // progress.
        isLoading = false;
        LogDebug.Log("scene loaded: " + scene.SceneName);
        if (scene.onLoadedEvent != null)
        {
            scene.onLoadedEvent(scene);
        }
        if (OnLoadedEvent != null)
        {
            OnLoadedEvent();
        }
        // Unused assets are released only when the scene asks for it, after all loaded callbacks.
        if (scene.unloadAssets)
        {
            Resources.UnloadUnusedAssets();
        }
    }

    private void Progress(float percent)
    {
        if (OnLoadingEvent != null)
        {
            OnLoadingEvent(percent);
        }
    }
}
