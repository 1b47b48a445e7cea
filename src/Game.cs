/*
 * Holds the names of config tables, audio configs and language files, each group as a sub-path
 * plus a list of names, and the Game singleton that runs start-up, connection, login and
 * reconnection. Init installs the login callbacks and sets state Start; Setup loads configs,
 * language and audio, sets state Ready and attempts Login, which acts only once a connect has set
 * isConnected. A successful login calls Run, which either hands off to a guide step or starts
 * Enter, which sends every data request and polls GameDataReady each frame before switching to
 * Playing. Connection failures, kicks, server notices and long idle periods all end in a dialog
 * whose retry picks Connect, ConnectAndLogin, Login or Reconnect from the shared static state.
 * Reconnect reloads the Loading scene, clears the managers, runs version and download checks,
 * reloads configs if files changed, then connects and logs in again.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Globalization;
using System.Collections;
using UnityEngine;

/// <summary>
/// Each constant names one config table; WorldConfig, BattleConf, CaculaotorConf, PVPMap_Template,
/// Start_GreatWar and ArmyHall are defined here but not placed in name_list.
/// </summary>
public class ConfigTableName
{ 
	public static readonly string SubPath = "";
	
	
	public static readonly string Mercenary_Template = "mercenary";
	public static readonly string Reinforcemennt_Instance = "reinforcement";
	public static readonly string Cost_Type = "cost_type_performance";
	public static readonly string Block_Type = "block_type";
	public static readonly string Todo_List = "todolist";
	
	public static readonly string World_Map_Template = "world_map";
	public static readonly string World_Level_Template = "level";
	public static readonly string World_Mapping_Template = "world_mapping";
	public static readonly string World_Map_InitExplore = "worldmap_initexplore";
	public static readonly string WorldConfig = "world";
	public static readonly string World_Fog = "world_fog";
	
	public static readonly string City = "city";
	public static readonly string Mutex = "mutex";
	public static readonly string Object_Perform = "object_performance";
	
	public static readonly string Building_Type = "building_type";
	public static readonly string Building = "building";
	public static readonly string Army_Type = "army_type";
	public static readonly string Army = "army";
	public static readonly string Trap = "trap";
	public static readonly string Terrain_Type = "terrain_type";
	
	public static readonly string Achivement_Template = "achievement";
	public static readonly string Level_Exp = "level_exp";
	public static readonly string Research = "research";
	public static readonly string Research_Upgrade = "research_upgrade";
	public static readonly string login_award = "login_award";


    public static readonly string Tactics_Template  = "tactics";

	public static readonly string Number_Limits = "number_limits";
	public static readonly string Newbe_Level = "newbe_level";
	public static readonly string Battle_Deploy = "battle_deploy";
	public static readonly string Newbie_Guide = "newbie_guide";
	/// <summary>
	/// Same value as World_Level_Template, so "level" appears twice in name_list.
	/// </summary>
	public static readonly string Level = "level";
	public static readonly string Loading_Tips = "loading_tips";
	public static readonly string BattleCameraConfig = "battle_camera_config";
	public static readonly string Level_Extension = "level_extension";
	public static readonly string Battle_Deploy_Trap = "battle_deploy_trap";

	public static readonly string Fight = "fight";
	public static readonly string Scene_Audio_Conf = "scene_audio_conf";
    public static readonly string Terrain_Waiqiang = "terrain_waiqiang";

    public static readonly string Buff = "buff";
    public static readonly string NuQi = "anger";
    public static readonly string BattleConf = "battle_conf";
    public static readonly string CaculaotorConf = "caculator_conf";
    public static readonly string PVPMap_Template = "battlefield";
    public static readonly string Start_GreatWar = "start_greatwar";
    public static readonly string ResPoint = "res_point";
    public static readonly string Area = "area";
    public static readonly string ArmyHall = "army_hall";

    public static readonly string Damage_Param = "damage_param";
    public static readonly string Buy = "buy";
	
	/// <summary>
	/// Static readonly initializers run in declaration order, so this list must stay below the
	/// constants it references or it would capture nulls.
	/// </summary>
	public static readonly List<string> name_list = new List<string> 
	{ 
		Mercenary_Template, Reinforcemennt_Instance, Cost_Type, World_Map_Template, World_Level_Template, World_Mapping_Template, World_Map_InitExplore, World_Fog, City, Mutex, Object_Perform, Building_Type, 
		Building, Army_Type, Army, Trap, Terrain_Type, Achivement_Template, Level_Exp, Research, Research_Upgrade, login_award, Tactics_Template, Number_Limits, Newbe_Level, Battle_Deploy, 
		Newbie_Guide, Level, Loading_Tips, BattleCameraConfig, Battle_Deploy_Trap, Fight, Terrain_Waiqiang, Buff, NuQi, ResPoint, Block_Type, Todo_List, Scene_Audio_Conf, Area, Level_Extension, Damage_Param, Buy
	}; 
}
public class MusicConfigs
{
	public static readonly string SubPath = "Audio/";
	
	public static readonly List<string> name_list = new List<string> 
	{ 
		"Battlefield_audioConf", "Global_audioConf", "Login_audioConf", "MajorCity_audioConf", "NewMajorCity_audioConf", "WorldPlanet_audioConf", "ResourceLand_audioConf"
	};
}
public class LanConfigs
{
	public static readonly string SubPath = ""; 
	public static readonly List<string> name_list = new List<string> { "language" }; 
}
public class PVEConfigs
{ 
	public static readonly string SubPath = "Pve/"; 
	/// <summary>
	/// Empty, so no PVE config names are listed.
	/// </summary>
	public static readonly List<string> name_list = new List<string>{ };  
}
/// <summary>
/// RequireComponent makes Unity attach a Network alongside Game, which Init then fetches with
/// GetComponent.
/// </summary>
[RequireComponent(typeof(Network))]
public class Game : Singleton<Game> 
{ 
	public enum EState { None,Start,Ready,Playing,Restart,Quiting }
	/// <summary>
	/// Static and shared: the retry dialogs read it to pick how to reconnect, and Run and Enter set
	/// it to Playing.
	/// </summary>
	public static EState state = EState.None;
	public Network network;
	public GameLanguage language;

	public bool isReady = false;
	public bool isConnected = false;
	/// <summary>
	/// Guards Connect and ConnectAndLogin against overlapping attempts; cleared on success or in
	/// OnConnectFailedHandler.
	/// </summary>
	public bool isConnecting = false;
	public bool hasLogined = false;
	/// <summary>
	/// Set by the kick notice so the next connection failure shows no second dialog.
	/// </summary>
	public bool isKicked = false;
	
	public ZENTAFENVersion versionInfo; 
	/// <summary>
	/// Server endpoint used by every Network.Connect call in this class.
	/// </summary>
	public string ip = "203.0.113.10";
	public int port = 5816; 

	private UnityWeb web;
	public static bool isInStore = false;
	public static bool hookGUI = false;
	public static OnVoidHandler<GameObject, string> onNGUINofityEvent;

    /// <summary>
    /// Must run before any login completes, since it installs the success and failure callbacks
    /// that lead to Run and the retry dialog.
    /// </summary>
    public void Init()
	{
		NotificationCenter.Instance.ClearAllNotifies ();
		InitNet ();
		network = gameObject.GetComponent<Network>();
		Shader.WarmupAllShaders();
		state = EState.Start;
	}

	public void Setup() 
	{ 
        Application.targetFrameRate = 45;
        // Config tables write decimals with a dot, whatever the device's locale.
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;

		GameConfig.LoadConfigs ();
		Singleton<GameLanguage>.Instance.LoadLanguage ();
		AudioManager.Load ("Login");
		UM.Start ();
		// Each scene-loaded event creates a fresh GuideEvent object; this subscription is added
		// once per Setup call.
		SceneManager.Instance.OnLoadedEvent += delegate() {
			UnityEngine.GameObject NewbieGuideEvent = new UnityEngine.GameObject("NewbieGuideEvent");
			NewbieGuideEvent.AddComponent<Guide.GuideEvent>();
		};

        language = gameObject.AddComponent<GameLanguage>();

		web = gameObject.AddComponent<UnityWeb>();

		RunOnIOS ();
		RunOnAndroid ();
		RunOnPC ();
        
		// State must be Ready before Login so that a failed connect retries with ConnectAndLogin;
		// Login itself does nothing until a connect has set isConnected.
		state = EState.Ready;
		Login ();

        EnableScreenTimeout();

    }
	
	
	/// <summary>
	/// Removes the asset bundle cache, the stored data-version key, the persisted BuildStates file
	/// and chat data, so the next run starts without them.
	/// </summary>
	public void Unload()
	{ 
		Caching.CleanCache ();

		PlayerPrefs.DeleteKey("BMDataVersion");

		string BuildStatesFilePath = PathConst.OSPersistDataPath() + "BuildStates";
		if(System.IO.File.Exists( BuildStatesFilePath ))
			System.IO.File.Delete(BuildStatesFilePath); 

		BBChat.Delete();
	}
	

	public void Reset()
	{
		// Switching to Restart first makes any retry dialog choose the full Reconnect while
		// managers are being cleared.
		state = EState.Restart;
		Guide.GuideManager.Stop (); 

		SceneManager.Instance.Clean ();
		Construction.BuildingManager.Instance.Clear ();
		Construction.BlockManager.Instance.Clear ();
		Construction.MajorCityMap.Instance().Clear ();
		TodoSystem.TodoManager.Instance.Clear ();
		RecruitSystem.BarrackManager.Instance.Clear ();
		Network.Release ();
		DataManager.Instance().ClearEmail();
		DataManager.Instance().ClearWorldFog();
		Guide.GuideManager.Instance.OnLogOut ();
		AchievementNet.Clear ();
		ProductCarriers.Reset ();
		AbBattleMocker.Instance().Clear ();
		Construction.MajorCityTick.Instance.Pause ();
		DownloadManager.Instance.Clear ();
	}
	/// <summary>
	/// Short-circuits on the first source not yet loaded; Enter polls this every frame, so a source
	/// added to GameDataRequest is only waited for if it is also checked here.
	/// </summary>
	public bool GameDataReady() 
	{ 
		return Construction.BuildingManager.Instance.Ready () 
			&& Guide.GuideDataLoad.IsReady
			&& Construction.MajorCityMap.Instance ().Ready () 
			&& Construction.BlockManager.Instance.Ready () 
			&& TodoSystem.TodoManager.Instance.Ready()
			&& Construction.GarrisonManager.Instance.Ready()
			&& AchievementNet.IsReady ()
			&& DataManager.isPlayerReady
			&& AbBattleMocker.Instance().IsDataReady();
	}
	/// <summary>
	/// Called after every successful connect, from Connect, ConnectAndLogin, ConnectOnPC and the
	/// reconnect coroutine, so notify handlers are in place before login.
	/// </summary>
	public void GameRegister()
	{ 
		AchievementNet.RegisterNewsAchievementNotify ();
		TodoSystem.TodoManager.Instance.RegisterTodoNotify ();
		DataManager.Instance ().RegisterReceiveMailNotify ();
		DataManager.Instance ().RegisterNewEnemyActivityNotify ();
		DataManager.Instance().RegisterExploreRewardNotify();
		Network.NotifyMgr.Register<another_device_logined> (OnKickoutHandler);
        Network.NotifyMgr.Register<normal_notice>(OnNormalNoticeHandler);
		BBChat.Register ();
		BBAppsStore.Register ();
		AbBattleMocker.Instance ().RegisterNotify ();
	}
	/// <summary>
	/// Sends the requests without waiting; replies fill the managers later and GameDataReady
	/// reports when all have arrived.
	/// </summary>
	public void GameDataRequest()
	{
		BBChat.GetConfig ();
		BBBug.SendBugInfo ("玩家上次异常退出时的日志", false);
		NotificationCenter.Instance.InitNotifyText ();
		Construction.BuildingManager.Instance.Init ();
		Construction.BlockManager.Instance.Init ();
		Construction.MajorCityMap.Instance ().Init ();
		
		DataManager.Instance().GetPlayer();
		DataManager.Instance().GetServerTime();
		DataManager.Instance().GetProductionBuildings();
		DataManager.Instance().GetResCarriers();
		ScienceSys.Instance().GetResearchData();
		DataManager.Instance().GetNews();
		DataManager.Instance().GetEmails();
		AchievementNet.RequestAchievemnetOnHandler (null);
		TodoSystem.TodoManager.Instance.Init ();
		Construction.GarrisonManager.Instance.Init ();
		DataManager.Instance().GetDailyReward();
		AbBattleMocker.Instance().GetMockBattleData();
        DataManager.Instance().GetExploreReward();

        Guide.GuideDataLoad.Load();
        LogDebug.Log("结束请求游戏数据(只请求一次)");
	}

    public void Connect()
	{
		if (isConnecting) 
			return;
		
		isConnecting = true;
		// Runs only on success; failure goes to OnConnectFailedHandler, which also clears
		// isConnecting.
		Action fun = () =>
		{
			isConnecting = false;
			isConnected = true;
			GameRegister ();
		};
		Network.Connect (ip, port, OnConnectFailedHandler, fun);
    }

	public void ConnectAndLogin()
	{
		if (isConnecting)
			return;
	
		isConnecting = true;
		Action fun = () =>
		{
			isConnecting = false;
			isConnected = true;
			GameRegister();
			// Login checks isConnected, so it must follow the flag being set above.
			Login();
		};
		Network.Connect(ip, port, OnConnectFailedHandler, fun);
	}

	/// <summary>
	/// Unlike Connect, it neither checks nor sets isConnecting beforehand, and logs in with an
	/// account name and password instead of the empty credentials Login uses.
	/// </summary>
	public void ConnectOnPC(string userName, string password)
	{ 
		Action fun = () =>
		{
			GameRegister ();
			isConnecting = false;
			isConnected = true;
			GameLogin.LoginByAccount(userName, password);
		};
		Network.Connect (ip, port, OnConnectFailedHandler, fun);
    }

	public void Reconnect()
	{ 
		LoadingProgress.stop = false; 
		// Loads the Loading scene only when not already in it; the coroutine then resets and
		// reconnects either way.
		if(Application.loadedLevelName != "Loading")
			Application.LoadLevel ("Loading");
		StartCoroutine (WaitForLoading ());
	}
	
	private IEnumerator WaitForLoading()
	{
		// Waits one frame so Application.LoadLevel, which completes at the end of the current
		// frame, has switched scenes before the reset.
		yield return 1;

		isReady = false;
		// Marking a connection in progress keeps Connect and ConnectAndLogin from starting a
		// parallel attempt during the reconnect.
		isConnecting = true;
		isKicked = false;
		hasLogined = false;

		ShowNetLoading ();

		PoolManager.Pools["Global"].Spawn("UIUpdatePanel");

		LogDebug.Log("reset");
		Reset();
		LogDebug.Log("reset over");

		yield return null;
		yield return StartCoroutine(VersionManager.Instance.StartProcess());

		// Stays here while the version check reports an error or a newer version, leaving once
		// both clear or once a skippable version is reported without error.
		while(VersionManager.Instance.isError || VersionManager.Instance.hasNewVersion)
		{
			yield return null;
			if(VersionManager.Instance.GetSkipVersion() && !VersionManager.Instance.isError)
			{ 
				break;
			} 
		}
 
		yield return StartCoroutine(DownloadManager.Instance.StartProcess());

		LogDebug.Log("从资源服务器更新完最新的数据");

		// Config and language are reloaded only when the download step fetched files: assets
		// first, then clear, reload source data, wait for it, and parse again.
		if(DownloadManager.Instance.UpdateList != null && DownloadManager.Instance.UpdateList.Count > 0)
		{
			AssetManager.Instance.StartProcess();
			while(!AssetManager.Instance.isReady)
			{
				yield return null;
			}
			GameConfig.ClearConfigs();
			GameConfigs.Config.Instance.Clear();
			GameConfigSource.LoadConfigs();
			while(!GameConfigSource.IsConfigLoaded())
			{
				yield return null;
			}
			GameConfig.LoadConfigs();
			Singleton<GameLanguage>.Instance.LoadLanguage();
		}

		bool waitConnect = true;
		// The success callback clears waitConnect; the loop below yields each frame until then.
		Network.Connect(ip, port, OnConnectFailedHandler, () => { waitConnect = false; });

		while(waitConnect)
		{
			yield return null;
		}

		// Same completion steps as the connect callbacks, followed by a login with empty
		// credentials.
		isConnecting = false;
		isConnected = true;
		GameRegister();
		HideNetLoading();
		GameLogin.Login(string.Empty, string.Empty);
    }

	public void Login()
	{ 
		if(isConnected)
		{ 
			ShowNetLoading ();
			GameLogin.Login(string.Empty, string.Empty); 
		} 
    }

	/// <summary>
	/// Unity passes true when the app goes to background: chat is saved, pending local
	/// notifications are pushed and the heartbeat stopped unless isInStore is set; on resume
	/// notifications are cleared and the heartbeat restarts.
	/// </summary>
	public void OnApplicationPause(bool pauseStatus)
	{ 
		fromBackground = !pauseStatus;
		if (pauseStatus) 
        { 
			BBChat.Save();
			NotificationCenter.Instance.PushAllNotifiles();
			if(!isInStore)
				Network.DisableHearbeat();
        }
		else
		{
			LogDebug.Log("OnApplicationRecover" + fromBackground);
			NotificationCenter.Instance.ClearAllNotifies();
			Network.EnableHearbeat();
		} 
    }
	
	/// <summary>
	/// Unity's SleepTimeout.NeverSleep is -1 and SystemSetting is -2, so these two switch between
	/// keeping the screen on and the device's own timeout.
	/// </summary>
	public static void DisableScreenTimeout()
	{
		Screen.sleepTimeout = -1;
	}
	public static void EnableScreenTimeout()
	{
		Screen.sleepTimeout = -2;
	}
    /// <summary>
    /// True for Wi-Fi or LAN and for mobile data, false when unreachable.
    /// </summary>
    public static bool CheckInternet()
    {
        bool isOn = Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork || Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork;
        return isOn;
    }

	public void OnApplicationQuit() 
	{
		BBChat.Save ();
	}

	private bool fromBackground=false;
	private bool anyTouch = false;
	/// <summary>
	/// Real time of the last touch; LateUpdate disconnects once 300 seconds pass without one.
	/// </summary>
	private float lastTouchTime=0;

	void LateUpdate()
	{
		// While isInStore is set the idle timer stays fresh and neither the quit nor the idle
		// check runs.
		if(isInStore)
		{
			lastTouchTime = Time.realtimeSinceStartup;
			return;
		}
		if(state == EState.Quiting)
			return;
		if(Input.GetKey(KeyCode.Escape) && state == EState.Playing)
		{
			// Quiting blocks the Escape check on later frames until the dialog answers; cancelling
			// restores Playing.
			state = EState.Quiting;
			int layer = UnityEngine.LayerMask.NameToLayer("ModelLayer");
			UICamera cam = UICamera.FindCameraForLayer(layer);
			ConfirmWindow popup = ConfirmWindow.GetDialog(cam.gameObject, layer);
			popup.ShowDialog(true, I2.Loc.ScriptLocalization.Get("ExitGameTitle"), I2.Loc.ScriptLocalization.Get("ExitGameConfirm"), (bool isComfirm)=>{
				if(isComfirm)
					Application.Quit();
				else
					state = EState.Playing;
			});
		}
		if(isConnected && state == EState.Playing)
		{
			anyTouch = Input.touchCount > 0;
			
			if(anyTouch)
				lastTouchTime = Time.realtimeSinceStartup;
			
			// Uses realtimeSinceStartup, which keeps counting when timeScale is zero: a last touch
			// at 100 s triggers once real time passes 400 s. Clearing isConnected sends later
			// frames to the else branch, so the dialog opens once.
			if(Time.realtimeSinceStartup - lastTouchTime > 300f)
			{
				isConnected = false;
				Network.Release();
				Guide.GuideManager.Stop();
				ModelDialog.Open(I2.Loc.ScriptLocalization.Get("activate/title"), I2.Loc.ScriptLocalization.Get("activate/content"), I2.Loc.ScriptLocalization.Get("activate/button"), delegate(){
					Reconnect();
				}, ModelDialog.Level.Low);
			}
		}
		else
		{
			lastTouchTime = Time.realtimeSinceStartup;
		}
	}

	public override void OnDestroy () 
	{
		base.OnDestroy ();
		DestroyOnAndroid ();
		DestroyOnIOS ();
		DestroyOnPC ();
	}
	
	private void InitNet()
	{
		GameLogin.OnLoginSuccess = OnLoginSuccessHandler;
		GameLogin.OnLoginFailed = OnLoginFailedHandler; 
	}
	/// <summary>
	/// Marks the session as logged in and starts Run.
	/// </summary>
	private void OnLoginSuccessHandler(string str1, string str2, string str3)
	{
		hasLogined = true;
		Run();
	}
	private void OnLoginFailedHandler(string error_detail)
	{
		HideNetLoading();
		Guide.GuideManager.Stop();
		ModelDialog.Open("", error_detail, I2.Loc.ScriptLocalization.Get("TRY_AGAIN"), delegate(){
			// Retries only the login if start-up reached Ready with a live connection; any other
			// case goes through the full Reconnect.
			if(state == EState.Ready && isConnected)
				Login();
			else
				Reconnect();
		}, ModelDialog.Level.Low); 
	} 
	private void OnConnectFailedHandler(Exception e)
	{
		// Clears both connection flags so the retry dialog can call Connect or ConnectAndLogin
		// again.
		isConnecting = false;
		isConnected = false;
		HideNetLoading ();
		Network.Release();
		Guide.GuideManager.Stop();
		if(isKicked) // 因为其他原因断开的话，把标志位重置
		{
			isKicked = false;
			return;
		}
		string des = "";
		string detail = "";
		des = I2.Loc.ScriptLocalization.Get("UnableConnect");
		detail = I2.Loc.ScriptLocalization.Get("Login/ServerLinkError");
		// Keeps the UnableConnect text when the ServerLinkError lookup comes back as its own key
		// wrapped in dollar signs.
		if(detail!="$Login/ServerLinkError$")
			des = detail;
		ModelDialog.Open("", des, I2.Loc.ScriptLocalization.Get("TRY_AGAIN"), delegate(){ 

			// Retry depends on how far start-up got: Start only connects, Ready connects and logs
			// in, and any later state does the full Reconnect.
			if(state == EState.Start) 
			{ 
				ShowNetLoading();
				Connect();
			}else if(state == EState.Ready)
			{ 
				ShowNetLoading();
				ConnectAndLogin();
			}
			else
				Reconnect(); 
		}, ModelDialog.Level.Hight);
		
	}
	private void OnKickoutHandler(object obj)
	{
		// When OnConnectFailedHandler next runs it clears this flag and opens no dialog, leaving
		// this one as the only prompt.
		isKicked = true;
		Guide.GuideManager.Stop();
		LogDebug.Log ("玩家被踢出");
        string des = I2.Loc.ScriptLocalization.Get("KickedOut");
        ModelDialog.Open("", des, I2.Loc.ScriptLocalization.Get("TRY_AGAIN"), delegate()
        {
            Reconnect();
        }, ModelDialog.Level.Low); 
	} 

    private void OnNormalNoticeHandler(object obj)
    {
        normal_notice notice = (normal_notice)obj;
        // The notice's Msg is a localization key; after OK, a restart request and a URL can both
        // be acted on.
        var des = I2.Loc.ScriptLocalization.Get(notice.Msg);
        LogDebug.Log("notice:" + notice.ToString());
        ModelDialog.Open("", des, I2.Loc.ScriptLocalization.Get("OK"), delegate()
        {
            if (notice.Need_restart)
            {
                LogDebug.Log("客户端被要求重启");
                Guide.GuideManager.Stop();
                Reconnect();
            }
            if (!string.IsNullOrEmpty(notice.Open_url))
            {
                LogDebug.Log("客户端被要求打开网址");
                Application.OpenURL(notice.Open_url);
            }
        }, ModelDialog.Level.Low); 
    }

    /// <summary>
    /// While the guide is enabled, the server step decides the path: a new player (step 0), the epitaxis
    /// open sub-step, or normal city entry.
    /// </summary>
    private void Run()
    {
        Singleton<GameCenter>.Instance.Init();
        BBAppsStore.Init();

        AudioManager.SetAudioListenerEnabled(true);
        Guide.GuideManager.Play();	
        if (Guide.GuideManager.Enabled())
        {
            // The loading overlay stays up until the server replies; the callback hides it before
            // choosing a path.
            Network.Client.get_newbie_guide(delegate (System.Reflection.MethodInfo mi, object obj){
                HideNetLoading();
                newbie_guide guide_data = RpcResult.getResult<newbie_guide>(mi, obj);

                // Both guide branches store the guide data, start the guide manager, set Playing
                // and begin a guide handler instead of calling Enter; the first begins the
                // epitasis open step, the second the great-war show step.
                if(guide_data.Main_task.Main_step == (int)GuideStep.GUIDE_STEP_DONE)
				{
                    LoadingProgress.stop = true;
                    Guide.GuideDataLoad.guide = guide_data;
                    Guide.GuideManager.Instance.Init();
                    Game.state = Game.EState.Playing;
					Guide.EpitasisGuideHandler.Begin((int)GuideStep.GUIDE_STEP_EPITAXIS_BASE, (int)GuideSubStep.GUIDE_SET_EPITAXIS_OPEN);

                }
				else if(guide_data.Main_task.Main_step == (int)GuideStep.GUIDE_STEP_DONE || (guide_data.Main_task.Main_step == (int)GuideStep.GUIDE_STEP_EPITAXIS_BASE
					&& guide_data.Main_task.Sub_step == (int)GuideSubStep.GUIDE_SET_EPITAXIS_OPEN))
				{
					LoadingProgress.stop = true;
					Guide.GuideDataLoad.guide = guide_data;
					Guide.GuideManager.Instance.Init();
					Game.state = Game.EState.Playing;
					Guide.GreatWarShowHandler.Begin((int)GuideStep.GUIDE_STEP_SCENE_SHOW, (int)GuideSubStep.GUIDE_SUB_STEP_GREATWAR_SHOW);
				}
                else
                {
                    StartCoroutine(Enter());
                }
            });
        }
        else
        {
            StartCoroutine(Enter());
        }
    }

    private IEnumerator Enter()
    {
        GameDataRequest();
        if (!GameDataReady())
        {
            NetLoadingHandler.Instance().StartLoading(1);
            LogDebug.Log("Wait Network GameData!");

            while (!GameDataReady())
            {
                // A lost connection abandons the wait without reaching Playing; Reconnect later
                // logs in again, which leads back through Run to Enter.
                if (!isConnected)
                {
                    LogDebug.Log("isConnected false");
                    yield break;
                }
                yield return null;
            }
            LogDebug.Log("GameData is ready!");
            ScienceSys.Instance().InitData();
            RefreshIslands.Instance.Init();
            NetLoadingHandler.Instance().EndLoading();
        }

        // Playing enables the Escape and idle checks in LateUpdate.
        isReady = true;
        state = EState.Playing;
        BBChat.UpdateChatList();
        MajorCitySceneHandler.RunWithoutUI();
    }

	/// <summary>
	/// Paired with HideNetLoading, which undoes both calls.
	/// </summary>
	private void ShowNetLoading()
	{ 
		NetLoadingHandler.Instance().StartLoading (1);
		NetLoadingHandler.Instance().EnableCollider (false);
	}
	private void HideNetLoading()
	{
		NetLoadingHandler.Instance().EndLoading();
		NetLoadingHandler.Instance().EnableCollider (true);
	}
	public void RunOnAndroid()
	{
	}
	public void RunOnIOS()
	{
	}
	public void RunOnPC()
	{
	}
	public void DestroyOnAndroid()
	{
	}
	public void DestroyOnIOS()
	{
	}
	public void DestroyOnPC()
	{
	}

	/// <summary>
	/// Ignores the call when no web component exists or the URL is empty, and closes any open view
	/// first so only one is shown.
	/// </summary>
	public void OpenURL(string url, Rect rect)
	{ 
		if(null == web || string.IsNullOrEmpty(url))
			return; 
		if(null != web.webView)
			web.Close();
		web.Open (url, rect); 
	}
	
	public void CloseURL()
	{ 
		if(null != web.webView) 
			web.Close(); 
	}

	public static void HookNGUI(bool isHook)
	{
		hookGUI = isHook;
	}
	/// <summary>
	/// Forwards an NGUI event to the subscriber, if one is set.
	/// </summary>
	public static void HandleNGUINofity(GameObject go, string eventName)
	{
		if(onNGUINofityEvent != null)
			onNGUINofityEvent (go, eventName);
	}
}
