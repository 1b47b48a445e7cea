/*
 * Fills an island detail panel when IslandID is set. The setter reads the island from DataManager
 * and writes the gold, wood and stone rewards. It shows the change button only for PvP islands
 * past their refresh time, and colors the attack cost by whether the player's gold covers it. Both
 * buttons only close the shared operation dialog. GetItem finds or creates a row per object id
 * under Table.
 */
using System.Collections.Generic;
using UnityEngine;
using Thrift.Async;

public class IslandDetail : MonoBehaviour 
{
	/// <summary>
	/// Template cloned by GetItem for each new row.
	/// </summary>
	public GameObject prefabItem;
	public UITable Table;
	public UIWidget Container;
    public UILabel RecvGold;
    public UILabel RecvWood;
	public UILabel RecvStone;
    
	public UIButton btnChange;
	public UIButton btnAttack;
	public UILabel Cost;

	protected int islandID;
	static int tempIslandID = 0;

	public int IslandID 
	{
        set
        {
            islandID = value;
			island_data data = DataManager.Instance().worldIslands[islandID].data;
			RepositionTable();
            int level = DataManager.Instance().Player.Level;
            // Shown gold adds the island's gold to the attack_cost cell of the Level_Exp config
            // row keyed by the player level as text, e.g. level 7 reads row "7"; int.Parse throws
            // if that cell is not a whole number.
            int gold = data.Gold + int.Parse(GameConfig.GeneralConfig[ConfigTableName.Level_Exp][level.ToString()][Level_Exp.attack_cost]);
			RecvGold.text = gold.ToString();
			RecvWood.text = data.Wood.ToString();
			// This only ever hides the stone row's parent; nothing here shows it again, so it
			// stays hidden for any island set later on the same panel.
			if (DataManager.Instance().Player.StoneCapcity == 0)
			{
				RecvStone.transform.parent.gameObject.SetActive(false);
			}
			RecvStone.text = data.Stone.ToString();

			// Hidden first so a panel reused for another island does not keep the button state
			// from the previous one.
			NGUITools.SetActive(btnChange.gameObject, false);
			if (data.Enemy_type == enemy_type.Pvp &&
				TimeUtil.Local2GMT() >= TimeUtil.GetDateTime(data.Refresh_time))
			{
				NGUITools.SetActive(btnChange.gameObject, true);
			}
			// The buttons are wired only here, so they respond once IslandID has been set.
			EventDelegate.Add(btnAttack.onClick, new EventDelegate.Callback(OnBtnAttack));
			EventDelegate.Add(btnChange.onClick, new EventDelegate.Callback(OnBtnChange));

		    int cost = Level_Exp.GetAttackCost(DataManager.Instance().Player.Level);
		    // Gold equal to the cost counts as affordable and gets the first color tag.
		    Cost.text = DataManager.Instance().Player.Gold >= cost ? string.Format("[FFE240]{0}",cost) : string.Format("[F70000]{0}", cost);
		    // Re-lays out the table holding the reward labels so the rows close up around a hidden
		    // stone row.
		    NGUITools.FindInParents<UITable>(RecvWood.gameObject).Reposition();
		}
	}

	private void RepositionTable()
	{
		Table.repositionNow = true;
		// More than five rows selects the taller height; exactly five keeps the shorter one.
		// Setting repositionNow makes NGUI lay the table out again on its next update.
		if (Table.GetChildList().Count > 5)
		{
			Container.height = 484;
		}
		else
		{
			Container.height = 354;
		}
	}
    
	/// <summary>
	/// Returns the first child whose ObjectID matches; otherwise clones prefabItem under Table, and
	/// setting ObjectID on the new row fills its icon and level. Every child of Table must carry an
	/// IslandDetailItem, or the lookup dereferences null.
	/// </summary>
	IslandDetailItem GetItem(int ObjectID)
	{
		List<Transform> list = Table.GetChildList();
		foreach (Transform tr in list)
		{
			IslandDetailItem item = tr.gameObject.GetComponent<IslandDetailItem>();
			if (item.ObjectID == ObjectID)
			{
				return item;
			}
		}
		GameObject newGameObject = NGUITools.AddChild(Table.gameObject, prefabItem);
		NGUITools.SetActive(newGameObject, true);
		IslandDetailItem newItem = (IslandDetailItem)newGameObject.GetComponent<IslandDetailItem>();
		newItem.ObjectID = ObjectID;
		return newItem;
	}
    
	public void OnBtnChange()
	{
        WorldPlanetUtil.DestroyOperDlg();
	}

	public void OnBtnAttack()
	{
		WorldPlanetUtil.DestroyOperDlg();
	}
}
