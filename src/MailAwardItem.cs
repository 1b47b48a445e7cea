/*
 * Fills one award row from its email when it starts, and sends the take request when its button is
 * clicked. The taking flag holds from the click until the reply. On success the server's reward
 * goes to the player, the mail leaves DataManager's list, and the row is destroyed with its table
 * repositioned. On a take_email_reward_exception the flag clears so the button works again.
 */
using UnityEngine;
using System.Reflection;

/// <summary>
/// An award row of the personal mail tab. An award mail shows its own text and reward; any other
/// type is a login award whose day is the last two digits of the type. The award is taken once,
/// and the taken mail leaves the list.
/// </summary>
public class MailAwardItem : MonoBehaviour {

    public UILabel labTitle;
    public UILabel labContent;
    public UILabel labAward;
    public UILabel labBtn;
    public UIButton btnTake;

    [HideInInspector]
    public email mail;

    /// <summary>
    /// Blocks a second request while one is pending; it is cleared only on failure, since success
    /// destroys the row.
    /// </summary>
    private bool taking = false;

	void Start () {
        labBtn.text = I2.Loc.ScriptLocalization.Get("Mail/Award/Take");
        if (mail.Type == email_type.EMAIL_TYPE_AWARD)
        {
            labTitle.text = mail.Title;
            labContent.text = mail.Content;
            labAward.text = AwardText(mail.Reward.Gold, mail.Reward.Wood, mail.Reward.Stone, mail.Reward.Diamond);
        }
        else
        {
            // Example: a type value of 107 gives day 7, and the day picks the login award's title,
            // text and diamonds.
            int day = (int)mail.Type % 100;
            labTitle.text = I2.Loc.ScriptLocalization.Get(LoginAward.GetTitle(day));
            labContent.text = I2.Loc.ScriptLocalization.Get(LoginAward.GetContent(day));
            labAward.text = AwardText(0, 0, 0, LoginAward.GetDiamond(day));
        }

        EventDelegate.Add(btnTake.onClick, delegate () {
            TakeAward();
        });
	}

    string AwardText(int gold, int wood, int stone, int diamond)
    {
        string text = string.Empty;
        // Values and terms are matched by position. Only amounts above 0 are shown, joined by two
        // spaces; for example, gold 100 and diamond 5 give "<Gold> x100  <Diamond> x5", and all
        // zeros give an empty string.
        int[] values = { gold, wood, stone, diamond };
        string[] terms = { "DailyAward/Gold", "DailyAward/Wood", "DailyAward/Stone", "DailyAward/Diamond" };
        for (int i = 0; i < values.Length; i++)
        {
            if (values[i] > 0)
            {
                text += (text.Length > 0 ? "  " : string.Empty) + I2.Loc.ScriptLocalization.Get(terms[i]) + " x" + values[i];
            }
        }
        return text;
    }

    void TakeAward()
    {
        if (taking)
        {
            return;
        }
        taking = true;
        Network.Client.take_email_reward(mail.Email_id, delegate (MethodInfo mi, object obj) {
            try
            {
                email_reward reward = RpcResult.getResult<email_reward>(mi, obj);
                Player player = DataManager.Instance().Player;
                // The amounts added come from the server's reply, not from the mail that was
                // shown.
                player.GoldG += reward.Reward.Gold;
                player.WoodG += reward.Reward.Wood;
                player.StoneG += reward.Reward.Stone;
                player.DiamondG += reward.Reward.Diamond;
                if (PlayerRes.Instance != null)
                {
                    PlayerRes.Instance.UpdateRes();
                }
                DataManager.Instance().emaillist.Remove(mail);
                // The table is found before the row is destroyed and repositioned afterwards, so
                // the remaining rows close the gap.
                UITable table = NGUITools.FindInParents<UITable>(gameObject);
                NGUITools.Destroy(gameObject);
                if (table != null)
                {
                    table.repositionNow = true;
                }
            }
            catch (take_email_reward_exception)
            {
                taking = false;
                TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("Mail/Award/Failed"));
            }
        });
    }
}
