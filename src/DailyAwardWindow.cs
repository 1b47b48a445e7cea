/*
 * Shows the daily reward choice. DailyAwardWindow fills up to three DailyAwardItem slots from
 * DataManager's daily reward data, and each item's button claims its resource type from the
 * server. A claim is refused locally when that resource is already at capacity. Otherwise the
 * window closes, and the reply plays the collect animation, removes the DailyAwardBoat and clears
 * the cached reward in DataManager.
 */
using UnityEngine;
using static Network;
using System.Reflection;
using Thrift.Async;

public class DailyAwardItem : MonoBehaviour
{
    public UILabel labGet;
    public UIButton btnGet;

    public UILabel labRes;
    public UISprite spRes;
    public UIButton btnRes;

    public UILabel labCout;

    /// <summary>
    /// Set by Init and read at click time by the button handler and by the full-resource tip, so it
    /// does not matter whether Init runs before or after this item's Start.
    /// </summary>
    resource_type restype;

    static string GetResName(resource_type type)
    {
        if (type == resource_type.GOLD)
            return I2.Loc.ScriptLocalization.Get("DailyAward/Gold");
        else if (type == resource_type.WOOD)
            return I2.Loc.ScriptLocalization.Get("DailyAward/Wood");
        else if (type == resource_type.STONE)
            return I2.Loc.ScriptLocalization.Get("DailyAward/Stone");
        else if (type == resource_type.DIAMOND)
            return I2.Loc.ScriptLocalization.Get("DailyAward/Diamond");

        return string.Empty;
    }

    static string GetResIconName(resource_type type)
    {
        if (type == resource_type.GOLD)
            return "icon_gold_normal";
        else if (type == resource_type.WOOD)
            return "icon_wood_normal";
        else if (type == resource_type.STONE)
            return "icon_stone_normal";
        else if (type == resource_type.DIAMOND)
            return "icon_diamond_normal";

        return string.Empty;
    }

    /// <summary>
    /// Diamonds and any other type have no capacity check here and always count as not full.
    /// </summary>
    static bool IsResFull(resource_type type)
    {
        if (type == resource_type.GOLD)
            return DataManager.Instance().Player.Gold >= DataManager.Instance().Player.GoldCapcity;
        else if (type == resource_type.WOOD)
            return DataManager.Instance().Player.Wood >= DataManager.Instance().Player.WoodCapcity;
        else if (type == resource_type.STONE)
            return DataManager.Instance().Player.Stone >= DataManager.Instance().Player.StoneCapcity;

        return false;
    }

	void Start ()
    {
        labGet.text = I2.Loc.ScriptLocalization.Get("DailyAward/Select");

        EventDelegate.Add(btnGet.onClick, delegate()
        {
            if(IsResFull(restype))
            {
                ResFullTip();
                return;
            }

            // The window is hidden before the request goes out, and the result is handled in the
            // callback without reopening it.
            var window = GetComponentInParent<DailyAwardWindow>();
            window.HideWindow();

            Client.take_daily_reward(restype, delegate(MethodInfo mi, object client)
            {
                try
                {
                    int num = RpcResult.getResult<int>(mi, client);
                    if(restype == resource_type.DIAMOND)
                    {
                        UM.GetBonus(num, Umeng.GA.BonusSource.DailyReward);
                    }
                    UM.SetDailyReward((int)restype);

                    ReceiveMotionManager.Instance().Play(restype, num, resSpawnPos, ProductSys.getTarget(restype));

                    var item = FindObjectOfType<DailyAwardBoat>();
                    if (item != null)
                        item.GetOutOfHere();

                    // Clearing the cached reward makes HasDailyReward false until GetDailyReward
                    // fetches it again.
                    DataManager.Instance().ResetDailyReward();
                }
                catch (take_daily_reward_exception e)
                {
                    // Only the resource-full error code shows a tip; other codes of this exception
                    // produce no message, and other exception types are not caught here.
                    if (e.Error_code == take_daily_reward_errcode.DAILY_REWARD_ERR_RESOURCE_FULL)
                    {
                        ResFullTip();
                    }
                }
            });
        });

        EventDelegate.Add(btnRes.onClick, delegate()
        {

        });
	}

    void ResFullTip()
    {
        TipShow.MsgTipError(string.Format(I2.Loc.ScriptLocalization.Get("DailyAward/Full"), GetResName(restype)));
    }

    /// <summary>
    /// Static, so one spawn position is shared by all items; it stays at the origin unless other
    /// code sets it.
    /// </summary>
    public static Vector3 resSpawnPos = Vector3.zero;

    public void Init(resource_type type, int num)
    {
        restype = type;

        labRes.text = GetResName(type);
        spRes.spriteName = GetResIconName(type);
        labCout.text = num.ToString();
    }
}

public class DailyAwardWindow : BaseWindow
{
    public UIButton close;
    public UILabel tip;
    public UILabel titile;
    public DailyAwardItem item1;
    public DailyAwardItem item2;
    public DailyAwardItem item3;// 钻石奖励数样式特殊，最多有三个

    void Start()
    {
        EventDelegate.Add(close.onClick, delegate()
        {
            HideWindow();
        });

        titile.text = I2.Loc.ScriptLocalization.Get("DailyAward/Title");
        // GetDilayRewardPk and GetDailyRewardData both require DataManager to hold a non-null
        // daily reward with at least one entry.
        tip.text = string.Format(I2.Loc.ScriptLocalization.Get("DailyAward/Tip"), DataManager.Instance().GetDilayRewardPk());

        var data = DataManager.Instance().GetDailyRewardData();
        // count starts at -1 so the first positive amount lands in item1, and slots fill in the
        // order gold, wood, stone, diamond. For example, Gold 0, Wood 50, Stone 30, Diamond 5 puts
        // wood in item1, stone in item2 and diamond in item3.
        int count = -1;

        var arry = new DailyAwardItem[] { item1, item2, item3 };
        if(data.Gold>0)
        {
            count ++;
            arry[count].Init(resource_type.GOLD, data.Gold);
        }

        if(data.Wood>0)
        {
            count++;
            arry[count].Init(resource_type.WOOD, data.Wood);
        }

        if(data.Stone>0)
        {
            count ++;
            arry[count].Init(resource_type.STONE, data.Stone);
        }

        if(data.Diamond>0)
        {
            count ++;
            // Gold, wood and stone can fill at most three slots, so only diamond can overflow;
            // with all four positive, count reaches 3 and diamond is not shown.
            if(count<arry.Length)
                arry[count].Init(resource_type.DIAMOND, data.Diamond);
        }
    }

    public override void HideWindow()
    {
        base.HideWindow(DestroyWindow); 
    }
}
