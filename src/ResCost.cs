/*
 * Shows a resource cost: a small icon chosen by Type, and an amount whose colour reflects
 * affordability.
 */
using System;
using UnityEngine;

public class ResCost: MonoBehaviour
{
    public UISprite Res;
    public UILabel Num;
    public resource_type Type;
	public int ResNum{
		// Checks against the player's gold: for gold 100 and value 150 the second colour markup is
		// used, and for value 100 the first.
		set{ Num.text = DataManager.Instance().Player.Gold >= value? string.Format("[FFFFFF]{0}", value) : string.Format("[F70000]{0}", value); }
	}
    void Start()
    {
        Res.spriteName = GameConfig.GeneralConfig[ConfigTableName.Cost_Type][((int)Type).ToString()][Cost_Type.Icon_small];
    }
}
