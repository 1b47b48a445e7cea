/*
 * Window that holds one ScienceInfo item under its content. The item's back and close events run
 * the caller's callbacks and then close this window. C# multicast delegates run in the order they
 * are added, and the caller's delegates are added first.
 */
using UnityEngine;
using GameConfigs;

public class SDArmy : BaseWindow
{
    /// <summary>
    /// Takes the level from ScienceSys research data for ArmyType, then uses the player's own camp
    /// and an areaSwap of 0.
    /// </summary>
    public void Init(int ArmyType, SDItemInfo.BtnBack btnBack, SDItemInfo.BtnClose btnClose)
    {
        research_data research_d = ScienceSys.Instance().GetResearchData(ArmyType);
        GameObject go = NGUITools.AddChild(content.gameObject, Resources.Load("Prefab/UI/ScienceDevelop/Prefabs/ScienceInfo") as GameObject);
        SDItemInfo item = go.GetComponent<SDItemInfo>();
        item.Init(ArmyType, research_d.Level, CampBelongType.Camp_Mine, 0);
        item.OnBtnBackDel += btnBack;
        item.OnBtnCloseDel += btnClose;

        item.OnBtnBackDel += OnBtnBack;
        item.OnBtnCloseDel += OnBtnClose;
    }

    /// <summary>
    /// Same as the other overload, but the caller supplies the level, camp and areaSwap directly.
    /// </summary>
    public void Init(int ArmyType, int level, CampBelongType campType, SDItemInfo.BtnBack btnBack, SDItemInfo.BtnClose btnClose, int areaSwap = 0)
    {
        GameObject go = NGUITools.AddChild(content.gameObject, Resources.Load("Prefab/UI/ScienceDevelop/Prefabs/ScienceInfo") as GameObject);
        SDItemInfo item = go.GetComponent<SDItemInfo>();
        item.Init(ArmyType, level, campType, areaSwap);
        item.OnBtnBackDel += btnBack;
        item.OnBtnCloseDel += btnClose;

        item.OnBtnBackDel += OnBtnBack;
        item.OnBtnCloseDel += OnBtnClose;
    }

	public void Close()
	{
		DestroyWindow ();
	}

    public override void HideWindow()
    {
        // Removes the model shown by ModelCamera before closing, so it doesn't outlive the window.
        ModelCamera.Instance.DeleteModel();
        Close();
    }

    public void OnBtnBack()
    {
        Close();
    }
    public void OnBtnClose()
    {
        Close();
    }
}
