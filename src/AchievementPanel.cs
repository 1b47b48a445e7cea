/*
 * Shows a horizontal strip of achievement items built from the achievement config table, fills it
 * with the player's achievement data and tweens the strip toward the first item whose reward can
 * be taken. Start hooks the scroll view's drag events, builds the items once through InitDictAchs
 * and then applies data; ShowWindow refreshes each item's UI and reapplies data, and
 * OnReceiveListAchievement reapplies data when a list arrives. Item panels are kept per
 * achievement type in dictAchs, while _lstAchievement keeps the types in table order so that a
 * type can be turned into a slot index in the strip. Close unregisters the network handlers, and
 * hiding resets the scroll and tween state and then waits one frame before the base hide.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using System.Collections.Generic;

public class AchievementPanel : BaseWindow , IAchievementNetHandler
{
    #region Unity Components

    //sub buttons
    public UIWidget itemPre;
    public UIPanel achievementsList;
    public Transform transNode;

    #endregion


    #region private fields define

    //achievements logic.
    private UIScrollView _scrollView;
    /// <summary>
    /// True while the user drags the list; ScrollTo returns at once while it is set, so an
    /// automatic tween never competes with a drag.
    /// </summary>
    private bool _draging = false;
    /// <summary>
    /// Item panel per achievement type; a later item with the same type replaces the earlier entry.
    /// </summary>
    private Dictionary<int, AchievementItemPanel> dictAchs = new Dictionary<int, AchievementItemPanel>();
    /// <summary>
    /// Types of the star-1 table rows in insertion order; because InsertInitAchItem places each new
    /// item one width to the right, index i here is also the item's slot in the strip, which
    /// ScrollTo relies on.
    /// </summary>
    private List<int> _lstAchievement = new List<int>();

    #endregion

    #region Unity system

    void Start()
    {
        _scrollView = this.achievementsList.gameObject.GetComponent<UIScrollView>();
        _scrollView.onDragStarted += delegate
        {
            _draging = true;
        };

        _scrollView.onDragFinished += delegate
        {
            _draging = false;
        };

        this.InitDictAchs();
        this.SetAchievementsValue();
    }

    #endregion
    /// <summary>
    /// 点击关闭
    /// </summary>
    public void Close()
    {
		// Both handler registrations are dropped before hiding, so list updates stop reaching a
		// closed panel.
		AchievementNet.UnRegisterAwardAchivementhandler();
		AchievementNet.UnRegisterAchievementsHandler(this);
        this.HideWindow();
    }

    /// <summary>
    /// 刷新窗口，一定要重写。
    /// </summary>
    public override void HideWindow()
    {
        Reset();

        base.StartCoroutine("WaittingforOneFrameHide");// 等待1帧，否则UIPanel中的AchievementItemPanel代码无法找到匹配的Panel...
    }

    private IEnumerator WaittingforOneFrameHide()
    {
        // Yielding any non-yield-instruction value waits exactly one frame.
        yield return 1;

        base.HideWindow();
    }

    /// <summary>
    /// Restores the rest layout that ScrollTo's finish callback also uses: panel at (0,23,0), zero
    /// clip offset and zero right anchor, with the strip moved back to its origin.
    /// </summary>
    private void Reset()
    {
        this.achievementsList.GetComponent<UIScrollView>().ResetPosition();
        this.achievementsList.transform.localPosition = new Vector3(0, 23, 0);
        this.achievementsList.clipOffset = Vector2.zero;
        this.achievementsList.rightAnchor.absolute = 0;

        // Removing the tween stops any running scroll; ScrollTo adds a new TweenPosition when none
        // is found.
        GameObject.DestroyImmediate(this.transNode.GetComponent<TweenPosition>());
        this.transNode.localPosition = Vector3.zero;

        this.achievementsList.rightAnchor.absolute = 0;
    }

	/// <summary>
	/// Builds one sample entry of type 1 with value 13 and take flags 1, 1, 0 and stores it as the
	/// whole achievement list in the data manager.
	/// </summary>
	private void TestLoad()
	{
		List<achievement> lst = new List<achievement> ();
		
		achievement item = new achievement ();
		item.Type = 1;
		item.Value = 13;
		item.Is_take_list = new List<short>();
		item.Is_take_list.Add(1);
		item.Is_take_list.Add(1);
		item.Is_take_list.Add(0);
		
		lst.Add (item);

		DataManager.Instance().mAchievement.SetAchievementsList(lst);
	}

    /// <summary>
    /// 显示窗口，一定要重写。
    /// </summary>
    /// <param name="effect"></param>
    public override void ShowWindow(WindowShowEffect effect = WindowShowEffect.COMMON)
    {
        base.ShowWindow(effect);
        // Items refresh their own UI first, then current data is applied and the scroll target
        // recomputed.
        this.UpdateUIList();

        this.SetAchievementsValue();
    }

    #region IAchievementNetHandler

    /// <summary>
    /// New-achievement notices do not change this panel; only a full list triggers a refresh.
    /// </summary>
    public void OnReceiveNewsAchivement()
    {

    }


    public void OnReceiveListAchievement()
    {
        this.SetAchievementsValue();
    }

    #endregion

    #region ui logic


    private void InitDictAchs()
    {
        // Items are built only while the dictionary is empty, so later Start calls do not add
        // duplicates.
        if(this.dictAchs.Count <= 0)
        {
            // Counts every table row, not only star-1 rows, so the index given to each item is its
            // row position in the table; rows with stars 1, 2, 1 give the two items indices 0 and
            // 2.
            int count = 0;

            ConfigTable table = GameConfig.GeneralConfig[ConfigTableName.Achivement_Template];

            foreach(string key in table.Keys)
            {
                // int.Parse throws if the star column is not an integer.
                int star = int.Parse(table[key][Achievement_Template.star]);

                if( star == 1)
                {
                    int iAchID = int.Parse(key);
                    // These values are matched against each item's data.type in ScrollToIndex, so
                    // they must use the same type numbering.
                    this._lstAchievement.Add(int.Parse(table[key][Achievement_Template.type]));

                    //create a new one
                    AchievementData data = new AchievementData(iAchID, 0, false, false);
                    this.InsertInitAchItem(data, this.achievementsList, this.itemPre, count);
                }

                count++;
            }
        }
    }


    /// <summary>
    /// Copies every achievement from the data manager into its item through SetValue, then tries to
    /// scroll to a takeable item.
    /// </summary>
    private void SetAchievementsValue()
    {
        List<achievement> lst = DataManager.Instance().mAchievement.GetAchievementsList();

        for (int i = 0; i < lst.Count; i++)
        {
            achievement item = lst[i];

            SetValue(item);
        }

        this.ScrollTo();
    }

    /// <summary>
    /// Turns the box colliders of all items on or off, so items cannot be tapped while the strip is
    /// tweening.
    /// </summary>
    public void SetScrollEnable(bool enable)
    {
        foreach (int type  in dictAchs.Keys)
        {
            dictAchs[type].GetComponent<BoxCollider>().enabled = enable;
        }
    }

    private void ScrollTo()
    {   
        if (this._draging)
        {
            return;
        }
        // Colliders stay off until the tween's finish callback, or until no target is found just
        // below.
        this.SetScrollEnable(false);
        //compute index, through data.
        int iIndex = ScrollToIndex();
        if (iIndex == -1)
        {
            this.SetScrollEnable(true);
            return;
        }
        float duration = 0.3f;
        // Moves the target slot to the left edge while cancelling the panel's current scroll
        // offset; slot 2, width 200 and panel x -50 give -400 + 50 = -350.
        float scrollX = - iIndex * this.itemPre.width - this.achievementsList.transform.localPosition.x;
        TweenPosition tween = this.transNode.gameObject.GetComponent<TweenPosition>();
        if (tween == null)
        {
            tween = this.transNode.gameObject.AddComponent<TweenPosition>();
        }

        // The tween is reused when present, so it is rewound before new endpoints are set.
        tween.ResetToBeginning();
        tween.from = new Vector3(this.transNode.localPosition.x, 0, this.transNode.localPosition.z);
        tween.to = new Vector3(scrollX, tween.from.y, tween.from.z);
        tween.duration = duration;
        // On finish the panel's scroll offset is folded into the strip and the panel is put back
        // at rest, so the picture stays the same: strip -350 and panel -50 become strip -400 and
        // panel 0.
        tween.SetOnFinished(new EventDelegate(() =>
        {
            float targetX = this.transNode.localPosition.x + this.achievementsList.transform.localPosition.x;
            this.transNode.localPosition = new Vector3(targetX, this.transNode.localPosition.y, this.transNode.localPosition.z);
            this.achievementsList.clipOffset = Vector2.zero;
            this.achievementsList.transform.localPosition = new Vector3(0, 23, 0);
            this.achievementsList.rightAnchor.absolute = 0;
            this.SetScrollEnable(true);
        }));

        tween.PlayForward();
    }


    /// <summary>
    /// Returns the first slot whose item can be taken, or -1, clamped to Count - 3 so the last
    /// three items fill the view; with 10 types a hit at 9 becomes 7. With fewer than three types
    /// the clamp can reach -1, which ScrollTo treats as no target: 2 types and a hit at 0 give -1.
    /// </summary>
    private int ScrollToIndex()
    {
        int iTarget = -1;
        for (int i = 0; i < _lstAchievement.Count; i++)
        {
            bool bFind = false;
            int type = _lstAchievement[i];
            //check UI item can be taken, through Data.
            foreach (KeyValuePair<int, AchievementItemPanel> pair in this.dictAchs)
            {
                if (pair.Value.data.type == type)
                {
                    if (pair.Value.data.isCanTaken && IsUnVisible(i))
                    {
                        bFind = true;
                        iTarget = i;
                        // This break leaves only the dictionary loop; bFind then ends the outer
                        // loop.
                        break;
                    }
                }
            }
            if (bFind)
            {
                break;
            }
        }

        if (iTarget != -1 && iTarget >= _lstAchievement.Count - 3)
        {
            iTarget = _lstAchievement.Count - 3;
        }
        return iTarget;
    }

    /// <summary>
    /// Always returns true, so visibility never filters the scroll target.
    /// </summary>
    private bool IsUnVisible(int iIndex)
    {
        bool bUnVisible = true;
        return bUnVisible;
    }

    /// <summary>
    /// Places a new item one width to the right of the rightmost active child, or half a width in
    /// from the panel's left edge for the first one, centred vertically between the panel's first
    /// two local corners.
    /// </summary>
    private void InsertInitAchItem(AchievementData data, UIPanel subPanel, UIWidget pre, int iIndex)
    {
        float startX = subPanel.localCorners[0].x;
        float startY = (subPanel.localCorners[0].y + subPanel.localCorners[1].y) / 2;
        if (this.transNode.childCount <= 0)
        {
            startX += pre.width / 2;
        }
        else
        {
            for (int i = 0; i != this.transNode.transform.childCount; ++i)
            {
                Transform item = this.transNode.transform.GetChild(i);
                // startX begins at the left edge, so children left of it and inactive children
                // never set the position.
                if (item.localPosition.x > startX && item.gameObject.activeSelf)
                {
                    startX = item.localPosition.x;
                }
            }

            startX += pre.width;
        }
        GameObject go = NGUITools.AddChild(transNode.gameObject, pre.gameObject);
        go.SetActive(true);
        go.name = data.id.ToString();
        go.transform.SetLocalPositionX(startX);
        go.transform.SetLocalPositionY(startY);
        go.GetComponent<AchievementItemPanel>().InitUISetting(iIndex);
        go.GetComponent<AchievementItemPanel>().SetData(data);
        // Keyed by type, so a second row with the same type replaces the first in the dictionary
        // while its object stays in the strip.
        this.dictAchs[data.type] = go.GetComponent<AchievementItemPanel>();
        this.dictAchs[data.type].SetParent(this);

        // Pulls the right anchor in when the strip is narrower than 1136; four items of width 200
        // give 800 - 1136 = -336, while wider strips give 0.
        int offsetX = this.transNode.transform.childCount * pre.width - 1136;
        subPanel.rightAnchor.absolute = offsetX > 0 ? 0 : offsetX;
    }


    private void UpdateUIList()
    {
        foreach (KeyValuePair<int, AchievementItemPanel> pair in this.dictAchs)
        {
            AchievementItemPanel panel = pair.Value;
            panel.UpdateUI();
        }
    }

    /// <summary>
    /// Looks up the item data for one server entry; if none is found or no item has that type, the
    /// UI is left unchanged, and the looked-up data is returned either way.
    /// </summary>
    public AchievementData SetValue(achievement item)
    {
        AchievementData data = Achievement.FindAchivement(item);
        if (data != null && this.dictAchs.ContainsKey(data.type))
        {
            this.dictAchs[data.type].SetData(data);
        }

        return data;
    }

    private void DestoryListItems()
    {
        for (int i = 0; i != this.transNode.childCount; ++i)
        {
            Transform item = this.transNode.GetChild(i);
            GameObject.Destroy(item.gameObject);
        }
        // Destroy only takes effect at the end of the frame, so children are detached now to leave
        // transNode empty at once.
        this.transNode.DetachChildren();
    }

    #endregion
}
