/*
 * Runs the mail window, whose news, personal and social tabs share one UITable. Each tab's change
 * handler ignores the untoggle event, clears the table, clones row prefabs into it and marks it
 * for relayout. It then relayouts again after a short delay, so rows whose size changes after
 * creation are placed correctly. Opening the news or personal tab stores the current GMT time as
 * that tab's read time and refreshes its unread badge. Closing plays the hide effect and then
 * destroys the window.
 */
using UnityEngine;
using System.Collections;

public class MailWindow : BaseWindow {
    //共用一个Table
    public UITable table;
    //news
    public GameObject news;
    //personal
    public GameObject personal;
    /// <summary>
    /// Prefab for award mails; the news, personal and social fields above are also prefabs cloned
    /// into the table.
    /// </summary>
    public GameObject award;
    //social
    public GameObject social;

    public UIButton close;
    public UIToggle tab_xinwen;
    public UIToggle tab_geren;
    public UIToggle tab_shejiao;
    public UISprite spXinwen;
    public UISprite spGeren;
    public UISprite spShejiao;

    /// <summary>
    /// Empty-state label; each tab sets its own text and visibility for it.
    /// </summary>
    public UILabel labNone;

    public GameObject unreadNews;
    public GameObject unreadPersonal;
    public UILabel labUnreadNews;
    public UILabel labUnreadPersonal;
    
    public GameObject loading;

	// Use this for initialization
	void Start () {
        HideLoading();
        spXinwen.spriteName =  I2.Loc.ScriptLocalization.Get("tab_xinwen");
        spGeren.spriteName =  I2.Loc.ScriptLocalization.Get("tab_geren");
        spShejiao.spriteName =  I2.Loc.ScriptLocalization.Get("tab_shejiao");

        EventDelegate.Add(close.onClick,delegate () {
            HideWindow();
        });

        UpdateUnreadNews();
        UpdateUnreadPersonals();
        

        EventDelegate.Add(tab_xinwen.onChange,delegate () {
            // onChange also fires for the toggle being turned off, so only the newly selected tab
            // rebuilds.
            if(!tab_xinwen.value)
                return;
            ClearTable();
            int countNews = LoadNews();
            // LoadNews returns the whole news list's count, and the empty label depends on that
            // total.
            NGUITools.SetActive(labNone.gameObject,countNews == 0);
            labNone.text = I2.Loc.ScriptLocalization.Get("Mail/NoNews");
            table.repositionNow = true;
            PlayerConfig.Instance().Set(PlayerConfig.Keys.MailNewsReadTime,TimeUtil.Local2GMT().ToString());
            UpdateUnreadNews();
            StartCoroutine(DelayReposition());
        });

        
        EventDelegate.Add(tab_geren.onChange,delegate () {
            if(!tab_geren.value)
                return;

            NGUITools.SetActive(labNone.gameObject,false);
            ClearTable();
            ParseGeren();
        });

        EventDelegate.Add(tab_shejiao.onChange,delegate () {
            if(!tab_shejiao.value)
                return;
            ClearTable();
            // Builds four fixed rows in the order FB, twitter, youtube, HOT, and sets socialType
            // before their Start runs.
            GameObject goFB = NGUITools.AddChild(table.gameObject,social);
            NGUITools.SetActive(goFB,true);
            goFB.GetComponent<MailSocialItem>().socialType = MailSocialItem.SocialType.FB;

            GameObject goTwitter = NGUITools.AddChild(table.gameObject,social);
            NGUITools.SetActive(goTwitter,true);
            goTwitter.GetComponent<MailSocialItem>().socialType = MailSocialItem.SocialType.twitter;

            GameObject goYt = NGUITools.AddChild(table.gameObject,social);
            NGUITools.SetActive(goYt,true);
            goYt.GetComponent<MailSocialItem>().socialType = MailSocialItem.SocialType.youtube;

            GameObject goHot = NGUITools.AddChild(table.gameObject,social);
            NGUITools.SetActive(goHot,true);
            goHot.GetComponent<MailSocialItem>().socialType = MailSocialItem.SocialType.HOT;

            // Always four, so the empty label stays hidden.
            int countSocial = 4;
            NGUITools.SetActive(labNone.gameObject,countSocial == 0);
            labNone.text = I2.Loc.ScriptLocalization.Get("Mail/NoSocial");
            table.repositionNow = true;
            StartCoroutine(DelayReposition());
        });

    }

    /// <summary>
    /// Waits delay seconds (0.2 by default), then relayouts if the table still exists.
    /// </summary>
    IEnumerator DelayReposition(float delay = 0.2f){
        yield return new WaitForSeconds(delay);
        if(table != null)
            table.repositionNow = true;
    }

    void ShowLoading(){
        NGUITools.SetActive(loading.gameObject,true);
    }

    void HideLoading(){
        NGUITools.SetActive(loading.gameObject, false);
    }

    void ParseGeren(){
        ClearTable();

        for (int i = 0; i < DataManager.Instance().emaillist.Count; i++)
        {
            email mail = DataManager.Instance().emaillist[i];
            //没到时间的邮件不显示
            if(TimeUtil.GetDateTime(mail.Send_time) > TimeUtil.Local2GMT())
                continue;

            // Award mails always get an award row; notice mails get a personal row with no data
            // passed to it.
            if(mail.Type == email_type.EMAIL_TYPE_AWARD){
                GameObject goAward = NGUITools.AddChild(table.gameObject,award);
                goAward.GetComponent<MailAwardItem>().mail = mail;
                NGUITools.SetActive(goAward,true);
            }else if(mail.Type == email_type.EMAIL_TYPE_NOTICE){
                GameObject goPersonal = NGUITools.AddChild(table.gameObject,personal);
                NGUITools.SetActive(goPersonal,true);
            }
            else 
            {
                // Other types map to a login award kind through their last two digits: a value of
                // 103 gives 3. A row appears only if that award exists.
                int user_type = ((int)mail.Type % 100);
                if (LoginAward.HasAward(user_type))
                {
                    GameObject goAward = NGUITools.AddChild(table.gameObject, award);
                    goAward.GetComponent<MailAwardItem>().mail = mail;
                    NGUITools.SetActive(goAward, true);
                }
            }
        }

        // The empty label uses the whole list's count, including mails skipped above.
        NGUITools.SetActive(labNone.gameObject,DataManager.Instance().emaillist.Count == 0);
        labNone.text = I2.Loc.ScriptLocalization.Get("Mail/NoPersonal");
        table.repositionNow = true;
        // The read time is stored after the rows are built, and the badge is recounted afterwards.
        PlayerConfig.Instance().Set(PlayerConfig.Keys.MailPersonalReadTime,TimeUtil.Local2GMT().ToString());
        UpdateUnreadPersonals();
        StartCoroutine(DelayReposition());
    }

    /// <summary>
    /// The badge shows the count and hides when it is zero.
    /// </summary>
    void UpdateUnreadNews(){
        int cnt = DataManager.Instance().GetNewsUnReadCount();
        labUnreadNews.text = cnt.ToString();
        NGUITools.SetActive(unreadNews,cnt > 0);
    }

    void UpdateUnreadPersonals(){
        int cnt = DataManager.Instance().GetMailsUnReadCount();
        labUnreadPersonal.text = cnt.ToString();
        NGUITools.SetActive(unreadPersonal,cnt > 0);
    }

    int LoadNews(){
        //Set content
        for (int i = 0; i < DataManager.Instance().newslist.Count; i++)
        {
            news_info news = DataManager.Instance().newslist[i];
            //时间没到的过滤掉
            if(TimeUtil.GetDateTime(news.Send_time) > TimeUtil.Local2GMT())
                continue;

            //添加
            GameObject go = NGUITools.AddChild(table.gameObject,this.news);
            NGUITools.SetActive(go,true);

            // Setting News_id fills the row at once; the table reference lets the row relayout
            // when it expands.
            MailNewsItem item = go.GetComponent<MailNewsItem>();
            item.News_id = news.System_news_id;
            item.notifyTable = table;
        }
        return DataManager.Instance().newslist.Count;
    }

    void ClearTable(){
        // Removes every row before a tab is rebuilt.
        System.Collections.Generic.List<Transform> childs = table.GetChildList();
        foreach (Transform child in childs)
        {
            NGUITools.Destroy(child.gameObject);
        }
    }

    public override void HideWindow(){
        // Passes a completion callback, so the window object is destroyed only after the hide
        // effect finishes.
        HideWindow(delegate () {
            base.DestroyWindow();
        });
    }
}
