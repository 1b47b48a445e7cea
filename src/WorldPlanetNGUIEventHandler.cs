/*
 * Routes clicks from the world-map military log to the log dialogs, the camera and
 * WorldPlanetUtil. The singleton is set in Awake and cleared in OnDestroy;
 * WorldPlanetUtil.showMilitaryPanel uses it to hide the detail dialog. Each click handler closes
 * any open fog dialog before moving the camera. The island handlers act on the island only inside
 * FocusIsland's callback, once the camera has reached it.
 */
using UnityEngine;

public class WorldPlanetNGUIEventHandler : MonoBehaviour
{
	public MilitaryLogDialog mLog;
	public MilitaryLogInfoDialog mLogInfo;

	/// */ \\\---------------------------------------------------------------
	/// Singleton
	/// \\\ ---------------------------------------------------------------
	/// <summary>
	/// The singleton instance for WorldPlanetNGUIEventHandler
	/// </summary>
	public static WorldPlanetNGUIEventHandler instance;

	/// <summary>
	/// Initialize the singleton instance.
	/// </summary>
	void Awake ()
	{
		instance = this;
	}

	/// */ \\\---------------------------------------------------------------
	/// Unity lifecycle
	/// \\\ ---------------------------------------------------------------
	void Start ()
	{		
	}

	void OnDestroy ()
	{
		instance = null;
	}
	public void ParseBattleLog(enemy_activity_bag bag)
	{
		mLog.ParseBattleLog(bag);
	}

	public void ShowLogInfo(bool bVisible)
	{
		NGUITools.SetActive (mLogInfo.gameObject, bVisible);
	}

	public void OnBtnMilitaryInfoBattleClick(battle_info info,UISprite diamond)
	{
		// Shows the battle report in the detail dialog and then returns the camera to the home
		// island.
		NGUITools.SetActive (mLogInfo.gameObject, true);
		WorldPlanetUtil.DestroyOperDlg();
		mLogInfo.SetReport (info,diamond);
		WorldPlanetUtil.Instance ().BackHome ();
	}

	public void OnBtnMilitaryInfoIslandClick (island_refresh_record record)
	{
		NGUITools.SetActive (mLogInfo.gameObject, false);
		WorldPlanetUtil.DestroyOperDlg();
		// The record's island ID is converted to a planet ID before focusing. The callback gets
		// the focused ID, looks the island object up, and skips the click if there is none.
		int planetID = World_Map_Template.GetPlanetID (record.Island_id);

		TouchesHandler.SceneInstance.FocusIsland(planetID,0.5f,(int x)=>
		                                         {
			GameObject island = WorldPlanetUtil.Instance ().GetIslandByID (x);
			if(island!=null)
			{
				island.GetComponent<NavIslandClick>().OnItemClick(record);
			}
		}
		,false);
	}

	public void OnBtnMilitaryInfoSummary(int spy,int attack,int eli,string time)
	{
		NGUITools.SetActive (mLogInfo.gameObject, false);
		WorldPlanetUtil.DestroyOperDlg();
		// The summary counts are shown on the home island once the camera reaches it.
		TouchesHandler.SceneInstance.FocusIsland(WorldPlanetUtil.Instance().mHomeID,0.5f,(int x)=>
		                                         {
			GameObject island = WorldPlanetUtil.Instance ().GetIslandByID (x);
			if(island!=null)
			{
				island.GetComponent<NavIslandClick>().OnSummryClick(spy,attack,eli,time);
			}
		}
		,false);
	}

	public void OnBtnMilitarySummaryClick()
	{
		NGUITools.SetActive (mLogInfo.gameObject, false);
		WorldPlanetUtil.Instance ().BackHome ();
	}

	public void OnBtnHomeClick()
	{
		WorldPlanetUtil.Instance ().BackHome ();
	}

	public void OnBtnCloseMilitary()
	{
		WorldPlanetUtil.Instance ().showMilitaryPanel (false);
		NGUITools.SetActive (mLogInfo.gameObject, false);
	}

	public void OnBtnReview()
	{
	}
}
