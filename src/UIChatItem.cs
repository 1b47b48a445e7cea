/*
 * One row of the chat list. SetText fills the name and time and puts the message in either the
 * plain or the share label. Update refreshes the relative time every deltaSeconds. Height resizes
 * the background to the printed label for layout. Clicks on other players' messages or on any
 * share switch to the selected sprite and raise onSelectedEvent.
 */
using System;
using UnityEngine;
using I2.Loc;

public class UIChatItem : MonoBehaviour
{
    private const string selectedSprName = "item_selected_chat";

    private const string unselectedSprName = "item_unselected_chat";

    public UILabel labName;

    public UILabel labTime;

    public UILabel labText;

    public UILabel labShare;

    public UISprite sprBG;

    public Transform tran;

    public WorldChatMsg chat;
    
    private float curTime = 0;

    /// <summary>
    /// Base size. ReScaleBG grows the height from bgSize.y by however much the label is taller than
    /// one defaultFontSize line.
    /// </summary>
    private Vector2 bgSize = new Vector2(329, 53);

    public static float bgDefaultHeight = 53;

    public static float heightSpace = 3;

    public static float defaultFontSize = 21;

    public static float deltaSeconds = 60f;
    
    private DateTime chatTime;


    public static event OnVoidHandler<UIChatItem> onSelectedEvent;

    public float Height
    {
        get
        {
            // Each read resizes the background and collider before the height is returned.
            ReScaleBG();
            return sprBG.height + heightSpace;
        }
    }

    void Awake()
    {
        tran = transform;
        if (null == sprBG)
        {
            sprBG = GetComponent<UISprite>();
        }

        UIEventListener.Get(gameObject).onClick += delegate(GameObject go)
        {
            // The player's own plain messages cannot be selected, but own shares can. chat must
            // already be set by SetText.
            if (chat.playerId == DataManager.Instance().Player.Player_id && chat.reportId <= 0)
            {
                return;
            }

            SetSelectedBG();
            if (null != onSelectedEvent)
            {
                onSelectedEvent(this);
            }
        };
    }

    void Update()
    {
        curTime += Time.deltaTime;
        // Relative time is refreshed once per deltaSeconds (60 by default), not every frame.
        if (curTime > deltaSeconds)
        {
            UpdateTime();
            curTime = 0;
        }
    }
    
    /// <summary>
    /// The labels are cleared because SetText fills only one of labText and labShare, so leftover
    /// text would otherwise remain.
    /// </summary>
    void OnSpawned()
    {
        labName.text = string.Empty;
        labTime.text = string.Empty;
        labText.text = string.Empty;
        labShare.text = string.Empty;
    }

    public void SetText(WorldChatMsg chat)
    {
        labName.text = chat.playerName;
        TimeSpan spanSeconds = new TimeSpan(0, 0, chat.time);
        // chat.time holds whole seconds after TimeUtil.BaseTime.
        chatTime = TimeUtil.BaseTime + spanSeconds;
        UpdateTime();
        this.chat = chat;
        if (chat.reportId > 0)
        {
            this.labShare.text = chat.msg;
        }
        else
        {
            this.labText.text = chat.msg;
        }
    }
    
    private void UpdateTime()
    {
        TimeSpan span = DateTime.UtcNow - chatTime - TimeUtil.mCSTimeDiff;
        // Seconds round up. For example, 30 s old is below 60 and shows "just now", while 150 s
        // uses TimeAgo filled from TimeUtil.Format(span).
        int curseconds = Mathf.CeilToInt(Convert.ToSingle(span.TotalSeconds));
        string timeAgo = string.Format(ScriptLocalization.Get("TimeAgo"), TimeUtil.Format(span));
        if (curseconds < deltaSeconds || string.IsNullOrEmpty(timeAgo))
        {
            timeAgo = ScriptLocalization.Get("Chat_Time_JustNow");
        }
        labTime.text = timeAgo;
    }

    public virtual void ReScaleBG()
    {
        if (null != labText)
        {
            if (bgSize == Vector2.zero)
            {
                bgSize = new Vector2(329, 53);
            }
            if (null != sprBG)
            {
                // Example: a printed height of 63 gives 53+3+63-21 = 98. A single 21-high line
                // gives 56.
                int height = (int)(bgSize.y + heightSpace + labText.printedSize.y - defaultFontSize);
                if (chat != null && chat.reportId > 0)
                {
                    // Shared reports measure labShare instead of labText.
                    height = (int)(bgSize.y + heightSpace + labShare.printedSize.y - defaultFontSize);
                }
                
                sprBG.height = height;
            }
            ResizeCollider();
        }
    }

    public void SetSelectedBG()
    {
        if (null != sprBG)
        {
            sprBG.spriteName = selectedSprName;
        }
    }

    public void SetUnSelectedBG()
    {
        if (null != sprBG)
        {
            sprBG.spriteName = unselectedSprName;
        }
    }

    public void MoveDown(float step)
    {
        if (null == tran)
        {
            tran = transform;
        }
        // Only y changes, moving down by step, while x and z are kept.
        tran.localPosition = new Vector3(tran.localPosition.x, tran.localPosition.y - step, tran.localPosition.z);
    }
    
    public void ResizeCollider()
    {
        if (null != sprBG)
        {
            sprBG.ResizeCollider();
        }
    }
}
