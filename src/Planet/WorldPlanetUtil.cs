/*
 * Drives the world-map scene as a singleton component that wraps the planet and cloud components,
 * answers screen-ray and hex lookups for other scripts, and manages the fog that covers groups of
 * islands. Awake builds the fog table from the World_Fog config. Init, called later, opens the
 * fogs the player owns or that cost no gold, and places a tip object over each closed fog the
 * radar reaches. Selecting a tip spawns a pooled dialog and flags that fog's hexes, and the static
 * DestroyOperDlg clears both again. Opened islands are recorded in DataManager.worldOpenPlanets,
 * which IsOpen reads and WorldReqiqiu flies over.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Construction;
using Planet;
using System.Diagnostics;
using LitJson;

namespace Planet
{
	/// <summary>
	/// Plain holder that pairs an island's data with a battle type and a pvpCanChange flag.
	/// </summary>
	public class WorldIslandData{
		public island_data data;
		public BattleType type;
		public bool pvpCanChange;
	}
}


public class WorldPlanetUtil : MonoBehaviour
{
	//component
	public static WorldPlanetUtil instance;

	/// <summary>
	/// The pooled fog dialog now on screen, or null; it is static so DestroyOperDlg can run without
	/// an instance.
	/// </summary>
	public static GameObject OperDlg;

	//parameters
	public GameObject mPlanetObject;
	public GameObject mCloudObject;
	public bool test20K = true;
	public float mPlanetRadius = 7.53f;
	/// <summary>
	/// Pushed into the cloud component in Awake; Init places fog tip objects at this radius plus
	/// 0.2 so they sit above the clouds.
	/// </summary>
	public float mCloudRadius = 8;
	public float mWaterRadius = 7.53f;
	public int mPlanetDivide = 4;
	public int mCloudDivide = 5;
	/// <summary>
	/// Grid ID of the home island, used by BackHome, by GetIslandByID(0) and as WorldReqiqiu's
	/// first flight target.
	/// </summary>
	public int mHomeID = 1256;

	//private
	protected WorldPlanet mPlanet;
	protected WorldCloud mCloud;
	public UIPlayTween mPlayTween;

	[HideInInspector]
	public List<int> homeNeighbors;//打开之外的岛

	private GameObject mPrefabOpenFog;

	/// <summary>
	/// Fog whose hexes are flagged as selected and whose dialog is open; -1 means none.
	/// </summary>
	public static int lastSelectFogID = -1;

	/// */ \\\---------------------------------------------------------------
	/// Singleton
	/// \\\ ---------------------------------------------------------------
	public static WorldPlanetUtil Instance()
	{
		return instance;
	}

	/// <summary>
	/// Write-only: setting true when a REQIQIU building exists builds the "reqiqiu" sub-object of
	/// the first such building and attaches WorldReqiqiu, which then takes over the main camera.
	/// Setting false has no effect.
	/// </summary>
	public bool viewWorld 
	{
		set{
			if (value){
				Camera cameraUI = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
				if (cameraUI!=null){
				}
				var list = Construction.BuildingManager.Instance.GetByType((int)building_type.REQIQIU);
				if (list.Count > 0) {
					var item = list [0];
					var obj = Construction.SubBuildingManager.Creator.CreateSubObject (item.building_id, "reqiqiu");
					var mono = obj.AddComponent<WorldReqiqiu> ();
				}
			}
		}
	}
	/// <summary>
	/// Returns the dialog to the pool when a pool exists, then clears the selection flags of the
	/// last selected fog. SelectFog calls this first, so a new selection replaces the old one.
	/// </summary>
	public static void DestroyOperDlg()
	{
		if (OperDlg!=null)
		{
			if(Scene.GetPool()!=null)
			{
				Scene.GetPool().Despawn(OperDlg.transform);
			}
			// Cleared even when there is no pool, so the reference is dropped either way.
			OperDlg = null;
		}
		if (lastSelectFogID!=-1)
		{
			Instance().UnSelectFog(lastSelectFogID);
			lastSelectFogID = -1;
		}
	}

	void OnDestroy()
	{
		DestroyOperDlg();
		instance = null;
	}

	/// <summary>
	/// Level of the first REQIQIU building, or 0 when none is built; fog tips and CanFogOpen both
	/// compare against this.
	/// </summary>
	public int GetRadarLevel()
	{
		var list = Construction.BuildingManager.Instance.GetByType((int)building_type.REQIQIU);
		if (list.Count == 0) {
			return 0;
		}
		BuildingData building = list [0];
		int lv = building.level;
		return lv;
	}


	/// */ \\\---------------------------------------------------------------
	/// Plugged-in variables
	/// \\\ ---------------------------------------------------------------
	// <summary> Do not make it lazy load. It should be on load</summary>
	public List<WorldFog> mFogs =  new List<WorldFog>();

	/// <summary> key: planetID --> value: fogID</summary>
	private Dictionary<int,int> mIslandUnderFog = new Dictionary<int, int>();

	/// <summary> key: fogID</summary>
	private Dictionary<int,GameObject> mFogGo = new Dictionary<int, GameObject>();

	/// <summary>
	/// Returns the fog tip UIWidget
	/// </summary>
	/// <returns>The fog tip.</returns>
	/// <param name="id">fogID</param>
	public GameObject GetFogTipObject(int id)
	{
		// Null if the fog has no tip object. Tips exist only for radar-unlockable fogs that are
		// still closed.
		GameObject go;
		mFogGo.TryGetValue(id, out go);
		return go;
	}
	
	/// <summary>
	/// Unity overrides Awake
	/// </summary>
	void Awake()
	{
		// Times the whole of Awake, including the fog config parsing, for the log line at the end.
		Stopwatch sw = new Stopwatch();
		sw.Reset();
		sw.Start();
		
		//set singletons
		instance = this;
		
		//pull referent componment
		mPlanet = mPlanetObject.GetComponent<WorldPlanet>();
		mCloud = mCloudObject.GetComponent<WorldCloud>();
		if (!mPlanet || !mCloud)
		{
			LogDebug.LogError("mPlanet or mCloud or mWater is referent null");
		}
		//inject radius
		mCloud.fPlanetRadius = mCloudRadius;
		//check tweelPlayer
		if (mPlayTween == null)
		{
			LogDebug.LogError("playTween is referent null");
		}
		//初始化雷达解锁数据
		InitWorldFogs ();
		sw.Stop();
		LogDebug.Log( "worldplanetutil:"+sw.ElapsedMilliseconds );
	}

	/// <summary>
	/// Rebuilds mFogs from every World_Fog row, parsing grid_id from a JSON int list such as
	/// "[12,13]". It then maps each listed planet ID to its fog. A planet listed by two fogs ends
	/// up mapped to the fog read last.
	/// </summary>
	private void InitWorldFogs()
	{
		mFogs = new List<WorldFog>();
		var cfg = GameConfig.GeneralConfig[ConfigTableName.World_Fog];
		foreach (var cell in cfg)
		{
			var row = cell.Value;
			var fog = new WorldFog();
			fog.fog_id = int.Parse(row[World_Fog.fog_id]);
			fog.radar_level = int.Parse(row[World_Fog.radar_level]);
			fog.gold = int.Parse( row[World_Fog.gold] );
			fog.grid_id = JsonMapper.ToObject<List<int>>( row[World_Fog.grid_id] );
			mFogs.Add(fog);
		}

		foreach (var fcell in mFogs)
		{
			foreach (var pid in fcell.grid_id)
			{
				mIslandUnderFog[pid] = fcell.fog_id;
			}
		}
	}

	/// <summary>
	/// 初始化世界地图
	/// </summary>
	public void Init()
	{
		PlayerRes.RequestPlayerInfo();

		// The open-planet list is cleared before it is rebuilt. Init must run after Awake has
		// filled mFogs, and before SelectFog or GetCanOpenFog, which rely on mFogGo.
		DataManager.Instance().worldOpenPlanets.Clear();

		List<int> fogs = DataManager.Instance().fogs;
		//打开获取的fog
		for(int i=0;i<fogs.Count;i++)
		{
			// Each fog the player already owns is opened first, which removes any tip object and
			// appends its planets to worldOpenPlanets.
			OpenFog(fogs[i]);
		}

		// With a radar at level 2, radarLevel is 3, so tips appear for fogs needing radar levels 1
		// to 3. CanFogOpen still requires level 2 or less before one can actually be opened.
		int radarLevel = GetRadarLevel() + 1;//因为是雷达的下一关

		//打开雷达类
		for(int i=0;i<mFogs.Count;i++)
		{
			WorldFog item = mFogs[i];
			List<int> islandIDS = item.grid_id;

			// Owned fogs and fogs costing zero gold count as open without a purchase; the Contains
			// check below keeps planets added here from being listed twice.
			if(DataManager.Instance().fogs.Contains(item.fog_id)
			   ||item.gold == 0)
			{
				OpenFogs(islandIDS);
				foreach(int planetID in islandIDS)
				{
					if(!DataManager.Instance().worldOpenPlanets.Contains(planetID))
						DataManager.Instance().worldOpenPlanets.Add(planetID);
				}
			}
			else
			{
				//雷达解锁的打开这个雷达的战争迷雾覆盖范围
				if(item.radar_level <= radarLevel && item.radar_level != 0)
				{
					// Fogs with radar_level 0 never get a tip object, so they can't be selected or
					// chosen by GetCanOpenFog.
					GameObject fog = mPlanet.CreateFogOpen(item,mCloudRadius + 0.2f);
					mFogGo[item.fog_id] = fog;
				}
			}
		}
		mPlanet.CombineTrees ();
	}

	public void InitFogs()
	{
	}

	void Start()
	{
	}

	public void BackHome()
	{
		TouchesHandler.SceneInstance.FocusIsland(mHomeID,0.5f,null,false);
	}


	/// <summary>
	/// 检查服务器给的时间格式是否合法
	/// </summary>
	/// <remarks>当字段不存在时，服务器会给一个BadValue，BadValue就是全0的datetime</remarks>
	/// <param name="time"></param>
	/// <returns></returns>
	public static bool isDateTimeValid(datetime time)
	{
		if(time.Year == 0 &&
		   time.Month == 0 &&
		   time.Day == 0 &&
		   time.Hour == 0 &&
		   time.Minute == 0 &&
		   time.Second == 0)
		{
			return false;
		}
		return true;
	}

	public static bool IsIslandEmpty(island_data island)
	{
		return island.Level_player_id == 0;
	}

	/// <summary>
	/// Get the radious of the planet
	/// </summary>
	public float getPlanetRadius()
	{
		return mPlanet.fPlanetRadius;
	}

	public bool rayHitPlanet(Vector3 orig, Vector3 dir, out Vector3 result)
	{
		return mPlanet.rayHitPlanet(orig, dir, out result);
	}

	public bool rayHitPlanet2(Vector3 orig, Vector3 dir)
	{
		return mPlanet.rayHitPlanet2(orig,dir);
	}
	
	/// <summary>
	/// 射线求地表
	/// </summary>
	public bool getPlanetSurfacePosition(Vector2 screenPoint, out Vector3 surfacePosition)
	{
		surfacePosition = Vector3.zero;
		var ray = Camera.main.ScreenPointToRay(screenPoint);
		return rayHitPlanet(ray.origin,ray.direction,out surfacePosition);
	}
	
	/// <summary>
	/// 射线求地表，传返归属地中心位置
	/// </summary>
	public bool getPlanetSurfaceBelongPosition(Vector2 screenPoint, out Vector3 surfacePosition)
	{
		var result = getPlanetSurfacePosition(screenPoint, out surfacePosition);
		
		if(result)
		{
			// On a hit, the point is snapped to the center of the owning hex. When it belongs to
			// no hex, the method returns false but leaves the raw hit point in surfacePosition.
			int planetID = mPlanet.getBelongIndex(surfacePosition);
			LogDebug.Log ("PlanetID:"+planetID);
			if(planetID == -1)
			{
				return false;
			}
			surfacePosition = mPlanet.Planet.Hexes[planetID].position;//归属地中心位置
		}
		
		return result;
	}

	public bool getPlanetSurfaceForCameraPosition(out Vector3 surfacePosition,Vector3 viewPosition)
	{
		// viewPosition is in viewport space, so (0.5,0.5) casts a ray through the screen center.
		var ray = Camera.main.ViewportPointToRay(viewPosition);
		return rayHitPlanet(ray.origin,ray.direction,out surfacePosition);
	}
	
	/// <summary>
	/// Return explicit position of the island that planPos belongs to, include detail answer.
	/// </summary>
	public Vector3 getBelongPosition(Vector3 p)
	{
		return mPlanet.getBelongPosition(p);
	}
	
	/// <summary>
	/// Return the specified island of tile that planPos belongs to.
	/// </summary>
	public int getBelongIndex(Vector3 p)
	{
		return mPlanet.getBelongIndex(p);
	}
	
	/// <summary>
	/// tile of the island, if planPos belongs to.
	/// </summary>
	public HexTile getBelongTile(Vector3 p)
	{
		int index = getBelongIndex(p);
		return mPlanet.Planet.Hexes[index];
	}
	
	/// <summary>
	/// Gets the polygon.
	/// </summary>
	/// <returns>The polygon.</returns>
	/// <param name="index">Index id, it is corresponding to Gride_ID in table World_Map.</param>
	public List<Vector3> getPolygon(int index)
	{
		return mPlanet.getPolygon(index);
	}
	
	/// <summary>
	/// Gets the neighbors.
	/// </summary>
	/// <returns>The neighbors.</returns>
	/// <param name="index">Index Id, it is corresponding to Gride_ID in table World_Map.</param>
	public List<int> getNeighbors(int index)
	{
		return mPlanet.getNeighbors(index);
	}
	
	/// <summary>
	/// Gets the index position.
	/// </summary>
	/// <returns>The index position.</returns>
	/// <param name="index">Index.</param>
	public Vector3 getIndexPosition(int index)
	{
		return mPlanet.getIndexPosition(index);
	}
	
	/// <summary>
	/// 传入索引号对应于Table  World_Map中的  Grid_ID
	/// </summary>
	/// <returge>索引是否合法</returge>
	/// <param name="index">索引号对应于Table  World_Map中的  Grid_ID</param>
	public bool IsPlanetIDValid(int index)
	{
		return mPlanet.IsIndexValid(index);
	}

	public void RefrashIsland(int islandID)
	{
		mPlanet.RefrashIsland (islandID);
	}
	
	/// <summary>
	/// Gets a planet island.
	/// </summary>
	/// <returns>The island.</returns>
	/// <param name="PlanetID">Planet 表中的Planet_ID.</param>
	public GameObject GetIsland(int planetID)
	{
		return mPlanet.GetIsland(planetID);
	}
	
	public GameObject GetIslandByID(int id)
	{
		int gridID = 0;
		// ID 0 stands for the home island; any other value is used as a grid ID as it is.
		if(id == 0)
		{
			gridID = Instance().mHomeID;
		}
		else
		{
			gridID = id;
		}
		return GetIsland(gridID);
	}

	/// <summary>
	/// Maps a height to an integer depth: y = 0.37 gives -37 and y = -0.5 gives 50, so higher
	/// positions get smaller depths.
	/// </summary>
	public static int FixedPlanetPanelDepth(float y)
	{
		float maxZ = 100.0f;
		int ype = -Mathf.RoundToInt(y * maxZ);
		return ype;
	}

	//可见云半径
	public float getCloudRadius()
	{
		return mCloud.fPlanetRadius;
	}

	/// <summary>
	/// 获取其在云上的UV值
	/// </summary>
	public Vector2 getUV(Vector3 pos)
	{
		return mCloud.getUV(pos);
	}


	/// <summary>
	/// UV值转换对应的3D位置
	/// </summary>
	public Vector3 getPosition(Vector2 uv)
	{
		return mCloud.getPosition(uv);
	}

	/// <summary>
	/// Clears any earlier dialog and selection, flags every hex of the fog as selected, spawns the
	/// OpenFog dialog under the UI root and makes it follow the fog's tip widget. The fog must have
	/// a tip in mFogGo, because the dictionary indexer throws for a missing key. Only closed fogs
	/// within radar reach have one.
	/// </summary>
	public void SelectFog(int fogID)
	{
		DestroyOperDlg ();
		lastSelectFogID = fogID;

		var data = GetFog (fogID);
		var islandList = data.grid_id;

		for(int i=0;i<data.grid_id.Count;i++)
		{
			int planetID = data.grid_id [i];
			HexTile hex = mPlanet.Planet.Hexes[planetID];
			hex.selRevealer = true;
		}

		Vector3 pos = mFogGo [fogID].transform.position;
		OperDlg = Scene.GetPool().Spawn("OpenFog").gameObject;
		// Reparenting keeps the world scale, so localScale is reset to one under the UI root.
		OperDlg.transform.parent = NGUITools.GetUIRoot().transform;
		OperDlg.transform.localScale = Vector3.one;
		var op = OperDlg.GetComponent<PlanetOpenFog>();
		op.FogID = fogID;
		op.Pos = pos;

		OperDlg.GetComponent<NavFollowTarget>().Follow(mFogGo[fogID].GetComponentInChildren<UIWidget>());

		// Forces the fog of war to redraw so the changed selection flags show.
		PlanetFowSystem.InvalidateFow ();
	}

	public void UnSelectFog(int fogID)
	{
		// -1 means no fog is selected, so there is nothing to clear.
		if(fogID == -1)
		{
			return;
		}

		var data = GetFog (fogID);

		for(int i=0;i<data.grid_id.Count;i++)
		{
			int planetID = data.grid_id [i];
			HexTile hex = mPlanet.Planet.Hexes[planetID];
			hex.selRevealer = false;
		}
		PlanetFowSystem.InvalidateFow ();
	}

	//选择的迷雾是否已经打开
	public bool IsOpen(int planetID)
	{
		return DataManager.Instance().worldOpenPlanets.Contains(planetID);
	}

	/// <summary> key: planetID --> value: fogID</summary>
	public bool HasFog(int planetID)
	{
		// True for any planet listed in a World_Fog row, whether or not its fog is open yet;
		// IsOpen tells the two apart.
		return mIslandUnderFog.ContainsKey(planetID);
	}

	public WorldFog GetFog(int fogID)
	{
		// Linear search over mFogs; an unknown ID is logged and default(WorldFog) is returned
		// instead of throwing.
		foreach(var cell in mFogs)
		{
			if(cell.fog_id == fogID)
			{
				return cell;
			}
		}
		
		LogDebug.LogError("invalid fog ID:" + fogID);
		return default(WorldFog);
	}

	/// <summary>
	/// 查看某个fog的解锁是否符合条件
	/// </summary>
	/// <param name="fogID">Fog I.</param>
	public bool CanFogOpen(int fogID)
	{
		WorldFog fog = GetFog (fogID);
		// Uses the current radar level, one below the level Init uses to show tips, so a tip can
		// be visible before its fog may be opened.
		return fog.radar_level <= GetRadarLevel ();
	}

	/// <summary>
	/// 打开多个岛
	/// </summary>
	public void OpenFogs(List<int> planetIDs)
	{
		mPlanet.OpenFogs(planetIDs);

		for(int i=0;i<planetIDs.Count;i++)
		{
			int planetID = planetIDs [i];
			HexTile hex = mPlanet.Planet.Hexes[planetID];
			// After the planet component opens the islands, each hex is flagged openRevealer for
			// the fog of war.
			hex.openRevealer = true;
		}
	}
	
	/// <summary>
	/// 打开对应的一组岛的迷雾
	/// </summary>
	public void OpenFog(int fogID)
	{
		// Opens the fog's islands, destroys its tip object and drops it from mFogGo so it can no
		// longer be selected or picked by GetCanOpenFog, then records the planets as open.
		var item = GetFog(fogID);
		List<int> islandIDS = item.grid_id;

		OpenFogs(islandIDS);

		if (mFogGo.ContainsKey (fogID)) {
			GameObject go = mFogGo[fogID];
			UnityEngine.Object.Destroy(go);
			mFogGo.Remove(fogID);
		}

		foreach(int planetID in islandIDS)
		{
			// Appends without a Contains check, so a planet opened twice is listed twice.
			DataManager.Instance().worldOpenPlanets.Add(planetID);
		}
	}

	public bool HasAttackIsland()
	{
		return mPlanet.HasAttackIsland ();
	}

	/// <summary>
	/// Scans the tips of closed fogs and returns the ID of the openable one with the lowest
	/// NeedGold, keeping the first one enumerated on ties. It returns -1 when no tip reports
	/// CanOpen. For two openable tips needing 300 and 120 gold, it returns the 120 one.
	/// </summary>
	public int GetCanOpenFog()
	{
		int fogID = -1;
		int gold = 0;


		foreach (var cell in mFogGo)
		{
			PlanetOpenFogLimit limit = cell.Value.GetComponentInChildren<PlanetOpenFogLimit>();

			if (limit.CanOpen)
			{
				if (fogID == -1 || gold > limit.NeedGold)
				{
					fogID = limit.FogID;
					gold = limit.NeedGold;
				}
			}
		}

		return fogID;
	}

	public void showMilitaryPanel(bool visible)
	{
		// Without a tween there is no panel to move, so the call is ignored.
		if(mPlayTween == null)
			return;
		if (visible)
			mPlayTween.playDirection = AnimationOrTween.Direction.Forward;
		else {
			// Hiding the panel also hides the log detail dialog when its handler exists.
			if(WorldPlanetNGUIEventHandler.instance!=null)
			{
				WorldPlanetNGUIEventHandler.instance.ShowLogInfo(visible);
			}
			mPlayTween.playDirection = AnimationOrTween.Direction.Reverse;
		}
		mPlayTween.Play (true);
	}

	public bool isMilitaryPanelVisible()
	{
		// Reflects the last requested direction, not whether the tween has finished.
		return mPlayTween.playDirection == AnimationOrTween.Direction.Forward;
	}
}
