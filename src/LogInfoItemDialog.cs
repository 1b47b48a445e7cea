/*
 * One row of the military log list, showing either a battle report or an island refresh record
 * with an icon, localized event text and a relative time. The two Set methods choose the mode and
 * keep the record. A click makes this row the single highlighted row through a static field shared
 * by all rows. It then passes the stored record to the world-planet event handler that matches the
 * mode. GetEvent is a static helper that maps a refresh record's enemy type to localized title and
 * detail strings.
 */
using UnityEngine;

public class LogInfoItemDialog : MonoBehaviour
{
	protected enum mode
	{
		Battle_Report,
		Island_Refresh
	}

	private static readonly string SpriteName_BgNormal = "mi_item_bg_normal";

	private static readonly string SpriteName_BgSelect = "mi_item_bg_select";

	private static readonly string SpriteName_ArrowNormal = "arrow_normal";

	private static readonly string SpriteName_ArrowSelect = "arrow_select";

	private static readonly string SpriteName_My = "mi_my";

	private static readonly string SpriteName_Activity = "mi_activity";

	private static readonly string SpriteName_PvP = "mi_pvp";

	private static readonly string SpriteName_Boss = "mi_boss";

	private static readonly string SpriteName_Npc = "mi_npc";

	private static readonly string SpriteName_Rp_Gold = "rp_gold";

	private static readonly string SpriteName_Rp_Wood = "rp_wood";

	private static readonly string SpriteName_Rp_Stone = "rp_stone";

	public UILabel mEvent;

	public UILabel mTime;

	public UISprite mDiamond;

	public UISprite mIcon;

	public UISprite mBg;

	public UISprite mArrow;

	/// <summary>
	/// Shared by every row: the row currently highlighted, or null. Select swaps it, and OnDestroy
	/// of any row resets it to null, whichever row was the selected one.
	/// </summary>
	protected static LogInfoItemDialog ItemSelect;

	/// <summary>
	/// Set by SetBattleReport or SetIslandRefresh; OnBtnClick uses it to decide which handler
	/// receives the stored record.
	/// </summary>
	protected LogInfoItemDialog.mode mMode;

	protected battle_info mReport;

	protected island_refresh_record mIslandRefresh;

	private void OnDestroy()
	{
		LogInfoItemDialog.ItemSelect = null;
	}

	private void Start()
	{
		// The click is registered on the row's own GameObject, so the whole row is the hit area.
		UIEventListener.Get(base.gameObject).onClick = new UIEventListener.VoidDelegate(this.OnBtnClick);
	}

	private void OnBtnClick(GameObject obj)
	{
		// The highlight changes before the handler runs, so the previously selected row is already
		// reverted when the details open.
		this.Select();
		if (this.mMode == LogInfoItemDialog.mode.Battle_Report)
		{
			WorldPlanetNGUIEventHandler.instance.OnBtnMilitaryInfoBattleClick(this.mReport, this.mDiamond);
		}
		else if (this.mMode == LogInfoItemDialog.mode.Island_Refresh)
		{
			WorldPlanetNGUIEventHandler.instance.OnBtnMilitaryInfoIslandClick(this.mIslandRefresh);
		}
	}

	public void Select()
	{
		// UnSelect on the old row clears the static, and the static is then set to this row.
		// Reselecting the same row just re-applies the selected sprites.
		if (LogInfoItemDialog.ItemSelect != null)
		{
			LogInfoItemDialog.ItemSelect.UnSelect();
		}
		LogInfoItemDialog.ItemSelect = this;
		this.SetSprite(this.mBg, LogInfoItemDialog.SpriteName_BgSelect);
		this.SetSprite(this.mArrow, LogInfoItemDialog.SpriteName_ArrowSelect);
	}

	public void UnSelect()
	{
		LogInfoItemDialog.ItemSelect = null;
		this.SetSprite(this.mBg, LogInfoItemDialog.SpriteName_BgNormal);
		this.SetSprite(this.mArrow, LogInfoItemDialog.SpriteName_ArrowNormal);
	}

	private void SetSprite(UISprite sp, string name)
	{
		sp.spriteName = name;
	}

	public void SetBattleReport(battle_info report, string time)
	{
		this.mMode = LogInfoItemDialog.mode.Battle_Report;
		this.mReport = report;
		string text = string.Empty;
		string spriteName = string.Empty;
		// Only PvP and resource-point battles get a text key and icon. Any other enemy type leaves
		// both empty, so the label shows the lookup of an empty key and the icon sprite name is
		// empty.
		if (report.Enemy_type == enemy_type.Pvp)
		{
			// An Is_attacker_won value of 1 picks the exploited or raided key. Any other value
			// picks the defended key.
			text = ((report.Is_attacker_won != 1) ? "WorldPlanet/MiDefense" : "WorldPlanet/MiExploited");
			spriteName = LogInfoItemDialog.SpriteName_My;
		}
		else if (report.Enemy_type == enemy_type.ResourcePoint)
		{
			text = ((report.Is_attacker_won != 1) ? "WorldPlanet/ResourcePointDefended" : "WorldPlanet/ResourcePointRaided");
			// The icon follows the resource type of the island named in the report, so
			// report.Island_id must resolve in worldIslands. A type other than gold, wood or stone
			// leaves the icon empty.
			resource_type resType = ResPoint.GetResType(DataManager.Instance().worldIslands[report.Island_id].data.Ext_id);
			if (resType == resource_type.GOLD)
			{
				spriteName = LogInfoItemDialog.SpriteName_Rp_Gold;
			}
			else if (resType == resource_type.WOOD)
			{
				spriteName = LogInfoItemDialog.SpriteName_Rp_Wood;
			}
			else if (resType == resource_type.STONE)
			{
				spriteName = LogInfoItemDialog.SpriteName_Rp_Stone;
			}
		}
		this.mEvent.text = I2.Loc.ScriptLocalization.Get(text);
		this.mTime.text = time;
		// The diamond badge shows only for an unclaimed defender reward. For example,
		// Defender_get_diamond 5 with settled 0 shows it, and settled 1 hides it.
		bool flag = report.Defender_get_diamond > 0 && report.Defender_get_diamond_settled == 0;
		NGUITools.SetActive(this.mDiamond.gameObject, flag);
		this.SetSprite(this.mIcon, spriteName);
	}

	/// <summary>
	/// Both outputs stay empty for enemy types not listed. Resource points reuse the PvP title key
	/// but have their own detail key.
	/// </summary>
	public static void GetEvent(island_refresh_record record, out string title, out string detail)
	{
		title = string.Empty;
		detail = string.Empty;
		if (record.Enemy_type == enemy_type.Activity)
		{
			title = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventActivity");
			detail = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventDetailActivity");
		}
		else if (record.Enemy_type == enemy_type.Boss)
		{
			title = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventBoss");
			detail = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventDetailBoss");
		}
		else if (record.Enemy_type == enemy_type.Creeps)
		{
			title = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventNpc");
			detail = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventDetailNpc");
		}
		else if (record.Enemy_type == enemy_type.Pvp)
		{
			title = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventPvP");
			detail = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventDetailPvP");
		}
		else if (record.Enemy_type == enemy_type.ResourcePoint)
		{
			title = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventPvP");
			detail = I2.Loc.ScriptLocalization.Get("WorldPlanet/Mi/RpLogTitleLost");
		}
	}

	public void SetIslandRefresh(island_refresh_record record, string time)
	{
		this.mMode = LogInfoItemDialog.mode.Island_Refresh;
		this.mIslandRefresh = record;
		// Refresh records carry no diamond reward, so the badge is hidden whatever this row showed
		// before.
		NGUITools.SetActive(this.mDiamond.gameObject, false);
		string text = string.Empty;
		string spriteName = string.Empty;
		// Unlike SetBattleReport, the text is localized inside each branch. An unmatched enemy
		// type leaves both the label and the icon empty.
		if (record.Enemy_type == enemy_type.Activity)
		{
			text = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventActivity");
			spriteName = LogInfoItemDialog.SpriteName_Activity;
		}
		else if (record.Enemy_type == enemy_type.Boss)
		{
			text = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventBoss");
			spriteName = LogInfoItemDialog.SpriteName_Boss;
		}
		else if (record.Enemy_type == enemy_type.Creeps)
		{
			text = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventNpc");
			spriteName = LogInfoItemDialog.SpriteName_Npc;
		}
		else if (record.Enemy_type == enemy_type.Pvp)
		{
			text = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventPvP");
			spriteName = LogInfoItemDialog.SpriteName_PvP;
		}
		else if (record.Enemy_type == enemy_type.ResourcePoint)
		{
			text = I2.Loc.ScriptLocalization.Get("WorldPlanet/MiEventPvP");
			resource_type resType = ResPoint.GetResType(DataManager.Instance().worldIslands[record.Island_id].data.Ext_id);
			if (resType == resource_type.GOLD)
			{
				spriteName = LogInfoItemDialog.SpriteName_Rp_Gold;
			}
			else if (resType == resource_type.WOOD)
			{
				spriteName = LogInfoItemDialog.SpriteName_Rp_Wood;
			}
			else if (resType == resource_type.STONE)
			{
				spriteName = LogInfoItemDialog.SpriteName_Rp_Stone;
			}
		}
		this.mEvent.text = text;
		this.mIcon.spriteName = spriteName;
		this.mTime.text = time;
	}
}
