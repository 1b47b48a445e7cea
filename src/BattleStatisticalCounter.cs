/*
 * Collects per-battle statistics into a player_battle_info record and sends it through
 * Network.Client when the battle ends. Begin must run first. It creates the record, copies
 * identifiers from the current battle data, counts buildings and traps, zeroes the counters and
 * starts a stopwatch. During the battle the count methods increment fields on that record. Finish
 * then fills in the elapsed time, the win flag and the round count before sending.
 */
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using PlaneHexMap;
using Thrift;
using Thrift.Async;

/// <summary>
/// 战斗统计器
/// </summary>
public class BattleStatisticalCounter
{
    #region define
	/// <summary>
	/// The _player_battle_info.
	/// </summary>
    protected player_battle_info _player_battle_info;
    /// <summary>
    /// Started in Begin and read in Finish, which converts its elapsed time to whole seconds.
    /// </summary>
    protected Stopwatch sw;
    #endregion

	/// <summary>
	/// The is active.
	/// </summary>
    protected bool _isActive = true;

	/// <summary>
	/// The is send server.
	/// </summary>
	protected bool _isSendServer = true;

    #region define _ins
    /// <summary>
    /// Shared instance, created lazily by Instance and discarded by Unload.
    /// </summary>
    static BattleStatisticalCounter _instance = null;

    public static BattleStatisticalCounter Instance()
    {
        if (_instance == null)
        {
            _instance = new BattleStatisticalCounter();
        }

        // Recomputed on every call but only ever narrowed: once a call sees a mode other than
        // normal or Ambormal, _isActive stays false until Unload lets a fresh instance be made.
        _instance._isActive = _instance._isActive && (IBtInitializer.IsNormal() || IBtInitializer.IsAmbormal());

        return _instance;
    }

    public static void Unload()
    {
        _instance = null;
    }
    #endregion

    #region 开始统计

    public void Begin()
    {
        if (_isActive)
        {
            //C层 - 统计核心战斗数据
            //激活统计数据时, 各项统计将被开启
            _player_battle_info = new player_battle_info();
            BattleData battleData = WorldBattle.GetInstance().battleData;
            _player_battle_info.Battle_type = battleData.island.data.Enemy_type;
            _player_battle_info.Island_id = battleData.island.data.Island_id;
            _player_battle_info.Battle_id = battleData.battleID;
            _player_battle_info.Level_player_id = battleData.island.data.Level_player_id;
            _player_battle_info.Is_auto = (short)(IBtInitializer.IsAmbormal() == true ? 1 : 0);
            // Building_num has to be set before InitCaculate_Building_Count runs, because that
            // method derives Normal_building from it.
            _player_battle_info.Building_num = CaculBuildingCount();
            _player_battle_info.Use_auto_times = 0;
            _player_battle_info.Withdraw = 0;
            _player_battle_info.Is_win = 0;
            _player_battle_info.Rounds = 0;
            _player_battle_info.Cost_time = 0;
            _player_battle_info.Destroy_building_num = 0;
            ArmyUnit cityUnit = HubDataUtil.Get_CityArmyUnit();
            // A missing city unit records strong level 0.
            _player_battle_info.Defender_stronglevel = cityUnit == null ? 0 : cityUnit.GetAttribute<ComAttribute>().level;
            _player_battle_info.Trap_destroy_num = 0;
            _player_battle_info.Trap_boom_num = 0;
            _player_battle_info.Trap_num = WorldBattle.GetInstance().powerKegs.Count;
            _player_battle_info.Normal_building_destroy = 0;
            _player_battle_info.Wall_destroy_num = 0;
            _player_battle_info.Defend_building_destroy = 0;

            InitCaculate_Building_Count();

            //开启战斗耗时统计
            sw = new Stopwatch();
            sw.Start();
        }
    }

	/// <summary>
	/// Withdraws the count.
	/// </summary>
	public void WithdrawCount()
	{
		// The increment methods do nothing before Begin has created the record or while statistics
		// are inactive.
		if (_isActive && _player_battle_info!=null) 
		{
			_player_battle_info.Withdraw += 1;
		}
	}

    /// <summary>
    /// Sends one click event for the level directly, without checking _isActive or needing Begin;
    /// the reply is ignored.
    /// </summary>
    public void RecoUnitCounter(long levelID)
    {
        //推荐阵容点击统计
        Network.Client.send_pve_open_recommend_time(levelID, 1, delegate (MethodInfo mi, object oo) { 
            //ignore
        });
    }

	public void AutoBattleCount()
	{
        if (_isActive && _player_battle_info!=null)
        {
            _player_battle_info.Use_auto_times += 1;
        }
	}

	/// <summary>
	/// The trap destroy count.
	/// </summary>
    public void TrapDestroyCount()
    {
        if (_isActive && _player_battle_info != null)
        {
            _player_battle_info.Trap_destroy_num += 1;
        }
    }

	/// <summary>
	/// The trap boom count.
	/// </summary>
    public void TrapBoomCount()
    {
        if (_isActive && _player_battle_info != null)
        {
        _player_battle_info.Trap_boom_num += 1;
        }
    }

    public void UnitDeathCount(ArmyUnit unit)
    {
        // Counts only destroyed units that are buildings. Each one adds to the total and to
        // exactly one category: static building, city wall, or any other defensive building.
        if (_isActive && _player_battle_info != null 
            && null != unit && unit.IsDestroied())
        {
            ComAttribute com = unit.GetAttribute<ComAttribute>();
            if (com.isBuiling)
            {
                FightAttribute fight = unit.GetAttribute<FightAttribute>();
                _player_battle_info.Destroy_building_num += 1;
                if (com.isStaticBuilding)
                {
                    _player_battle_info.Normal_building_destroy += 1;
                }
                else if (fight.armyType == CArmyType.CityWall)
                {
                    _player_battle_info.Wall_destroy_num += 1;
                }
                else 
                {
                    _player_battle_info.Defend_building_destroy += 1;
                }
            }
        }
    }

    #endregion

    #region 战斗结算

    public void Finish()
    {
        // Mock battles never finish the statistics or send anything.
        if (IBtInitializer.IsMock())
        {
            return;
        }
        if (_isActive)
        {
            // Integer division truncates, so 12,800 ms is stored as 12 seconds.
            _player_battle_info.Cost_time = (int)(sw.ElapsedMilliseconds / 1000L);
            sw.Stop();

            _player_battle_info.Is_win = (short)(BattleReport.Instance().Result().resultCode == ResultCode.Win ? 1 : 0);

            _player_battle_info.Rounds = BattleController.Instance().RoundIndex;

            //发送信息 -- 战斗统计
			if(_isSendServer)
			{
				// The send happens only when _isSendServer is true, and its callback ignores the
				// result.
				Network.Client.send_battle_info(_player_battle_info, delegate (MethodInfo mi, object oo) { 
					//ignore
				});
			}
        }
    }

    /// <returns>The building count.</returns>
    private int CaculBuildingCount()
    {
        // Adds the army units flagged isBuiling on both sides to the full building dictionaries of
        // both sides; a null dictionary contributes 0.
        int count = 0;
        count += CaculSub1(false);
        count += CaculSub1(true);
        count += CaculSub2(false);
        count += CaculSub2(true);
        return count;
    }

    private int CaculSub1(bool isAI)
    {
        int count = 0;
        System.Collections.Generic.Dictionary<int, ArmyUnit> dict = HubDataUtil.Get_DictArmyUnits(isAI);
        if (dict != null)
        {
            System.Collections.Generic.Dictionary<int, ArmyUnit>.Enumerator itera = dict.GetEnumerator();
            while (itera.MoveNext())
            {
                ComAttribute com = itera.Current.Value.GetAttribute<ComAttribute>();
                if (com.isBuiling)
                {
                    count += 1;
                }
            }
        }
        return count;
    }

    private int CaculSub2(bool isAI)
    {
        int count = 0;
        System.Collections.Generic.Dictionary<int, ArmyUnit> dict = HubDataUtil.Get_DictBuildingUnits(isAI);
        if (dict != null)
        {
            count = dict.Count;
        }
        return count;
    }
    #endregion

    #region 新版战斗统计
    private void InitCaculate_Building_Count()
    {
        // These three fields are zeroed first because Caculate_Building_Count only adds to them.
        _player_battle_info.Normal_building = 0;
        _player_battle_info.Defend_building = 0;
        _player_battle_info.Wall_num = 0;

        Caculate_Building_Count(true);
        Caculate_Building_Count(false);
    }

    private void Caculate_Building_Count(bool bAI)
    {
        Dictionary<int, ArmyUnit> dict = HubDataUtil.Get_DictArmyUnits(bAI);
        if (dict != null)
        {
            Dictionary<int, ArmyUnit>.Enumerator itera = dict.GetEnumerator();
            while (itera.MoveNext())
            {
                ComAttribute com = itera.Current.Value.GetAttribute<ComAttribute>();
                FightAttribute fight = itera.Current.Value.GetAttribute<FightAttribute>();
                if (com.isBuiling)
                {
                    if (com.isStaticBuilding)
                    {
                        _player_battle_info.Normal_building += 1;
                    }
                    else if (fight.armyType == CArmyType.CityWall)
                    {
                        _player_battle_info.Wall_num += 1;
                    }
                    else
                    {
                        _player_battle_info.Defend_building += 1;
                    }
                }
            }
        }
        // Normal_building is overwritten as a remainder rather than kept as counted. After the
        // second call it reflects both sides' counts: with Building_num 10, Defend_building 3 and
        // Wall_num 2 it ends as 5.
        _player_battle_info.Normal_building = _player_battle_info.Building_num
                                              - _player_battle_info.Defend_building - _player_battle_info.Wall_num;

       
    }
    #endregion
}
