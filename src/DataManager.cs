/*
 * Holds the client's copy of player state in one lazily created instance and fills it from the
 * server. Each Get method sends an asynchronous Client request and returns at once. Its callback
 * reads the reply with RpcResult.getResult and writes the fields, so readers see old or empty
 * values until the reply arrives. Some requests bracket themselves with NetWaitQueue Increase and
 * Decrease so other code can tell that a reply is pending. The Register methods subscribe to
 * server pushes that update the same email, news, explore and enemy-activity fields.
 */
using UnityEngine;
using System.Collections.Generic;
using static Network;
using Thrift.Async;
using System.Reflection;
using System;

public class DataManager
{
    /// <summary>
    /// Static flag set true only once the get_player reply has been applied; nothing here sets it
    /// back to false.
    /// </summary>
    public static bool isPlayerReady = false;

    protected Player _player;

    #region 地球
    //地球
    public Dictionary<int, Planet.WorldIslandData> worldIslands;

    //进入战斗前
    public bool needHandlerFightIsland;  //是否需要处理战后收到的岛屿数据
    /// <summary>
    /// Both are written only by GetPreFightIsland. newFightIsland keeps its previous value until
    /// that reply arrives and becomes null after a refresh_island_exception.
    /// </summary>
    public island_data preFightIsland; // 备份战前岛屿
    public island_data newFightIsland; // 收取岛屿数据

    public List<int> worldOpenPlanets;

    /// <summary>
    /// Null means not loaded: GetWorldFog fetches only while it is null, and ClearWorldFog resets
    /// it so the next call fetches again.
    /// </summary>
    public List<int> fogs;
    #endregion

    public Achievement mAchievement;

    #region 新闻和邮件
    public List<news_info> newslist;
    public List<email> emaillist;
    #endregion

    #region 岛屿资源产出
    //总基地资源产出速度
    public int homeGoldSpeed;
    public int homeWoodSpeed;
    public int homeStoneSpeed;

    //基地产出
    public Dictionary<int, ProduceInfo> buildProduces;

    //世界产出
    public int worldGoldSpeed;
    public int worldWoodSpeed;
    public int worldStoneSpeed;

    public int goldIslands;
    public int woodIslands;
    public int stoneIslands;

    public List<ProduceInfo> cars;
    #endregion

    #region 签到
    /// <summary>
    /// Null before GetDailyReward's reply arrives and after ResetDailyReward.
    /// </summary>
    daily_reward DailyReward;// 今日奖励情况
    #endregion

    #region 探索奖励
    public explore_reward exploreReward;
    #endregion

    #region 报警
    /// <summary>
    /// PlanetMi totals all enemy activity since TimeUtil.BaseTime. PlanetMiUnRead counts activity
    /// since the stored read time, plus any pushed increments. PlanetDefenseFailedCount holds only
    /// castle defence failures.
    /// </summary>
    public int PlanetMi = 0;
    public int PlanetMiUnRead = 0;
    public int PlanetDefenseFailedCount = 0;  //防守失败
    public unread_enemy_activity_data PlanetMiUnReadData = new unread_enemy_activity_data();
    #endregion

    public DataManager()
    {
        newslist = new List<news_info>();
        emaillist = new List<email>();
        buildProduces = new Dictionary<int, ProduceInfo>();
        cars = new List<ProduceInfo>();
        worldIslands = new Dictionary<int, Planet.WorldIslandData>();
        worldOpenPlanets = new List<int>();
        mAchievement = new Achievement();
    }

    private static DataManager _instance = null;
    /// <summary>
    /// Creates the instance on the first call; callbacks in this class also reach it through
    /// Instance().
    /// </summary>
    public static DataManager Instance()
    {
        if (_instance == null)
        {
            _instance = new DataManager();
        }
        return _instance;
    }

	public Player Player
	{
		get
		{
			return _player;
		}
		set
		{
			_player = value;
		}
	}

    /// <summary>
    /// _player is replaced before either request is sent, and both callbacks write through the
    /// Player property, so each fills whichever object is current when its reply arrives. The two
    /// replies may come in either order, and isPlayerReady reflects only get_player, not the
    /// capacities.
    /// </summary>
    public void GetPlayer()
    {
        _player = new Player();
        Client.get_resource_capacity(delegate (MethodInfo mi, object obj) {
            var cap = RpcResult.getResult<resource_capacity>(mi, obj);
            Player.WoodCapcity = cap.Wood;
            Player.StoneCapcity = cap.Stone;
            Player.GoldCapcity = cap.Gold;
        });
        Client.get_player(delegate(MethodInfo mi, object obj)
        {
            var player = RpcResult.getResult<player>(mi, obj);
            Player.SetData(player);
            isPlayerReady = true;

            // PlayerConfig is keyed by player id here, and the unread-count methods read their
            // stored times from it.
            PlayerConfig.Instance().Init(player.Player_id);
        });
    }

    #region 地球数据
    public void ParsePlayerWorld(player_world playerWorld)
    {
        // A fresh dictionary is built, so islands missing from this reply are dropped rather than
        // kept from the previous load.
        worldIslands = new Dictionary<int, Planet.WorldIslandData>();
        foreach (var island in playerWorld.Datas)
        {
            ParseIsland(island);
        }
    }

    public Planet.WorldIslandData ParseIsland(island_data data)
    {
        Planet.WorldIslandData worldIsland = new Planet.WorldIslandData();
        worldIsland.data = data;
        // Indexing by Island_id overwrites any existing entry for the same island, so ParseIsland
        // also refreshes a single island.
        worldIslands[data.Island_id] = worldIsland;
        // Enemy types not matched below leave type at its default value.
        if (data.Enemy_type == enemy_type.Activity
        || data.Enemy_type == enemy_type.Boss
        || data.Enemy_type == enemy_type.Creeps)
        {
            worldIsland.type = Planet.BattleType.PVE;
        }
        else if (data.Enemy_type == enemy_type.Pvp)
        {
            worldIsland.type = Planet.BattleType.PVP;
            // Compared against the current GMT time. pvpCanChange is left unset when the refresh
            // time is not valid.
            if (WorldPlanetUtil.isDateTimeValid(data.Refresh_time))
                worldIsland.pvpCanChange = TimeUtil.Local2GMT() >= TimeUtil.GetDateTime(data.Refresh_time);
        }
        else if (data.Enemy_type == enemy_type.ResourcePoint)
        {
            worldIsland.type = Planet.BattleType.ResIsland;
        }
        else if (data.Enemy_type == enemy_type.ResourcePointOwn)
        {
            worldIsland.type = Planet.BattleType.ResIslandOwn;
        }
        return worldIsland;
    }

    public void GetWorldData()
    {
        NetWaitQueue.shareNetWaitQueue.Increase();
	    Client.get_world_data(delegate(MethodInfo mi, object obj){
            // Decrease runs before getResult, so the counter stays balanced even when reading the
            // reply throws.
            NetWaitQueue.shareNetWaitQueue.Decrease();
		    player_world playerWorld = RpcResult.getResult<player_world>(mi, obj);
            Instance().ParsePlayerWorld(playerWorld);

            IslandReviewRecord.UpdateRecord();
	    });
    }

    public void ClearBattleData()
    {
        // Dropping battleData makes the next GetPreFightIsland skip the island fetch.
        PlaneHexMap.WorldBattle.GetInstance().battleData = null;
    }

    //进战前一定会发生，但是战斗中，刷新等原因也可能会导致调用失败
    public void GetPreFightIsland()
    {
        // Only a normal attack on a known island needs the island fetched; otherwise nothing is
        // sent, and preFightIsland and newFightIsland keep their earlier values.
        needHandlerFightIsland = PlaneHexMap.WorldBattle.GetInstance().battleData != null
            && PlaneHexMap.WorldBattle.GetInstance().battleData.normalAttack
            && PlaneHexMap.WorldBattle.GetInstance().battleData.island != null;

        if (needHandlerFightIsland)
        {
            preFightIsland = PlaneHexMap.WorldBattle.GetInstance().battleData.island.data;
            NetWaitQueue.shareNetWaitQueue.Increase();
            Client.get_island_data(preFightIsland.Island_id, delegate(MethodInfo mi, object obj)
            {
                NetWaitQueue.shareNetWaitQueue.Decrease();
                try
                {
                    // A refresh_island_exception clears newFightIsland and only logs its code;
                    // other exceptions are not caught here.
                    newFightIsland = RpcResult.getResult<island_data>(mi, obj);
                }
                catch (refresh_island_exception e)
                {
                    newFightIsland = null;
                    LogDebug.LogWarning("get_island_data error_code: " + e.Error_code);
                }
            });
        }
    }

    public void GetWorldFog()
    {
        if (fogs != null)
            return;

        NetWaitQueue.shareNetWaitQueue.Increase();
        Client.get_world_fog_info(delegate(MethodInfo mi, object obj)
        {
            NetWaitQueue.shareNetWaitQueue.Decrease();
            fogs = RpcResult.getResult<List<int>>(mi, obj);
        });
    }

    public void OpenFog( int fogID)
    {
        // Requires fogs to be loaded, since a null list throws; the same id can be added twice.
        fogs.Add(fogID);
    }

    public void ClearWorldFog()
    {
        fogs = null;
    }
    #endregion

    #region 邮件、新闻
    //获取新闻
    public void GetNews()
    {
        Client.get_news_list( delegate ( MethodInfo mi, object obj ) {
            var nlist = RpcResult.getResult<system_news_list>(mi, obj);

            // Each item is added unsorted and the list is sorted once afterwards. AddNew skips ids
            // already present, so fetching again does not duplicate entries.
            for ( int i = 0 ; i < nlist.News_list.Count ; i ++ ) {
                AddNew(nlist.News_list[i], false);
            }
            SortNews();
            Singleton<RefreshIslands>.Instance.UpdateNewsList();
        });
    }

    /// <summary>
    /// Linear search by System_news_id; returns null when no item matches.
    /// </summary>
    public news_info GetNew(int id)
    {
        for (int i = 0; i < newslist.Count; i++)
        {
            var info = newslist[i];
            if (info.System_news_id == id) 
                return info;
        }
        return null;
    }

    //获取邮件
	public void GetEmails()
    {
        Client.get_email_list( delegate ( MethodInfo mi, object obj ) {
            var nlist = RpcResult.getResult<email_list>(mi, obj);
			
			for ( int i = 0 ; i < nlist.Emails.Count ; i ++ ) {
                AddEmail(nlist.Emails[i], false);
            }
            SortEmail();
        });
    }

    public void AddNew(news_info e, bool sort = true)
    {
        var info = GetNew(e.System_news_id);
        if (info == null)
        {
            newslist.Add(e);
            if (sort)
                SortNews();
            
        }
    }

    void SortNews()
    {
        // Sorts newest first: a later Send_time returns -1 and sorts ahead, so of two items sent
        // an hour apart the later one comes first.
        newslist.Sort(delegate (news_info a, news_info b)
        {
            var ad = TimeUtil.GetDateTime(a.Send_time);
            var bd = TimeUtil.GetDateTime(b.Send_time);
            if (ad > bd) return -1;
            else if (ad == bd) return 0;
            return 1;
        });
    }

    //收到邮件
    public void AddEmail( email e, bool sort = true)
    {
        // Matches on Email_id. Find returns null when nothing matches, so only emails with new ids
        // are added.
        email info = emaillist.Find( ( o ) => { 
            return o.Email_id == e.Email_id;
        } );
        if (info == null)
        {
            emaillist.Add(e);
            if (sort)
                SortEmail();
        }
    }

    void SortEmail()
    {
        emaillist.Sort(delegate (email a, email b)
        {
            var ad = TimeUtil.GetDateTime(a.Send_time);
            var bd = TimeUtil.GetDateTime(b.Send_time);
            if (ad > bd) return -1;
            else if (ad == bd) return 0;
            return 1;
        });
    }
    //登出时清除所有的内容
    public void ClearEmail()
    {
        newslist.Clear();
        emaillist.Clear();
    }

    /*消息通知*/
    public void RegisterReceiveMailNotify()
    {
        // A payload that is not the expected type, including null, destroys the network connection
        // and throws.
        NotifyMgr.Register<recieve_new_email>( delegate ( object o ) {
            var info = o as recieve_new_email;
            if (info != null) {
                AddEmail(info.Email_info);
            } else {
                network.Destroy();
                throw new System.InvalidCastException(@"recieve_new_email监听事件转换失败");
            }
        });

        NotifyMgr.Register<receive_new_news>( delegate ( object o ) {
            var info = o as receive_new_news;
            if (info != null) {
                AddNew(info.News);
                Singleton<RefreshIslands>.Instance.UpdateNewsList();
            } else {
                network.Destroy();
                throw new System.InvalidCastException(@"receive_new_news监听事件转换失败");
            }
        } );
    }

    public int GetNewsUnReadCount()
    {
        int count = 0;
        // The last read time comes from PlayerConfig, falling back to TimeUtil.FinishTime as a
        // string, and DateTime.Parse throws FormatException if the stored text cannot be parsed.
        // Only news sent after that time and before the current GMT time counts, so items stamped
        // in the future are not counted as unread.
        DateTime readTime = DateTime.Parse(PlayerConfig.Instance().Get(PlayerConfig.Keys.MailNewsReadTime, TimeUtil.FinishTime.ToString()));

        for (int i = 0; i < DataManager.Instance().newslist.Count; i++)
        {
            var m = DataManager.Instance().newslist[i];  
            if(TimeUtil.GetDateTime(m.Send_time) < TimeUtil.Local2GMT() && TimeUtil.GetDateTime(m.Send_time) > readTime)
                count ++;
        }

        return count;
    }

    public int GetMailsUnReadCount()
    {
        int count = 0;
        // Same rule as GetNewsUnReadCount, but using the personal mail read time and emaillist.
        DateTime readTime = DateTime.Parse(PlayerConfig.Instance().Get(PlayerConfig.Keys.MailPersonalReadTime, TimeUtil.FinishTime.ToString()));

        for (int i = 0; i < emaillist.Count; i++)
        {
            var m = emaillist[i];  
            if(TimeUtil.GetDateTime(m.Send_time) < TimeUtil.Local2GMT() && TimeUtil.GetDateTime(m.Send_time) > readTime)
                count ++;
        }

        return count;
    }

    #endregion

    #region 资源产出
    public void GetProductionBuildings()
    {
        Client.get_production_buildings( delegate ( MethodInfo mi, object obj ) {
            // Clearing inside the callback keeps the old entries visible until the full list
            // arrives.
            buildProduces.Clear();

            var ls = RpcResult.getResult<List<production_building>>(mi, obj);
            for (int i = 0; i < ls.Count; i++)
                InitBuildProduce(ls[i]);

            UpdateProduceSpeed();
        });
    }
    public void GetProductionBuild( int holeID )
    {
        // Refreshes one hole without clearing the others, then recomputes the totals.
        Client.get_production_building(holeID, delegate (MethodInfo mi, object obj) {
            var ls = RpcResult.getResult<production_building>(mi, obj);
            InitBuildProduce(ls);

            UpdateProduceSpeed();
        });
    }

    
    void InitBuildProduce(production_building build)
    {
        ProduceInfo produce;
        // An existing entry for the hole is reused and updated in place, so references already
        // handed out by GetProduceInfo see the new values.
        if (buildProduces.ContainsKey(build.Hole_id))
        {
            produce = buildProduces[build.Hole_id];
        }
        else
        {
            produce = new ProduceInfo();
            produce.Hole_id = build.Hole_id;
            buildProduces[produce.Hole_id] = produce;
        }

        produce.Building_id = build.Building_id;

        // Accumulated output restarts at zero and counts from the later of the finish and settle
        // times; a finish at 10:00 and a settle at 10:30 give 10:30.
        produce.produce = 0;
        var start = TimeUtil.GetDateTime(build.Finish_time);
        var settle = TimeUtil.GetDateTime(build.Settle_time);
        produce.Finish_time = start > settle ? start : settle;
        produce.Temp_depot = build.Temp_depot;
        InitFromConfig(produce);
    }

    /// <summary>
    /// Sums produce_speed per resource type over all buildings; types other than gold, wood and
    /// stone add nothing.
    /// </summary>
    void UpdateProduceSpeed()
    {
        homeGoldSpeed = 0;
        homeWoodSpeed = 0;
        homeStoneSpeed = 0;

        foreach (var item in buildProduces)
        {
            if (item.Value.Produce_type == resource_type.GOLD)
                homeGoldSpeed += item.Value.produce_speed;
            else if (item.Value.Produce_type == resource_type.WOOD)
                homeWoodSpeed += item.Value.produce_speed;
            else if (item.Value.Produce_type == resource_type.STONE)
                homeStoneSpeed += item.Value.produce_speed;
        }
    }

    void InitFromConfig(ProduceInfo produce)
    {
        // Building_id must be set first, and store_limit is read after Produce_type because
        // GetStore takes the type.
        produce.produce_speed = Building_Template.GetProduceSpeed(produce.Building_id);
        produce.Produce_type = Building_Template.GetProduceType(produce.Building_id);
        produce.store_limit = Building_Template.GetStore(produce.Building_id, produce.Produce_type);
    }

    public ProduceInfo GetProduceInfo(int holeID)
    {
        if (buildProduces.ContainsKey(holeID))
            return buildProduces[holeID];
        return null;
    }

    public void CalcProduce()
    {
        // One "now" is taken for all buildings, so every entry is calculated against the same
        // instant.
        DateTime now = TimeUtil.Local2GMT_Seconds();
        var em = buildProduces.GetEnumerator();
        while (em.MoveNext())
            em.Current.Value.CalcBuildProduce(now);
    }

    public void CalcCarriers()
    {
        DateTime now = TimeUtil.Local2GMT_Seconds();
        for (int i = 0; i < cars.Count; i++)
        {
            var item = cars[i];
            item.CalcCarrierProduce(now);
        }
    }

    public void GetServerTime()
    {
        Client.get_server_time_tick(delegate(MethodInfo mi, object obj) {
            long stick = RpcResult.getResult<long>(mi, obj);
            // The server tick is handed to TimeUtil to compute the time difference between client
            // and server.
            TimeUtil.CalcCSTimeDiff(stick);
        });
    }

    public void GetBuildProduce(int holeID, reap_gain expectGain, DateTime now)
    {
        // Sends the expected gain with the given time. A successful reply is only logged and
        // changes no local state, while the two caught exception types are logged and rethrown.
        Client.reap_producer(holeID, TimeUtil.GetDateTime(now), expectGain, delegate(MethodInfo mi, object obj) {
            try
            {
                var result = RpcResult.getResult<reap_producer_res>(mi,obj);
                LogDebug.Log("receive:"+result.Gain);
            }
            catch (raw_exception e)
            {
                LogDebug.LogError(e);
                throw e;
            }
            catch (production_exception e)
            {
                LogDebug.Log(e);
                throw e;
            }
        });
    }

    public void GetResCarriers()
    {
        Client.get_resource_carriers(delegate(MethodInfo mi, object obj) {
            // Totals and the carrier list are reset inside the callback. Speeds add up per type,
            // but the island count is overwritten, so with two carriers of one type the later
            // one's count remains.
            worldGoldSpeed = 0;
            worldWoodSpeed = 0;
            worldStoneSpeed = 0;
            cars.Clear();

            var ls = RpcResult.getResult<List<resource_carrier>>(mi, obj);
            for (int i = 0; i < ls.Count; i++)
            {
                var car = ls[i];
                var pro = new ProduceInfo();
                cars.Add(pro);
                pro.produce = 0;
                var settle = TimeUtil.GetDateTime(car.Settle_time);
                pro.Finish_time = settle;
                pro.produce_speed = car.Speed;
                pro.Temp_depot = car.Temp_depot;
                pro.store_limit = car.Store_limit;
                pro.Produce_type = car.Resource_type;

                if ( car.Resource_type == resource_type.GOLD ) {
                    goldIslands = car.Islands_count;
                    worldGoldSpeed += car.Speed;
                } else if ( car.Resource_type == resource_type.WOOD) {
                    woodIslands = car.Islands_count;
                    worldWoodSpeed += car.Speed;
                } else if ( car.Resource_type == resource_type.STONE) {
                    stoneIslands = car.Islands_count;
                    worldStoneSpeed += car.Speed;
                }
            }
        });
    }

    /// <summary>
    /// Returns the first carrier of the given type, or null if there is none.
    /// </summary>
    public ProduceInfo GetCarrier(resource_type type)
    {
        for (int i = 0; i < cars.Count; i++)
        {
            var item = cars[i];
            if (item.Produce_type == type)
                return item;
        }
        return null;
    }

    public void GetResCarrier(resource_type type, reap_gain expectGain, DateTime now)
    {
        Client.reap_carrier(type, TimeUtil.GetDateTime(now), expectGain, delegate(MethodInfo mi, object obj) {
            try
            {
                var result = RpcResult.getResult<reap_carrier_res>(mi, obj);
                LogDebug.Log("receive:" + result.Gain);
                // The carrier found by the reply's type receives the server's Temp_depot; if no
                // such carrier exists, this step is skipped.
                var pro = GetCarrier(result.Resource_type);
                if (pro != null)
                   pro.Temp_depot = result.Temp_depot;

                // A nonzero Reap_offset is added to the player's stock for the requested type, not
                // the reply's Resource_type; diamonds and other types are not adjusted.
                if (result.Reap_offset != 0)
                {
                    if (type == resource_type.GOLD)
                        Instance().Player.Gold += result.Reap_offset;
                    else if (type == resource_type.WOOD)
                        Instance().Player.Wood += result.Reap_offset;
                    else if (type == resource_type.STONE)
                        Instance().Player.Stone += result.Reap_offset;
                }
            }
            catch (raw_exception e)
            {
                LogDebug.LogError(e);
                throw e;
            }
            catch (production_exception e)
            {
                LogDebug.Log(e);
                throw e;
            }
        });
    }
    #endregion

    #region 签到
    public bool HasDailyReward()
    {
        // True only when a reward has been fetched and its list is not empty; GetDailyRewardData
        // and GetDilayRewardPk rely on this.
        return DailyReward != null && DailyReward.Reward_list.Count > 0;
    }

    public reward_data GetDailyRewardData()
    {
        // Only the first entry of Reward_list is used.
        return DailyReward.Reward_list[0];
    }

    public int GetDilayRewardPk()
    {
        return DailyReward.Award_pk;
    }

    public void ResetDailyReward()
    {
        DailyReward = null;
    }

    public void GetDailyReward()
    {
        Client.get_daily_reward(delegate(MethodInfo mi, object obj) {
            DailyReward = RpcResult.getResult<daily_reward>(mi, obj);
        });
    }
    #endregion

    #region 获取探索奖励数据
    public void GetExploreReward()
    {
        Client.get_explore_reward(delegate(MethodInfo mi,object obj){
            exploreReward = RpcResult.getResult<explore_reward>(mi,obj);
        });
    }
    public void RegisterExploreRewardNotify()
    {
        NotifyMgr.Register<new_explore_data_notify>( delegate ( object o ) {
            // exploreReward is assigned before the null check, so a null payload leaves it null
            // when the connection is destroyed.
            this.exploreReward = (o as new_explore_data_notify).Reward_data; 
            if (this.exploreReward == null) {
                network.Destroy();
                throw new System.InvalidCastException(@"new_explore_data_notify监听事件转换失败");
            }
        } );
    }

    #endregion

    #region 军情

    public void ResetMiUnRead()
    {
        PlanetMiUnRead = 0;
    }

    public void GetPlanetMilitaryUnRead()
    {
        string date = TimeUtil.FinishTime.ToString();
        string dataString = PlayerConfig.Instance().Get(PlayerConfig.Keys.WorldMilitaryUnRead, date);
        // The read time defaults to TimeUtil.FinishTime and is sent so that the server counts only
        // later activity.
        System.DateTime readTime = System.DateTime.Parse(dataString);
        NetWaitQueue.shareNetWaitQueue.Increase();
        Client.get_unread_enemy_activities_count(TimeUtil.GetDateTime(readTime), delegate(MethodInfo mi, object obj) {
            NetWaitQueue.shareNetWaitQueue.Decrease();
            // The reply replaces PlanetMiUnRead, dropping any increments that
            // RegisterNewEnemyActivityNotify pushed before it arrived.
            PlanetMiUnReadData = RpcResult.getResult<unread_enemy_activity_data>(mi, obj);
            PlanetMiUnRead = PlanetMiUnReadData.Defence_castle_failure_count + PlanetMiUnReadData.Defence_castle_success_count + PlanetMiUnReadData.Defence_res_point_failure_count + PlanetMiUnReadData.Defence_res_point_success_count + PlanetMiUnReadData.Island_active_count + PlanetMiUnReadData.Island_boss_count + PlanetMiUnReadData.Island_pve_count + PlanetMiUnReadData.Island_pvp_count;
            PlanetDefenseFailedCount = PlanetMiUnReadData.Defence_castle_failure_count;
        });
    }

    public bool DefenseFailed()
    {
        return PlanetDefenseFailedCount > 0;
    }

    public void GetPlanetMilitaryCount()
    {
        NetWaitQueue.shareNetWaitQueue.Increase();
        // Counting from TimeUtil.BaseTime gives the total of all activity, stored in PlanetMi for
        // WorldHasLog.
        Client.get_unread_enemy_activities_count(TimeUtil.GetDateTime(TimeUtil.BaseTime), delegate(MethodInfo mi, object obj) { 
            NetWaitQueue.shareNetWaitQueue.Decrease();
            var count = RpcResult.getResult<unread_enemy_activity_data>(mi, obj);
            PlanetMi = count.Defence_castle_failure_count + count.Defence_castle_success_count + count.Defence_res_point_failure_count + count.Defence_res_point_success_count + count.Island_active_count + count.Island_boss_count + count.Island_pve_count + count.Island_pvp_count;
        });
    }

    public bool WorldHasLog()
    {
        return PlanetMi > 0;
    }

    public void RegisterNewEnemyActivityNotify()
    {
        NotifyMgr.Register<new_enemy_activity_notify>( (o)=>{
            var info = o as new_enemy_activity_notify;
            if (info != null) {
                // Pushed counts add to the unread total until the next GetPlanetMilitaryUnRead or
                // ResetMiUnRead replaces it.
                PlanetMiUnRead += info.New_activity_count;
                LogDebug.Log("NewEnemyActivityNotify:" + info.New_activity_count + " Unread:" + PlanetMiUnRead);
            } else {
                network.Destroy();
                throw new System.InvalidCastException(@"new_enemy_activity_notify监听事件转换失败");
            }
        });
    }
    #endregion
}
