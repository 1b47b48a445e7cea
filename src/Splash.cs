/*
 * Runs the game's startup sequence in order, and each stage waits for the one before it. After
 * LoadingProgress.needWaitStart clears, StartGame turns off the screen timeout and starts a
 * coroutine. That coroutine starts tracking and language, checks the version, initializes Game and
 * plays the intro video unless skipVideo is set. It then waits for network reachability, downloads
 * and readies assets, starts scene management, connects, loads configs, waits for the connection
 * and sets up the game, logging the time for each stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Splash : MonoBehaviour
{
	public bool isWifi;
	public bool isReachable = false;
	public bool isConfigRead = false;
	public ESplash Step;
	public bool skipVideo = false;

	IEnumerator Start ()
	{
		while (LoadingProgress.needWaitStart)
		{
			yield return null;	
		}
		StartGame();
	}


	public void StartGame()
	{
		Game.DisableScreenTimeout();
		StartCoroutine(StartGameCoroutine());
	}

	IEnumerator StartGameCoroutine()
	{
		AppsFlyerHelper.Init();
		Singleton<GameLanguage>.Instance.LoadLocalLanguage();
		//检查版本
		yield return StartCoroutine (Singleton<VersionManager>.Instance.StartProcess());
		//等待用户选择版本
		while (Singleton<VersionManager>.Instance.isError || Singleton<VersionManager>.Instance.hasNewVersion)
		{
			yield return null;
			if (Singleton<VersionManager>.Instance.GetSkipVersion() && !Singleton<VersionManager>.Instance.isError)
			{
				break;
			}
		}

		var startTime = Time.realtimeSinceStartup;
		//初始化
		Singleton<Game>.Instance.Init ();
		//播放视频
		if (!skipVideo)
		{
			// No subtitles are passed. Waiting relies on the player's static IsPlaying, which
			// OnFinished or Stop clears.
			NewVedioPlayer.Show("epitasis13.ogg", string.Empty);
			while (NewVedioPlayer.IsPlaying)
			{
				yield return null;
			}
			// StartGame is public, so a later call skips the video.
			skipVideo = true;
		}

		//判断网络状态
		while(!isReachable)
		{

			// Unreachable or unknown states wait a frame and retry. Carrier or LAN sets
			// isReachable and leaves the loop at once, and only LAN sets isWifi.
			if(Application.internetReachability == NetworkReachability.NotReachable) {
				isWifi = false;
				isReachable = false;
				yield return null;
			}  else if(Application.internetReachability ==
			           NetworkReachability.ReachableViaCarrierDataNetwork) {
				Debug.Log("使用3G/GPRS网络!");
				isWifi = false;
				isReachable = true;
			}  else if(Application.internetReachability ==
			           NetworkReachability.ReachableViaLocalAreaNetwork) {
				Debug.Log("使用WiFi网络!");
				isWifi = true;
				isReachable = true;
			} else {
				yield return null;
			}
		}

		LogDebug.Log("前期准备耗时 == " + (Time.realtimeSinceStartup-startTime));
		LogDebug.Log ("等待资源更新完毕");
		var t = Time.realtimeSinceStartup;
		yield return StartCoroutine (Singleton<DownloadManager>.Instance.StartProcess ());
		// This process is not yielded on; it is polled through isReady instead.
		Singleton<AssetManager>.Instance.StartProcess ();
		while (!Singleton<AssetManager>.Instance.isReady) {
			yield return null;
		}
		LogDebug.Log("等待资源更新完毕耗时 === " + (Time.realtimeSinceStartup-t));
		yield return null;

		LogDebug.Log("初始化场景管理");
		t = Time.realtimeSinceStartup;
		yield return StartCoroutine (Singleton<SceneManager>.Instance.StartProcess ());
		LogDebug.Log("初始化场景管理耗时 === " + (Time.realtimeSinceStartup-t));

		t = Time.realtimeSinceStartup;
		LogDebug.Log("连接服务器");
		// The connection is started here but only awaited after configs load.
		Singleton<Game>.Instance.Connect();
		LogDebug.Log("调用网络连接函数耗时 == " + (Time.realtimeSinceStartup-t));

		yield return null;
		LogDebug.Log("加载配置");
		t = Time.realtimeSinceStartup;
		GameConfigSource.LoadConfigs();
		while(!GameConfigSource.IsConfigLoaded()){
			yield return null;
		}
		LogDebug.Log("加载配置耗时 == " + (Time.realtimeSinceStartup-t));

		t = Time.realtimeSinceStartup;
		while (!Singleton<Game>.Instance.isConnected) {
			yield return null;
		}
		LogDebug.Log("连接服务器耗时 == " + (Time.realtimeSinceStartup-t));
		t = Time.realtimeSinceStartup;
		Singleton<Game>.Instance.Setup ();
		LogDebug.Log("游戏构建耗时 == " + (Time.realtimeSinceStartup-t));
		LogDebug.Log("启动总耗时 == " + (Time.realtimeSinceStartup-startTime));
	}

	void OnDestroy()
	{
		// Turns the audio listener back on when this object is destroyed.
		AudioManager.SetAudioListenerEnabled(true);
	}
}
