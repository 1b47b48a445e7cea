/*
 * Displays one news entry in the mail window's news list. Setting News_id pulls the entry from
 * DataManager and fills in the title, icon, link and body. The body is kept both in full and as a
 * short preview padded to minContentLines rows. The arrow button switches between the two by
 * checking the label's current line count, then asks the shared table to relayout. For
 * server-update notices, FixedUpdate keeps a countdown to the deadline.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class MailNewsItem : MonoBehaviour {

    public UITexture Icon;
    public UILabel Title;
    public UILabel Content;
    public UIButton Click;
    public UISprite Arrow;
    public UIButton btnArrow;
    public UILabel labTime;
    public UILabel labArrow;

    /// <summary>
    /// Set by the owning window so that content changes can trigger a table relayout.
    /// </summary>
    [HideInInspector]
    public UITable notifyTable;

    /// <summary>
    /// Number of rows the collapsed body fills; shorter bodies are padded with newlines up to this
    /// height.
    /// </summary>
    public int minContentLines = 3;

    private string strContent = string.Empty;
    private string strEmpty = string.Empty;

    /// <summary>
    /// Fallback icon names, indexed by the news type value; index 0 has no icon.
    /// </summary>
    private static List<string> newsIcons = new List<string>(){String.Empty,"xw_yb","xw_wh","xw_yy","xw_xgn"};

    private string url = string.Empty;
    private bool isWh = false;
    private DateTime whDeadLine;
    private int news_id;
    public int News_id
    {
        get{
            return news_id;
        }
        set{
            this.news_id = value;
            news_info news = DataManager.Instance().GetNew(news_id);
            whDeadLine = TimeUtil.GetDateTime(news.Dead_line);
            Title.text = news.Title;
            labTime.text = string.Empty;
            SetContent(news.Content);
            isWh = news.Type == news_type.update_server;
            NGUITools.SetActive(labTime.gameObject,isWh);
            NGUITools.SetActive(Click.gameObject,!isWh);

            //news_icon在Resource/Textures 中
            Texture icon = Resources.Load("Textures/"+news.News_icon) as Texture;
            // Falls back to the per-type icon when no texture is found under Textures for the
            // entry's icon name.
            if(icon == null){
                icon = Resources.Load(PathConst.ResMailIconRoot+newsIcons[(int)news.Type]) as Texture;
            }
            Icon.mainTexture = icon;
            url = news.Url;
            // This later call decides the link button's visibility: it is shown only when a URL
            // exists.
            NGUITools.SetActive(Click.gameObject,news.Url.Length > 0);
        }
    }

	// Use this for initialization
	void Start () {
        labArrow.text = I2.Loc.ScriptLocalization.Get("Mail/News/Go");
        EventDelegate.Add(btnArrow.onClick,delegate () {
            bool expand = Expand();
            SetArrowStatus(expand);
            UpdateText();
        });

        EventDelegate.Add(Click.onClick,delegate () {
            if(url.Length > 0)
                Application.OpenURL(url);
        });
	}

    void UpdateText(){
        // Acts as a toggle: a label that is now taller than minContentLines switches to the
        // preview, and otherwise it switches to the full text.
        bool expand = Expand();
        if (!expand)
        {
            Content.text = strContent;
        }
        else
        {
            Content.text = strEmpty;
        }

        if (notifyTable != null)
        {
            notifyTable.repositionNow = true;
        }
    }

    void FixedUpdate(){
        if (!isWh)
        {
            return;
        }

        // Counts down to the deadline. For example, 89.4 seconds left rounds up to 90 and is
        // shown, while a passed deadline leaves the last text in place.
        TimeSpan ts = (whDeadLine) - TimeUtil.Local2GMT();
        int deadLine = Mathf.CeilToInt(Convert.ToSingle(ts.TotalSeconds));
        if (deadLine >= 0)
        {
            labTime.text = TimeUtil.Format(ts);
        }
    }


    void SetArrowStatus(bool down){
        Arrow.spriteName = down ? "arrow_down" : "arrow_up";
    }

    //bool 是否需要下拉
    bool  NeedExpand()
    {
        string oldText = Content.text;
        Content.text = strContent;
        // The full text needs the arrow when it is taller than minContentLines font heights: with
        // font 20 and 3 lines, a height of 80 exceeds 60.
        bool exp = (Content.fontSize * minContentLines) < Content.height;
        Content.text = oldText;
        return exp;
    }

    // 下拉菜单打开状态下的刷新完要更新文字
    bool Expand(){
        // Line count is the height divided by the font size, using integer division, so 79/20
        // gives 3 lines.
        return (Content.height/Content.fontSize) > minContentLines;
    }

    //处理MinContent
    void MinContent(){
        strEmpty = strContent;
        Content.text = strContent;
        if (NeedExpand())
        {
            // The preview keeps at most 16 characters, followed by an ellipsis.
            int remainLen = Mathf.Min(16, strContent.Length);
            strEmpty = strContent.Substring(0, remainLen) + "......";
            Content.text = strEmpty;
            for (int i = (Content.height / Content.fontSize); i < minContentLines; i++)
            {
                strEmpty += "\n";
            }
        }
        else
        {
            for (int i = (Content.height / Content.fontSize); i < minContentLines; i++)
            {
                strContent += "\n";
            }
        }
    }

    void SetContent(string content)
    {
        this.strContent = content;
        MinContent();
        bool arrow = NeedExpand();
        NGUITools.SetActive(Arrow.gameObject, arrow);
        Content.text = this.strContent;
        UpdateText();
    }

    [ContextMenu("test")]
    public void TestContent(){
    }
}
