using UnityEngine;

/// <summary>
/// Entry button for the battle log, with an unread badge that tracks DataManager's unread counter.
/// </summary>
public class MiEntry : MonoBehaviour
{
    public UIButton btnEntry;
    public UISprite unreadCountBG;
    public UILabel unreadCount;

    private MilitaryLogDialog log;
    private int mUnreadCount = 0;

    void Awake()
    {
        // Looked up once here. The reply callback below checks it for null because the dialog can
        // be destroyed before the request returns.
        log = FindObjectOfType<MilitaryLogDialog>();
        NGUITools.SetActive(btnEntry.gameObject, DataManager.Instance().WorldHasLog());
    }

    void Start()
    {
        EventDelegate.Add(btnEntry.onClick, delegate()
        {
            // Saves the current GMT time as the last-read mark, then zeroes the counter before the
            // log opens.
            PlayerConfig.Instance().Set(PlayerConfig.Keys.WorldMilitaryUnRead, TimeUtil.Local2GMT().ToString());
            DataManager.Instance().ResetMiUnRead();
            WorldPlanetUtil.Instance().showMilitaryPanel(true);

            log.ShowLoading();
            Network.Client.get_enemy_activities(delegate(System.Reflection.MethodInfo mi, object obj)
            {
                if (log == null) return;
                log.HideLoading();
                enemy_activity_bag logdata = RpcResult.getResult<enemy_activity_bag>(mi, obj);
                log.ParseBattleLog(logdata);
            });
        });
        mUnreadCount = DataManager.Instance().PlanetMiUnRead;
        UpdateCount();
    }

    void FixedUpdate()
    {
        // Polled every physics step; the badge is redrawn only when the value changes.
        int temp = DataManager.Instance().PlanetMiUnRead;
        if (temp != mUnreadCount)
        {
            mUnreadCount = temp;
            UpdateCount();
        }
    }

    void UpdateCount()
    {
        unreadCount.text = mUnreadCount.ToString();
        // The badge and its background are hidden when the count is zero or below.
        ShowCount(mUnreadCount > 0);
    }

    void ShowCount(bool show)
    {
        NGUITools.SetActive(unreadCountBG.gameObject, show);
        NGUITools.SetActive(unreadCount.gameObject, show);
    }
}
