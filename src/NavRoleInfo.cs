/*
 * Navigation label for an island's owner. Init keeps the island data and shows its name and level.
 * SetHome switches the label to the player's own entry, with a fixed name and head sprite, and
 * hides the change marker.
 */
using UnityEngine;

public class NavRoleInfo : MonoBehaviour
{
	public UISprite mChange;

	public UISprite mHead;

	public UILabel mName;

	public UILabel mLevel;

	public Planet.WorldIslandData mData;

	public void Init(Planet.WorldIslandData data)
	{
		this.mData = data;
		this.mName.text = data.data.Name;
		this.mLevel.text = string.Format("LV.{0}", data.data.Level);
	}

	public void initChange()
	{
		if (this.mData == null)
		{
			return;
		}
	}

	public void SetHome()
	{
		this.mName.text = "自己";
		this.mLevel.text = string.Empty;
		this.mHead.spriteName = "pvp";
		this.mChange.spriteName = string.Empty;
		NGUITools.SetActive(this.mChange.gameObject, false);
	}
}
