/*
 * Static helpers turn game events into Analytics and GA calls, covering sign-in, level progress,
 * upgrades, battles, diamond use and payments. Start passes a fixed app key and channel to
 * Analytics, calls UpdateOnlineConfig and turns logging off. The player and castle upgrade helpers
 * close the previous timed event before opening the next one. Level and target values above int
 * range are replaced before they are sent.
 */
using System.Collections.Generic;

using Umeng;

public static class UM
{

    public static void Start()
    {
        string appKey = "YOUR_UMENG_APP_KEY";
        string channelId = "google";
        Analytics.StartWithAppKeyAndChannelId(appKey, channelId);
		Analytics.UpdateOnlineConfig ();
        Analytics.SetLogEnabled(false);
    }

    /// <summary>
    /// 账号登录
    /// </summary>
    /// <param name="playerID"></param>
    public static void SignIn(long playerID)
    {
        GA.ProfileSignIn("player-" + playerID);
    }
    public static void SignIn(long playerID, string provider)
    {
        GA.ProfileSignIn("player-" + playerID, provider);
    }

    /// <summary>
    /// 账号退出
    /// </summary>
    public static void SignOff()
    {
        GA.ProfileSignOff();
    }

    /// <summary>
    /// 升级角色等级
    /// </summary>
    /// <param name="level"></param>
    public static void SetUserLevel(int level)
    {
        GA.SetUserLevel(level);
		// Closes the span that the previous call opened under the same primary key, then opens a
		// new span that carries the new level as an attribute.
		Analytics.EventEndWithPrimarykey ("player_upgrade", "default");
		Analytics.EventBeginWithPrimarykeyAndAttributes ("player_upgrade", "default", new Dictionary<string, string>() {{"level", level.ToString()}});
    }

	public static void SetCastleLevel(int level)
	{
		// Ends the span named after the current level and begins one named after the next level.
		// For example, level 3 ends "3" and begins "4", and a later call with level 4 ends that
		// span.
		Analytics.EventEnd ("castle_upgrade", level.ToString());
		Analytics.EventBegin ("castle_upgrade", (level+1).ToString());
	}

    public static void StartLevel(int etype, long level)
    {
        // Levels above int.MaxValue are replaced by etype in the name. For example, etype 2 with
        // level 5 gives "level-5", but with level 3000000000 it gives "level-2". FinishLevel and
        // FailLevel build their names the same way.
        GA.StartLevel("level-" + (level > int.MaxValue ? etype : level));
    }

    public static void FinishLevel(int etype, long level)
    {
        GA.FinishLevel("level-" + (level > int.MaxValue ? etype : level));
    }

    public static void FailLevel(int etype, long level)
    {
        GA.FailLevel("level-" + (level > int.MaxValue ? etype : level));
    }

	public static void SetNewbieStep(int mainStep, int subStep)
	{
		Analytics.Event("newbie_step", "setp-" + subStep);
	}

	public static void SetBattleResult(int targetType, long target, bool isWon, bool hasLose)
	{
		// Targets above int.MaxValue are reported as 0.
		long trueTarget = target > int.MaxValue ? 0 : target;
		Analytics.Event ("battle_result", new Dictionary<string, string> () 
		                 {
			{ "target_type", targetType.ToString() },
			{ "target", trueTarget.ToString() },
			{ "isWon", isWon.ToString() },
			{ "hasLose", hasLose.ToString() } 
		});
	}

    public static void UseDiamond(DiamondUse diamondUse, int count)
    {
        // Counts of zero or less are skipped, so they are neither logged nor sent.
        if (count > 0)
        {
            LogDebug.Log("UseDiamond", diamondUse.ToString(), count);
            GA.Use(diamondUse.ToString(), 1, count);
        }
    }

    public static void GetBonus(int diamond, GA.BonusSource src)
    {
        GA.Bonus(diamond, src);
    }

	public static void SetDailyReward(int resourceType) 		// idempotent res flow
	{
		Analytics.Event ("daily_reward", resourceType.ToString ());
	}

	public static void TryToBuy(account_channel channel, double cash, double diamonds)
	{
		// Doubles are converted with ToString, so the decimal separator follows the current
		// culture.
		Analytics.Event ("buy", new Dictionary<string, string> {
			{"channel", channel.ToString()},
			{"cash", cash.ToString()},
			{"diamonds", diamonds.ToString()},
		});
	}

	public static void Pay(account_channel channel, double cash, double diamonds)
	{
		// Channels other than these three make no Pay call.
		if (channel == account_channel.APP_STORE) {
			GA.Pay(cash, GA.PaySource.AppStore, diamonds);
		} else if (channel == account_channel.MOBO_PAY) {
			GA.Pay(cash, GA.PaySource.MoboPay, diamonds);
		} else if (channel == account_channel.GOOGLE) {
			GA.Pay(cash, GA.PaySource.GooglePay, diamonds);
		}
	}
}
