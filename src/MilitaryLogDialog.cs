/*
 * Builds the military log list from an enemy_activity_bag. ParseBattleLog destroys the table's
 * existing rows. It then adds one row for each non-empty daily summary, each battle report and
 * each island refresh record, naming every row with its time as a file-time number. The table's
 * custom sort reads those names to put the newest rows first, and once the rows are laid out the
 * scroll view returns to its starting position. ShowLoading and HideLoading swap the table with a
 * loading indicator.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MilitaryLogDialog : MonoBehaviour
{
	public UITable mLogTable;

	public MilitaryLogInfoDialog mLogInfo;

	public GameObject mLogInfoItem;

	public GameObject mLogSummaryItem;

	public GameObject loading;

	public UILabel Title;

	private UIScrollView scrollView;

	private void Start()
	{
		// Every row name must be a numeric string, as the three row builders set it. Any other
		// child name makes long.Parse throw while sorting.
		this.mLogTable.onCustomSort = new Comparison<Transform>(MilitaryLogDialog.SortComparison);
		this.Title.text = I2.Loc.ScriptLocalization.Get("WorldPlanet/LogTitle");
		this.scrollView = base.gameObject.GetComponentInChildren<UIScrollView>();
	}

	public void ShowLoading()
	{
		NGUITools.SetActive(this.mLogTable.gameObject, false);
		NGUITools.SetActive(this.loading, true);
	}

	public void HideLoading()
	{
		// Returns quietly if either the table or the loading object is missing or destroyed.
		if (this.mLogTable == null || this.loading == null)
		{
			return;
		}
		NGUITools.SetActive(this.mLogTable.gameObject, true);
		NGUITools.SetActive(this.loading, false);
	}

	/// <summary>
	/// Sorts descending by numeric name. For names "200" and "100", (200, 100) returns -1, so the
	/// larger file time, meaning the newer row, comes first.
	/// </summary>
	public static int SortComparison(Transform x, Transform y)
	{
		long num = long.Parse(x.name);
		long num2 = long.Parse(y.name);
		if (num < num2)
		{
			return 1;
		}
		if (num > num2)
		{
			return -1;
		}
		return 0;
	}

	public void ParseBattleLog(enemy_activity_bag bag)
	{
		if (this.mLogTable == null)
		{
			return;
		}
		// Children are collected first and destroyed afterwards, so destroying them does not
		// disturb the indexed walk over the transform's children.
		List<GameObject> list = new List<GameObject>();
		int i = 0;
		int childCount = this.mLogTable.gameObject.transform.childCount;
		while (i < childCount)
		{
			list.Add(this.mLogTable.gameObject.transform.GetChild(i).gameObject);
			i++;
		}
		foreach (GameObject current in list)
		{
			NGUITools.Destroy(current);
		}
		DateTime finishTime = TimeUtil.FinishTime;
		foreach (enemy_activity_daily current2 in bag.Dailies)
		{
			DateTime dateTime = TimeUtil.GetDateTime(current2.Report_time);
			if (finishTime < dateTime)
			{
				finishTime = dateTime;
			}
			this.ParseBattleLog_Summary(current2.Spied_times, current2.Attacked_times, current2.Lost_times, current2.Report_time);
		}
		foreach (battle_info current3 in bag.Battle_infos)
		{
			DateTime dateTime2 = TimeUtil.GetDateTime(current3.Create_time);
			if (finishTime < dateTime2)
			{
				finishTime = dateTime2;
			}
			this.ParseBattleLog_Report(current3);
		}
		foreach (island_refresh_record current4 in bag.Island_refresh_records)
		{
			DateTime dateTime3 = TimeUtil.GetDateTime(current4.Refreshed_time);
			if (finishTime < dateTime3)
			{
				finishTime = dateTime3;
			}
			this.ParseBattleLog_Island(current4);
		}
		// Repositioning applies the custom sort. The callback then moves the scroll view back to
		// its starting position once the rows are placed.
		this.mLogTable.repositionNow = true;
		this.mLogTable.onReposition = delegate
		{
			if (this.scrollView != null)
			{
				this.scrollView.ResetPosition();
			}
		};
	}

	protected void ParseBattleLog_Summary(int spy, int attack, int eliminate, datetime _time)
	{
		// A day whose three counts are all zero adds no row.
		if (spy == 0 && attack == 0 && eliminate == 0)
		{
			return;
		}
		DateTime dateTime = TimeUtil.GetDateTime(_time);
		// The converted time is both subtracted from local DateTime.Now for the relative label and
		// used as the row's sort key.
		DateTime dateTime2 = TimeUtil.GMT2Local(dateTime);
		TimeSpan timeSpan = DateTime.Now - dateTime2;
		GameObject gameObject = NGUITools.AddChild(this.mLogTable.gameObject, this.mLogSummaryItem);
		// The row name is the file time as a decimal string. Later times give larger numbers,
		// which SortComparison reads back.
		gameObject.name = dateTime2.ToFileTime().ToString();
		LogSummaryItemDialog component = gameObject.GetComponent<LogSummaryItemDialog>();
		component.SetSummary(spy, attack, eliminate, this.GetEventTime(timeSpan));
	}

	protected void ParseBattleLog_Report(battle_info report)
	{
		DateTime dateTime = TimeUtil.GetDateTime(report.Create_time);
		DateTime dateTime2 = TimeUtil.GMT2Local(dateTime);
		TimeSpan timeSpan = DateTime.Now - dateTime2;
		GameObject gameObject = NGUITools.AddChild(this.mLogTable.gameObject, this.mLogInfoItem);
		gameObject.name = dateTime2.ToFileTime().ToString();
		// The item component is searched in children as well, so it need not sit on the prefab
		// root.
		LogInfoItemDialog componentInChildren = gameObject.GetComponentInChildren<LogInfoItemDialog>();
		componentInChildren.SetBattleReport(report, this.GetEventTime(timeSpan));
	}

	protected void ParseBattleLog_Island(island_refresh_record record)
	{
		DateTime dateTime = TimeUtil.GetDateTime(record.Refreshed_time);
		DateTime dateTime2 = TimeUtil.GMT2Local(dateTime);
		TimeSpan timeSpan = DateTime.Now - dateTime2;
		GameObject gameObject = NGUITools.AddChild(this.mLogTable.gameObject, this.mLogInfoItem);
		gameObject.name = dateTime2.ToFileTime().ToString();
		LogInfoItemDialog componentInChildren = gameObject.GetComponentInChildren<LogInfoItemDialog>();
		componentInChildren.SetIslandRefresh(record, this.GetEventTime(timeSpan));
	}

	/// <summary>
	/// Fills the localized "TimeAgo" format with the span as formatted by TimeUtil.
	/// </summary>
	private string GetEventTime(TimeSpan timeSpan)
	{
		return string.Format(I2.Loc.ScriptLocalization.Get("TimeAgo"), TimeUtil.Format(timeSpan));
	}
}
