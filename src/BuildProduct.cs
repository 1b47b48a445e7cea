/*
 * Shows a collect prompt over one production slot and lets the player take what it has produced.
 * Every fixed step, UpdatePanel reads the slot's ProduceInfo from DataManager and shows or hides
 * the mProductRes panel according to needNotify(). UpdateUI then hides the panel again while the
 * slot's building is selected or operating. A click calls OnBtnReceive, which builds a reap_gain
 * from the info, plays the ProductSys effect, passes the gain to ReceiveRes and calls the
 * OnReceive hook. Subclasses override GetProduceInfo, ReceiveRes and OnReceive, and the static
 * helpers query the same data by slot id.
 */
using UnityEngine;
using System;

public class BuildProduct : MonoBehaviour
{
    //产出信息
    protected ProduceInfo mProduceInfo;

    /// <summary>
    /// Panel whose GameObject is shown or hidden as the collect prompt; its button gets
    /// OnBtnReceive the first time it is shown.
    /// </summary>
    public ProductRes mProductRes;

    /// <summary>
    /// Slot id used to look up production data and to match selection events.
    /// </summary>
    protected int mHoldId;

    /// <summary>
    /// Set the first time the panel is active, so the click handler is added only once.
    /// </summary>
    private bool bInit = false;
    
    /// <summary>
    /// The panel stays hidden until Time.time passes this; OnBtnReceive pushes it 10 seconds ahead
    /// when broke() is true.
    /// </summary>
    private float NextUpdateTime;

    /// <summary>
    /// Shared by every instance; when false, FixedUpdate hides the panel and skips all refreshing.
    /// </summary>
    public static bool ShowPanel = true;

    public int Hole_id
    {
        get { return mHoldId; }
        set { mHoldId = value; }
    }

    void Start()
    {
        NextUpdateTime = Time.time;
    }

    /// <summary>
    /// Collects at once when the selected slot is this one, its building exists and is not
    /// operating, and needNotify() is true; it uses the info from the last UpdatePanel.
    /// </summary>
    void SelectEventHandler(bool selected, int hole_id)
    {
        if (selected && hole_id == Hole_id && Construction.BuildingManager.Instance.Contain(hole_id))
        {
            Construction.BuildingData bd = Construction.BuildingManager.Instance.Get(hole_id);
            if (bd.IsOperating())
            {
                return;
            }

            if(mProduceInfo.needNotify())
            {
                OnBtnReceive();
            }
        }
    }

    protected virtual ProduceInfo GetProduceInfo()
    {
        return DataManager.Instance().GetProduceInfo(mHoldId);
    }

    protected virtual void ReceiveRes(reap_gain expectGain, DateTime now)
    {
        DataManager.Instance().GetBuildProduce(mHoldId, expectGain, now);
    }

    void OnEnable()
    {

    }

    void OnDisable()
    {
        
    }

    protected void FixedUpdate()
    {
        if (!ShowPanel)
        {
            if (NGUITools.GetActive(mProductRes.gameObject))
            {
                NGUITools.SetActive(mProductRes.gameObject, false);
            }
            return;
        }

        // UpdatePanel must run first: it may show the panel, and UpdateUI can then hide it again
        // while the building is selected or operating.
        UpdatePanel();

        UpdateUI();

    }

    public void UpdateUI()
    {
        if (mProduceInfo == null)
        {
            return;
        }
        if (Construction.BuildingManager.Instance.Contain(mProduceInfo.Hole_id))
        {
            Construction.BuildingData bd = Construction.BuildingManager.Instance.Get(mProduceInfo.Hole_id);
            if (bd.behavior.selected || bd.IsOperating())
            {
                if (NGUITools.GetActive(mProductRes.gameObject))
                {
                    NGUITools.SetActive(mProductRes.gameObject, false);
                }
            }
        }
    }

    protected void UpdatePanel()
    {
        // Fetched again every fixed step, so UpdateUI, OnBtnReceive and Play all work from this
        // snapshot.
        mProduceInfo = GetProduceInfo();
        if (mProduceInfo == null)
        {
            if (NGUITools.GetActive(mProductRes.gameObject))
            {
                NGUITools.SetActive(mProductRes.gameObject, false);
            }
            return;
        }
        //判断next时间
        if (NextUpdateTime > Time.time)
        {
            if (NGUITools.GetActive(mProductRes.gameObject))
            {
                NGUITools.SetActive(mProductRes.gameObject, false);
            }
            return;
        }
        // Cleared whenever the hold has passed, so GoThroughMessage reports true only during the
        // 10-second hold after a broke() click.
        mProduceInfo.goThroughMessage = false;
        bool bActive = mProduceInfo.needNotify();
        if (bActive != NGUITools.GetActive(mProductRes.gameObject))
        {
            NGUITools.SetActive(mProductRes.gameObject, bActive);
        }

        if (mProductRes.gameObject.activeSelf)
        {
            if (!bInit)
            {
                bInit = true;
                EventDelegate.Add(mProductRes.mBtnRes.onClick, OnBtnReceive);

                if (Hole_id == 0)
                {

                }
            }
            //刷新数量
            mProductRes.ProduceInfo = mProduceInfo;

            // The receive control is enabled only while broke() is false.
            mProductRes.SetReceive(!mProduceInfo.broke());
        }

    }

	public void OnBtnReceive()
	{
        // A broke() state blocks collection: it shows a localized error keyed by resource type,
        // and the key stays empty for any other type. It hides the panel for 10 seconds, so a
        // click at Time.time 50 brings the panel back after 60, and it sets goThroughMessage.
        if (mProduceInfo.broke())
        {
            string strType = string.Empty;
            if (mProduceInfo.Produce_type == resource_type.GOLD)
            {
                strType = "UpgradeGoldBase";
            }
            else if (mProduceInfo.Produce_type == resource_type.WOOD)
            {
                strType = "UpgradeWoodBase";
            }
            else if (mProduceInfo.Produce_type == resource_type.STONE)
            {
                strType = "UpgradeStoneBase";
            }
            TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get(strType));
            NextUpdateTime = Time.time + 10;
            mProduceInfo.goThroughMessage = true;
            return;
        }

        DateTime now = TimeUtil.Local2GMT_Seconds();
        // This amount is only shown in the tip; the amount actually collected is receive()'s
        // return value below.
        int receive = mProduceInfo.receiveNum(now);
        if (receive != 0)
        {
            TipShow.MsgTipInfo(receive.ToString());
        }

        // Settle time, temp depot and speed are read before receive() is called, so the gain
        // carries the values from before that call.
        datetime Sday = TimeUtil.GetDateTime(mProduceInfo.Finish_time);
		int Sday_tempdepot=mProduceInfo.Temp_depot;
		int Sday_speed=mProduceInfo.produce_speed;
		int Sday_goldspeed = mProduceInfo.receive(receive, now);
		
		reap_gain expectGain = new reap_gain()
		{
			Gain = Sday_goldspeed,
            Settle_time = Sday,
			Temp_depot = Sday_tempdepot,
			Speed = Sday_speed
		};

        if (mProduceInfo != null)
        {
            // The effect plays even when the collected amount is 0; in that case only ReceiveRes
            // is skipped.
            Singleton<ProductSys>.Instance.Play(mProduceInfo.Produce_type, mProductRes.GetCenterPos(), Sday_goldspeed);
        }

        if (Sday_goldspeed > 0)
        {
            ReceiveRes(expectGain, now); 
        }

		// Runs after every click that is not broke(), whether or not anything was collected;
		// subclasses start their follow-up here.
		OnReceive();
	}

    public virtual void OnReceive()
    {

    }

    //接口 
    /// <summary>
    /// 缓存仓满
    /// </summary>
    public static bool HasResourceFull(int hole_id)
    {
        ProduceInfo ppInfo = DataManager.Instance().GetProduceInfo(hole_id);
        if (ppInfo != null)
        {
            // This returns true when broke() is true, as the summary
            // says.
            return ppInfo.broke();
        }
        return false;
    }
    //接口
    /// <summary>
    /// 资源完成
    /// </summary>
    public static bool HasResourceRecv(int holdID)
    {
        // Returns true only when info exists, the amount at the current GMT time is positive and
        // needNotify() holds.
        ProduceInfo ppInfo = DataManager.Instance().GetProduceInfo(holdID);
        if (ppInfo == null)
        {
            return false;
        }
        DateTime now = TimeUtil.Local2GMT();
        int recv = ppInfo.receiveNum(now);
        return recv > 0 && ppInfo.needNotify();
    }

    /// <summary>
    /// 出击前建造失败
    /// </summary>
    public static bool GoThroughMessage(int holdID)
    {
        ProduceInfo ppInfo = DataManager.Instance().GetProduceInfo(holdID);
        if (ppInfo == null)
        {
            // A slot with no data counts as true.
            return true;
        }
        return ppInfo.goThroughMessage;
    }

    /// <summary>
    /// Plays the resource effect for the amount available now, without going through OnBtnReceive.
    /// </summary>
    public void Play()
    {
        if (mProduceInfo != null)
        {
            DateTime now = TimeUtil.Local2GMT();
            Singleton<ProductSys>.Instance.Play(mProduceInfo.Produce_type, mProductRes.GetCenterPos(), mProduceInfo.receiveNum(now));
        }
    }
}
