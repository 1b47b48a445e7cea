/*
 * Connects one ReinforcementItem to the pre-war window. When the window fills its data, the item
 * takes the window's Reinforcement id and is marked ready. Clicking the item toggles its ready
 * state and shows a localized tip built around the friend's name from the config table.
 */
using UnityEngine;

public class Reinforcement : MonoBehaviour {

    public PreWarWindow prewarWindow;

    public ReinforcementItem item;

	void Awake () {
        EventDelegate.Add(item.GetComponent<UIButton>().onClick, ClickItem);

        prewarWindow.FillDataEvent += InitItemsData;
	}

    void Start()
    {
    }

	public void ClickItem()
	{
        // Clicks do nothing while the window's reinforcement id is zero or negative.
        if (prewarWindow.Reinforcement > 0)
		{
			item.IsReady = !item.IsReady;

           string Name= GameConfig.GeneralConfig[ConfigTableName.Reinforcemennt_Instance][item.Reinforcement_id.ToString()][Reinforcemennt_Instance.Friend_name];
		   if(item.IsReady==true)
				TipShow.MsgTipInfo(I2.Loc.ScriptLocalization.Get("Battle/SuccorInfo1")+Name+I2.Loc.ScriptLocalization.Get("Battle/SuccorInfo2"));
		   else
				TipShow.MsgTipInfo(I2.Loc.ScriptLocalization.Get("Battle/SuccorInfo1")+Name+I2.Loc.ScriptLocalization.Get("Battle/SuccorInfo3"));
		}
	}

    public void InitItemsData()
	{
        item.Reinforcement_id = prewarWindow.Reinforcement;
        item.IsReady = true;
	}
}
