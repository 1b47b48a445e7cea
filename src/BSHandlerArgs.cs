/*
 * Carries the setup for one battle from whichever constructor built it until ReleaseInitPrevData
 * copies it into the static BattlePrevData store, sets the initializer type and hands the
 * BattleData to WorldBattle. The constructors cover a bare initializer type, level play, pvp data
 * and simulator runs. The level and pvp constructors also push an auto-fight level into BattleConf
 * as soon as they run. ReleaseInitPrevData picks the route: a Report type only sets the
 * initializer type, and otherwise the simulator flag and the island's battle type choose one of
 * four release methods.
 */
using System.Collections.Generic;
using PlaneHexMap;
using HoneyComb;
using Planet;

public class BSHandlerArgs
{
	private bool						_bAutoStartBattle;
	private bool						bSimaulator;
	private InitType					initialzierType;
	private defender_addition			mDefencer_addition;
	private attacker_addition			mAttacker_addition;
	private List<tactics_data>			mMyTacticsData;
	private List<tactics_data>			mEnemyTacticsData;
	private BattleData					mBattleData;
	private List<int>					mAttacker_lstNuQi;
	private List<int>					mDefencer_lstNuQi;
	private	SimulatorInitializer		mInitializer;


	/// <summary>
	/// Leaves mBattleData null, so ReleaseInitPrevData works only when iType is Report; every other
	/// path reads mBattleData.island.
	/// </summary>
	public BSHandlerArgs(InitType iType)
	{
		initialzierType	= iType;
	}
	/// <summary>
	/// Only the attacker side comes from pve_data here; the enemy tactics and defender addition are
	/// rebuilt from the level id in Release_PVE_PrevInitData.
	/// </summary>
	public BSHandlerArgs(BattleData wData, InitType iType)
	{
		bSimaulator			= false;	//这种方式只能是玩法阵容进入，所以自动设置bSimaulator 为 false
		mBattleData			= wData;
		initialzierType		= iType;
		mAttacker_addition	= wData.pve_data.Attacker_addition;
		mMyTacticsData		= wData.pve_data.Attacker_tactics;
			
		BattleConf.SetAutoFightLevel(wData.pve_data.Auto_fight_level);
	}
	/// <summary>
	/// The only constructor that can set the auto-start flag; both sides' additions and tactics
	/// come from the pvp data.
	/// </summary>
	public BSHandlerArgs(BattleData wData, pvp_battle_data data, InitType iType, bool bAutoStart = false)
	{
		mBattleData			= wData;
		_bAutoStartBattle	= bAutoStart;
		bSimaulator			= false;
		initialzierType		= iType;
		mAttacker_addition	= data.Attacker_addition;
		mDefencer_addition	= data.Defender_addition;
		mMyTacticsData		= data.Attacker_tactics;
		mEnemyTacticsData	= data.Defender_tactics;

		BattleConf.SetAutoFightLevel(data.Auto_fight_level);
	}
	/// <summary>
	/// Forcing InitType.Normal keeps this object off the Report branch, so ReleaseInitPrevData
	/// always takes the simulator branch for it.
	/// </summary>
	public BSHandlerArgs(BattleData wData, SimulatorInitializer initializer)
	{
		mBattleData			= wData;
		bSimaulator			= true;
		mInitializer		= initializer;
		initialzierType		= InitType.Normal;
	}

	public bool bAutoStartBattle
	{
		get {return _bAutoStartBattle;}
	}

	public InitType GetInitialzierType()
	{
		return initialzierType;
	}
	public void Release_PVE_PrevInitData()
	{
		//将中间数据分离,把公用部分拿出来
		BattlePrevData.mAttacker_addition	= mAttacker_addition;
		// The enemy tactics and defender addition are derived from the level's player id, so
		// mEnemyTacticsData and mDefencer_addition are not used on this path.
		BattlePrevData.SetPVETacticsData(mBattleData.island.data.Level_player_id);
		BattlePrevData.SetPVEDefender_Addition(mBattleData.island.data.Level_player_id);
		BattlePrevData.SetMyTacticsData(mMyTacticsData);
		BattlePrevData.SetNuQiIds(mAttacker_lstNuQi, mDefencer_lstNuQi);
		IBtInitializer.SetInitializerType(initialzierType);

		WorldBattle.GetInstance().PrepareBattleData(mBattleData);
	}
	private void Release_PVP_PrevInitData()
	{
		BattlePrevData.mAttacker_addition	= mAttacker_addition;
		BattlePrevData.mDefencer_addition	= mDefencer_addition;
		BattlePrevData.SetTacticsData(mMyTacticsData, mEnemyTacticsData);
		BattlePrevData.SetNuQiIds(mAttacker_lstNuQi, mDefencer_lstNuQi);
		IBtInitializer.SetInitializerType(initialzierType);

		WorldBattle.GetInstance().PrepareBattleData(mBattleData);
	}
	//模拟战斗
	private void ReleaseSimulator_PVE_PrevInitData()
	{
		// Attacker data comes from the generated pve_battle_data, while the defender addition and
		// tactics come straight from the initializer's simulation data.
		pve_battle_data data				= new PVEInitializer().GetBattle_Data(mInitializer);
		BattlePrevData.mAttacker_addition	=  data.Attacker_addition;
		BattlePrevData.mDefencer_addition	= mInitializer.GeneralDefencerAdditional();
		BattlePrevData.SetTacticsData(data.Attacker_tactics, mInitializer.GetTacticsData(mInitializer.battleSimData.lstDefTactics));
		IBtInitializer.SetInitializerType(initialzierType);
		
		// Only the simulated level path sets the AI type; no simulator path calls SetNuQiIds, so
		// BattlePrevData keeps whatever rage id lists it already held.
		AIController.Instance().SimuAiType	= mInitializer.battleSimData.aiType;

		WorldBattle.GetInstance().PrepareBattleData(mBattleData);
	}
	private void ReleaseSimulator_PVP_PrevInitData()
	{
		pvp_battle_data data				= new PVPInitializer().Getpvp_battle_data(mInitializer);
		BattlePrevData.mAttacker_addition	= data.Attacker_addition;
		BattlePrevData.mDefencer_addition	= data.Defender_addition;
		BattlePrevData.SetTacticsData(data.Attacker_tactics, data.Defender_tactics);
		IBtInitializer.SetInitializerType(initialzierType);

		WorldBattle.GetInstance().PrepareBattleData(mBattleData);
	}
	//报告回放
	private void ReleaseSimulator_Report_PrevInitData()
	{
		IBtInitializer.SetInitializerType(initialzierType);
	}

	public void ReleaseInitPrevData()
	{
		// Report is checked before the simulator flag, so a Report object never reaches
		// mBattleData.
		if (initialzierType == InitType.Report)
			ReleaseSimulator_Report_PrevInitData();
		else if (!bSimaulator)
		{
			// BT_Level selects the PVE setup; every other battle type goes through the PVP setup.
			if (mBattleData.island.type == BattleType.BT_Level)	//pve mode
				Release_PVE_PrevInitData();
			else
				Release_PVP_PrevInitData();

			LogDebug.Log("ReleaseInitPrevData success!");
		}
		else
		{
			if (mBattleData.island.type == BattleType.BT_Level)	//pve mode
				ReleaseSimulator_PVE_PrevInitData();
			else
				ReleaseSimulator_PVP_PrevInitData();
		}
	}
}
