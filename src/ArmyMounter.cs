/*
 * Lists the kinds of small icons on an army marker, and defines an icon item that picks its sprite
 * by kind and resizes to it.
 */
using UnityEngine;

public enum MIcType
{
	Merge,
	Mergeable,
	Attackable,
	Buff,
	CrowdBooK,
	CrowdNuQi,
	CrowdMedicine,
}

public class MIconItem : MonoBehaviour
{
	protected MIcType _type;
	protected int _buffTye;
	public UIWidget widget;
	public UISprite iconSprite;

	public void Set(MIcType type, int buffType = -1, int icon = -1)
	{
		this._type = type;
		this._buffTye = buffType;
		string spc = string.Empty;
		// Merge and Mergeable share one sprite, and the Crowd kinds match no branch, so they get
		// an empty sprite name.
		if (type == MIcType.Merge || type == MIcType.Mergeable)
		{
			spc = "mergeIcon";
		}
		else if (type == MIcType.Attackable)
		{
			spc = "attackableIcon";
		}
		else if (type == MIcType.Buff) 
		{
			spc = "buff_" + icon;
		}
		iconSprite.spriteName = spc;
		widget.MakePixelPerfect ();
	}

	public MIcType type
	{
		get { return this._type; }
	}
	public int buffType
	{
		get { return this._buffTye; }
	}
}
