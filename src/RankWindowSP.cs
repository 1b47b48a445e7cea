/*
 * Ranking window with a global tab and a native tab. It is created once from a prefab by ShowRanks
 * and then reused through the static dlgRank. Turning a tab on hides all rows and asks RankNet for
 * a list: area "0" for global, or the device country code for native. The reply comes back through
 * OnReceivePackage, which fills the rows or shows a no-data label. OnDestroy clears both the
 * static reference and RankNet's handler so that late replies are ignored.
 */
using UnityEngine;

public class RankWindowSP : BaseWindow, INetPackageHandler
{
    public static RankWindowSP dlgRank = null;
    public UITable tableList;
    public UIPanel itemPanel;
    public UIToggle toggleGlobal;
    public UIToggle toggleNative;
    public UILabel labelOtherInfo;
    public UIScrollView scrollView;
    public UISprite spriteGlobalText;
    public UISprite spriteNativeText;
    public UISprite backgroundMask;

    /// <summary>
    /// Shared with RankListItem to block a second castle-visit request until the first reply
    /// arrives.
    /// </summary>
    public static bool loadingNet = false;

    void Start()
    {
        backgroundMask.SetAnchor(NGUITools.GetUIRoot().gameObject, -50, -50, 50, 50);
        // Any open tooltip is hidden as soon as the list scrolls.
        scrollView.onMomentumMove = () =>
        {
            EditorTooltip.Hide();
        };
        string language = I2.Loc.ScriptLocalization.Get("Normal/LanguagesSuf");
        spriteGlobalText.spriteName = "rank_globa_" + language;
        spriteNativeText.spriteName = "rank_native_" + language;
        EventDelegate.Add(toggleGlobal.onChange, delegate()
        {
            // onChange also fires when a toggle turns off, so only the toggle being turned on
            // sends a request.
            if (!toggleGlobal.value)
                return;
            DoNetRankRequest("0");
        });
        EventDelegate.Add(toggleNative.onChange, delegate()
        {
            if (!toggleNative.value)
                return;
            DoNetRankRequest(Area.getCountryCode());
        });
    }

    public override void ShowWindow(WindowShowEffect effect = WindowShowEffect.COMMON)
    {
        base.ShowWindow(effect);
        // Turning global on and native off makes the window open on the global tab each time it is
        // shown.
        toggleGlobal.Set(true);
        toggleNative.Set(false);
    }

    public void OnReceivePackage(object obj)
    {
        ranking_list ret = obj as ranking_list;
        // A null reply or an empty list shows the no-data label; the rows stay hidden from
        // SetNetLoadingInfo.
        if (ret != null && ret.Top_ranking_list.Count > 0)
        {
            SetOtherInfo(string.Empty);
            InitRankInfo(ret);
        }
        else
        {
            SetOtherInfo(I2.Loc.ScriptLocalization.Get("Rank/NoRankData"));
        }
    }

    public static void ShowRanks()
    {
        if (dlgRank == null)
        {
            // dlgRank is assigned only inside this load callback.
            Asset.Load(PathConst.ResUIRank + "RankWindow.prefab", (o) =>
            {
                Camera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
                GameObject win = NGUITools.AddChild(NGUITools.GetRoot(cam.gameObject),o as GameObject);
                dlgRank = win.GetComponent<RankWindowSP>();
                dlgRank.ShowWindow(WindowShowEffect.COMMON);
            });
        }
        else
        {
            dlgRank.ShowWindow(WindowShowEffect.COMMON);
        }
    }

    private void DoNetRankRequest(string area)
    {
        SetNetLoadingInfo();
        RankNet.GetRankingList(area, this);
    }

    public void OnBtnClose()
    {
        // Clearing the flag on close keeps a pending visit from blocking the visit buttons after
        // the window is reopened.
        loadingNet = false;
        EditorTooltip.Hide();
        HideWindow();
    }

    void OnDestroy()
    {
        dlgRank = null;
        RankNet.ResetHandlerNetNull();
    }

    private void SetNetLoadingInfo()
    {
        for (int i = 0; i < tableList.transform.childCount; i++)
        {
            Transform t = tableList.transform.GetChild(i);
            t.gameObject.SetActive(false);
        }
    }

    private void SetOtherInfo(string szText)
    {
        // An empty string hides the label.
        bool visible = szText != string.Empty;
        labelOtherInfo.gameObject.SetActive(visible);
        if (visible)
            labelOtherInfo.text = szText;
    }

    private void InitRankInfo(ranking_list rankList)
    {
        int i = 0;
        // Existing rows are reused first and named by their index; rows beyond the list length
        // stay hidden.
        for (i = 0; i < tableList.transform.childCount && i < rankList.Top_ranking_list.Count; i++)
        {
            Transform t = tableList.transform.GetChild(i);
            t.gameObject.name = i.ToString();
            t.gameObject.SetActive(true);
            RankListItem s = t.GetComponent<RankListItem>();
            s.SetDataInfo(rankList.Top_ranking_list[i]);
            s.UpdateUI();
        }

        // New rows are cloned from the itemPanel template only when the list has more entries than
        // existing rows.
        for (; i < rankList.Top_ranking_list.Count; i++)
        {
            GameObject child = NGUITools.AddChild(tableList.gameObject, itemPanel.gameObject);
            child.name = i.ToString();
            child.SetActive(true);
            RankListItem s = child.GetComponent<RankListItem>();
            s.SetDataInfo(rankList.Top_ranking_list[i]);
            s.UpdateUI();
        }
        tableList.Reposition();

        scrollView.UpdateScrollbars();
        // Resets the vertical scrollbar to 0 so each new list starts from the same end.
        scrollView.verticalScrollBar.value = 0;
    }
}
