/*
 * Keeps static battle settings: a backtrack step limit, per-move times, two flags read from the
 * BattleConf config JSON, an acceleration toggle and the auto-fight level. GetPerMoveTime picks
 * the accelerated or normal time from the toggle. The auto-fight level drives whether auto battle
 * is open, whether the speed-up text shows and the top speed.
 */
using UnityEngine;
using LitJson;
using GameConfigs;
using HoneyComb;

public class BattleConf
{
	public static	bool	bInit;
	public static	int		backTrackStepLimit;
	public static	float	normalPerMoveTime								= 0.3f;
	public static	float	accePerMoveTime									= 0.15f;
	public static	bool	cmdAsyncSchedule								= true;
	public static	bool	hpCountMatchTest;
	
	private static	bool	bAcce;

	//-1		没有超级兵配置
	//0			有超级兵配置
	//1			有自动战斗功能，但是不可以加速
	//2			有自动战斗功能，可以进行2倍加速
	//3			有自动战斗功能，可以进行2倍，4倍加速
	private static	int		auto_fight_level;

	public 	BattleConf()
	{
	}

	public static void InitCreateConf()
	{
		string lFileName = string.Empty;
		// The editor reader is used while the battle simulator is active, the other configuration
		// reader otherwise.
		if (BattleSimulator.IsSimulatorActive())
		{
			ConfigReaderInEditor lReaderInEd = new ConfigReaderInEditor();
			lFileName = lReaderInEd.GetConfigText(ConfigTableName.BattleConf);
		}
		else
		{
			OtherConfigurationReader lReader = new OtherConfigurationReader();
			lFileName = lReader.GetConfigText(ConfigTableName.BattleConf);
		}
		// The JSON is parsed only once; an empty text leaves the defaults (0.3 and 0.15 seconds)
		// and bInit false, so a later call can still load it.
		if (!bInit && lFileName.Length > 0)
		{
			bInit						= true;
		
			JsonData lJsonData			= JsonMapper.ToObject(lFileName);
			
			backTrackStepLimit			= int.Parse(lJsonData["backtrack_steplimit"].ToString());
			normalPerMoveTime			= float.Parse(lJsonData["normal_per_move_time"].ToString());
			accePerMoveTime				= float.Parse(lJsonData["acce_per_move_time"].ToString());
			// Both flags are stored as integers in the JSON; only 1 means true.
			cmdAsyncSchedule			= int.Parse(lJsonData["cmd_async_schedule"].ToString()) == 1;
			hpCountMatchTest			= int.Parse(lJsonData["hp_count_match_test"].ToString()) == 1;
		}

		// Runs on every call, even when parsing is skipped, so each call switches acceleration
		// off.
		bAcce							= false;
	}

	public static void SetAcceActive(bool bAcce)
	{
		BattleConf.bAcce = bAcce;
	}

	public static float GetPerMoveTime()
	{
		return bAcce ? accePerMoveTime : normalPerMoveTime;
	}

	public static void SetAutoFightLevel(int autofigthlevel)
	{
		auto_fight_level = autofigthlevel;
	}
	public static bool IsAutoFightOpenned()
	{
		// Levels 0 and -1 both report auto fight closed; only positive levels open it.
		return auto_fight_level > 0; //只要等级不是0，全部默认开启自动战斗(全部级别的"自动战斗"都可以玩无相关的"膜拜神兽")
	}
	/// <summary>
	/// 只用于显示界面
	/// </summary>
	public static bool IsAutoAcceTextOpened()
	{
		return auto_fight_level > 1;
	}
	public static int GetMaxAutoBattleSpeed()
	{
		int	ret = 0;

		// Level 3 maps to 4x and level 2 to 2x; level 1 and any other value, including 0 and -1,
		// give 1x.
		switch(auto_fight_level)
		{
		case 1:
			ret = 1;
			break;
		case 2:
			ret = 2;
			break;
		case 3:
			ret = 4;
			break;
		default:
			ret = 1;
			break;
		}

		return ret;
	}
}
