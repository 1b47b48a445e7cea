/*
 * Shows or hides a science notice panel over a building. The state is re-checked at most every 0.1
 * s of game time from FixedUpdate, and once in Start. The panel is shown only when research is
 * available for this building type. It is hidden while the building is selected or operating, or
 * while research of that type is in progress.
 */
using UnityEngine;
using Construction;

public class SDBuildPanelControl : MonoBehaviour
{
	[HideInInspector]
	public int holeID;
	[HideInInspector]
	public building_type bType;
	[HideInInspector]
	public SDBuildPanel panel;
	
	float mNextUpdateTime;
	float mUpdateFre = 0.1f;
	bool mShowPanel;
	GameObject cachePanel;
	
	void Start()
	{
		mNextUpdateTime = Time.time;
		cachePanel = panel.gameObject;
		UpdatePanel();
	}
	
	bool BuildHasResearch()
	{
		if (bType == building_type.ZHANZHENGXUEYUAN)
		{
			// Any type other than ZHANZHENGXUEYUAN falls through to the Tushuguan check.
			return ScienceSys.Instance().KeyanHasResearch();
		}
		return ScienceSys.Instance().TushuguanhasResearch();
	}
	
	void FixedUpdate()
	{
		float curTime = Time.time;
		if (mNextUpdateTime < curTime)
		{
			// With mUpdateFre 0.1, a check at time 1.00 schedules the next check for after 1.10.
			mNextUpdateTime = curTime + mUpdateFre;
			UpdatePanel();
		}
	}
	
	void UpdatePanel()
	{
		mShowPanel = BuildHasResearch();
		if (Construction.BuildingManager.Instance.Contain(holeID))
		{
			var item = BuildingManager.Instance.Get(holeID);
			if (item.behavior.selected || item.IsOperating())
			{
				mShowPanel = false;
			}
		}
		if (bType == building_type.TUSHUGUAN && ScienceSys.Instance().GetTushuguanResearching() != null)
		{
			mShowPanel = false;
		}
		if (bType == building_type.ZHANZHENGXUEYUAN && ScienceSys.Instance().GetKeyanResearching() != null)
		{
			mShowPanel = false;
		}
		// Only toggles the panel when its state changes. Each time the panel appears, it fades in
		// from alpha 0 to 1 over one second.
		if (mShowPanel != NGUITools.GetActive(cachePanel))
		{
			NGUITools.SetActive(cachePanel, mShowPanel);
			if (mShowPanel)
			{
				TweenAlpha t = TweenAlpha.Begin(cachePanel, 1f, 1f);
				t.from = 0;
			}
		}
	}
}
