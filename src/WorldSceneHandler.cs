/*
 * Enters the world planet scene. Run refuses re-entry while isRuninng is set and starts Exec as a
 * Task. Exec sends the world data requests behind a loading screen and waits until the net wait
 * queue has no references left. It then loads the scene asynchronously. LoadedEventHandler clears
 * the flag and sets up the planet, fog system and chest mining. QuitEventHandler resets chest
 * mining.
 */
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using UnityEngine;
using GameConfigs;
using Planet;

public class WorldSceneHandler : MonoBehaviour
{
	public const string sceneName = "WorldPlanet";
    public static bool viewWorld = false;
	// 是否正在跳转，下次再启动的时，重置为false
	public static bool isRuninng;
	
	public static void Run(bool view = false)
    {
		if (isRuninng == true)
			return;

		isRuninng = true;
		viewWorld = view;
		new Task (Exec (), false, true);
	}
	static IEnumerator Exec()
	{
		LogDebug.Log("=========================>>> WorldSceneHandler");

		// 进入此场景会刷新数据，所以先请求良好的等待列队
		NetWaitQueue.shareNetWaitQueue.Clear();

		NetLoadingHandler.Instance ().StartLoading (1f);
		GetNetData ();
		// Waits one frame at a time. If the connection drops, it clears isRuninng and stops before
		// the scene loads, so Run can be called again.
		while (NetWaitQueue.shareNetWaitQueue.HasRef()) 
		{
			if(Game.Instance.isConnected == false){
				isRuninng = false;
				yield break;
			}
			yield return null;
		}
		NetLoadingHandler.Instance ().EndLoading();

        Scene.ShowUI(delegate
        {
            WorldSceneHandler cb = Scene.GetHandler<WorldSceneHandler>();

            Scene curScene = Scene.Run(WorldSceneHandler.sceneName, true);
            curScene.SetAsync(true);

            curScene.onBeginEvent = cb.BeginEventHandler;
            curScene.onLoadedEvent = cb.LoadedEventHandler;
            curScene.onQuitEvent = cb.QuitEventHandler;
        }, Scene.UIType.DefaultUI);
    }

    static void GetNetData ()
    {
        DataManager.Instance ().GetWorldData ();
        DataManager.Instance ().GetWorldFog ();
        DataManager.Instance ().GetPreFightIsland ();
        DataManager.Instance().GetPlanetMilitaryCount();
        DataManager.Instance().GetPlanetMilitaryUnRead();
    }

	void Awake() {
	}
	
	public void BeginEventHandler(Scene curScene) {
	}
	
	public void LoadedEventHandler(Scene curScene) {
		// The transition is complete here, so clearing the flag lets the next Run go ahead.
		isRuninng = false;
		TouchesHandler.enablePanel = true;
		
		
		Stopwatch watch = new Stopwatch();
		watch.Reset();
		watch.Start();

        var root = NGUITools.GetUIRoot().gameObject;
        GameObject player_info = Scene.GetPool().Spawn("PlayerInfo", root.transform).gameObject;
        player_info.transform.localScale = Vector3.one;

        AudioManager.Load(WorldSceneHandler.sceneName);
        AudioManager.PlaySceneMusic(WorldSceneHandler.sceneName, false, 0f, false);
		var earth = GameObject.FindObjectOfType<WorldPlanet> ();
		// The fog system is added to the planet's own object. debug is set before Init, which runs
		// after the planet and WorldPlanetUtil have been initialised.
		var planetFowSystem = earth.gameObject.AddComponent<PlanetFowSystem> ();
		earth.Init ();
		WorldPlanetUtil.Instance ().Init ();
		planetFowSystem.debug = false;
		planetFowSystem.Init ();
		
		WorldPlanetUtil.Instance ().viewWorld = viewWorld;
		// Runs after WorldPlanetUtil.Init, which is where mHomeID is read from.
		ChestMiningSystem.Instance.Run (earth.Planet, WorldPlanetUtil.Instance ().mHomeID);
		watch.Stop();
		// Logs how many milliseconds the loaded-scene setup took.
		LogDebug.Log("world scene loaded:" + watch.ElapsedMilliseconds);
    }

	public IEnumerator WaitEventHandler()
	{
		yield return null;
	}
	
	public void QuitEventHandler(Scene curScene) {
		ChestMiningSystem.Instance.Reset();
		Destroy(this);

		curScene.ClearHandler();
    }
}
