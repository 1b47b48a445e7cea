/*
 * Forwards client requests to a remote service. Each public method passes its arguments, unchanged
 * and in the same order, to the method of the same name on Network.RpcClient, along with an
 * AsyncMethodCallback for the reply. Before sending, every method reads Network.IsReady at that
 * moment; when it is false, the method returns without sending anything and nothing here runs the
 * handler. The class has no per-instance state: all its work goes through the static Network
 * members, and Instance hands out one lazily created shared object. Methods return void, so any
 * reply can only reach the caller through the handler given to the client.
 */
using System.Collections.Generic;
using UnityEngine;
using Thrift.Async;
using Thrift.Protocol;

public class NetworkAdapter
{
   /// <summary>
   /// Backing store for Instance; null until Instance is first read, and nothing in this class ever
   /// sets it back to null.
   /// </summary>
   private static NetworkAdapter _instance;
	/// <summary>
	/// The constructor is public and empty, so callers may also create their own adapters. The
	/// class has no instance fields, so such a copy forwards to the same static Network.RpcClient
	/// as Instance does.
	/// </summary>
	public NetworkAdapter()
	{
	}

	/// <summary>
	/// Lazy accessor. On the first read _instance is null, so one adapter is created and stored;
	/// the second and every later read return that same stored object.
	/// </summary>
	public static NetworkAdapter Instance
	{
		get
		{
			// There is no lock around the check and the assignment, so a single shared object is
			// guaranteed only when the first read of Instance happens on one thread.
			if (_instance == null) {
				_instance = new NetworkAdapter ();
			}
			return _instance;
		}
	}

    /// <summary>
    /// Every method below follows this one's pattern: check readiness, then hand the request and
    /// the caller's handler to the RPC client.
    /// </summary>
    public void get_server_time_tick(AsyncMethodCallback resultHandler)
    {
        // IsReady is read on each call, not cached. If it is false when this runs, the method
        // returns at once and resultHandler is never invoked from here, so a caller waiting on the
        // handler gets nothing back.
        if (Network.IsReady)
            Network.RpcClient.get_server_time_tick(resultHandler);
    }
	
    /// <summary>
    /// client_version goes to the service as given; comparing it against any server version happens
    /// beyond this call.
    /// </summary>
    public void check_resource_version(int client_version, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.check_resource_version(client_version, resultHandler);
    }
	
    /// <summary>
    /// pro_ver, account and password are forwarded without checks for null or empty strings, so any
    /// such validation must happen before the call or on the service side.
    /// </summary>
    public void login(int pro_ver, string account, string password, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.login(pro_ver, account, password, resultHandler);
    }
	
    /// <summary>
    /// Six values are forwarded in this exact order, and the order must match the client method's
    /// parameter list, because the string parameters can be swapped without a compile error.
    /// </summary>
    public void login_by_channel(int pro_ver, string channel_user_id, string name, string client_token, account_channel account_channel, string area, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.login_by_channel(pro_ver, channel_user_id, name, client_token, account_channel, area, resultHandler);
    }
	
    /// <summary>
    /// overwrite is passed straight through; this adapter does not decide what happens when the
    /// channel id is already bound.
    /// </summary>
    public void bind_channel(string new_channel_user_id, account_channel new_account_channel, bool overwrite, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.bind_channel(new_channel_user_id, new_account_channel, overwrite, resultHandler);
    }
	
    /// <summary>
    /// No arguments besides the handler; the request goes out only when the network reports ready.
    /// </summary>
    public void wait_new_device(AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.wait_new_device(resultHandler);
    }
	
    /// <summary>
    /// bind_token is forwarded as given; it is also the first argument of bind_old_device below, so
    /// callers supply the same kind of token to both.
    /// </summary>
    public void get_old_account_data(string bind_token, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_old_account_data(bind_token, resultHandler);
    }
	
    /// <summary>
    /// Takes the same bind_token as get_old_account_data, plus the channel identity to attach. The
    /// three values are forwarded unchanged.
    /// </summary>
    public void bind_old_device(string bind_token, string channel_user_id, account_channel account_channel, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.bind_old_device(bind_token, channel_user_id, account_channel, resultHandler);
    }
	
    /// <summary>
    /// Returns at once if the network is not ready, so no request is sent and no handler runs.
    /// </summary>
    public void clear_passport(AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.clear_passport(resultHandler);
    }
	
    /// <summary>
    /// Like every method here, it does nothing when IsReady is false; a logout attempted then never
    /// reaches the service.
    /// </summary>
    public void logout(AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.logout(resultHandler);
    }
	
    /// <summary>
    /// A heartbeat called while the network is not ready is silently skipped rather than queued, so
    /// nothing is resent later.
    /// </summary>
    public void heartbeat(AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.heartbeat(resultHandler);
    }
	
    /// <summary>
    /// Forwards only the handler; the player data arrives through resultHandler.
    /// </summary>
    public void get_player(AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_player(resultHandler);
    }
	
    /// <summary>
    /// Passes just the handler through to the client method of the same name.
    /// </summary>
    public void get_player_editor_objects( AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_player_editor_objects( resultHandler);
    }
	
    /// <summary>
    /// IslandID is forwarded as given, with no range check here.
    /// </summary>
    public void get_res_point_editor_objects(int IslandID, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_res_point_editor_objects(IslandID, resultHandler);
    }
	
    /// <summary>
    /// The island id is passed through unchanged; the upgrade info comes back only through the
    /// handler.
    /// </summary>
    public void get_res_point_upgrade_info(int IslandID, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_res_point_upgrade_info(IslandID, resultHandler);
    }
	
    /// <summary>
    /// The list is handed over by reference, with no copy made here. A null or empty list reaches
    /// the client exactly as given.
    /// </summary>
    public void save_editor_objects(List<editor_object> editor_objects, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.save_editor_objects(editor_objects, resultHandler);
    }

    // <SUMMARY
    /// 交换两个建筑物的位置
    /// </SUMMARY>
    /// <PARAM name="instance_id1">建筑物1ID}
    /// <PARAM name="instance_id2">建筑物2ID}
    public void swap_editor_objects_location(int instance_id1, int instance_id2, AsyncMethodCallback resultHandler)
    {
        // The two instance ids are forwarded in the order given; passing the same id twice is not
        // caught here.
        if (Network.IsReady)
            Network.RpcClient.swap_editor_objects_location(instance_id1, instance_id2, resultHandler);
    }

    /// <summary>
    /// Island-scoped counterpart of save_editor_objects. island_id comes first, then the list,
    /// which is passed on by reference as in that method.
    /// </summary>
    public void save_res_point_editor_objects(int island_id, List<editor_object> editor_objects, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.save_res_point_editor_objects(island_id, editor_objects, resultHandler);
    }

    // <SUMMARY
    /// 交换两个建筑物的位置
    /// </SUMMARY>
    /// <PARAM name="instance_id1">建筑物1ID}
    /// <PARAM name="instance_id2">建筑物2ID}
    public void swap_res_editor_objects_location(int island_id, int instance_id1, int instance_id2, AsyncMethodCallback resultHandler)
    {
        // Same as swap_editor_objects_location, with island_id added as the first argument; the
        // order island_id, instance_id1, instance_id2 is kept.
        if (Network.IsReady)
            Network.RpcClient.swap_res_editor_objects_location(island_id, instance_id1, instance_id2, resultHandler);
    }
	
    /// <summary>
    /// The world data comes back only through resultHandler.
    /// </summary>
    public void get_world_data(AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_world_data(resultHandler);
    }
	
    /// <summary>
    /// island_id is forwarded with no check of its own.
    /// </summary>
    public void get_island_data(int island_id, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_island_data(island_id, resultHandler);
    }
	
    /// <summary>
    /// Skipped entirely when the network is not ready.
    /// </summary>
    public void refresh_world(AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.refresh_world(resultHandler);
    }
	
    /// <summary>
    /// island_id is passed through unchanged.
    /// </summary>
    public void refresh_island_data(int island_id, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.refresh_island_data(island_id, resultHandler);
    }

    /// <summary>
    /// Same shape as refresh_island_data: it forwards one island id and the handler.
    /// </summary>
    public void change_island_data(int island_id, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.change_island_data(island_id, resultHandler);
    }
	
    /// <summary>
    /// Sends nothing but the handler.
    /// </summary>
    public void get_enemy_activities(AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_enemy_activities(resultHandler);
    }

    /// <summary>
    /// last_read_time is the service's own datetime type, forwarded as given; the count returned
    /// depends on the value the caller supplies.
    /// </summary>
    public void get_unread_enemy_activities_count(datetime last_read_time, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_unread_enemy_activities_count(last_read_time, resultHandler);
    }
	
    /// <summary>
    /// battle_detail_id is a long and is forwarded without conversion, so ids beyond the int range
    /// pass through intact.
    /// </summary>
    public void settle_defender_award(long battle_detail_id, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.settle_defender_award(battle_detail_id, resultHandler);
    }
	
    /// <summary>
    /// Takes no arguments besides the handler.
    /// </summary>
    public void get_world_fog_info(AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_world_fog_info(resultHandler);
    }
	
    /// <summary>
    /// expect_cost is the client's own figure, sent together with fog_id; this adapter forwards it
    /// as given and does not compute or compare it.
    /// </summary>
    public void open_world_fog(int fog_id, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.open_world_fog(fog_id, expect_cost, resultHandler);
    }
	
    /// <summary>
    /// island_id is forwarded unchanged.
    /// </summary>
    public void open_treasure_case(int island_id, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.open_treasure_case(island_id, resultHandler);
    }

    // <SUMMARY
    /// 获得玩家战斗的数据（地图、初始部队等）
    /// </SUMMARY>
    /// <PARAM name="defender_id">被攻击者ID}
    /// <PARAM name="island_id">岛屿ID}
    public void get_pvp_battle_data(long defender_id, int island_id, AsyncMethodCallback resultHandler)
    {
        // defender_id is a long and island_id an int, forwarded in that order.
        if (Network.IsReady)
            Network.RpcClient.get_pvp_battle_data(defender_id, island_id, resultHandler);
    }
	
    /// <summary>
    /// The PvE variant takes an int level_id in place of the defender id; both values are forwarded
    /// unchanged.
    /// </summary>
    public void get_pve_battle_data(int level_id, int island_id, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_pve_battle_data(level_id, island_id, resultHandler);
    }

    /// <summary>
    /// The third battle-data variant takes a long resource_point_id; it is otherwise forwarded the
    /// same way as the other two.
    /// </summary>
    public void get_pvr_battle_data(long resource_point_id, int island_id, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.get_pvr_battle_data(resource_point_id, island_id, resultHandler);
    }

	// <SUMMARY
	/// 获取战法
	/// </SUMMARY>
    public void get_tactics(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_tactics(resultHandler);
    }

	// <SUMMARY
	/// 发现雇佣兵
	/// </SUMMARY>
    public void get_forces(AsyncMethodCallback resultHandler)
    {
        // Forwards the handler alone.
        if (Network.IsReady)
            Network.RpcClient.get_forces(resultHandler);
    }

    public void get_mercenary_refresh_count(AsyncMethodCallback resultHandler)
    {
        // The refresh count comes back only through resultHandler.
        if (Network.IsReady)
            Network.RpcClient.get_mercenary_refresh_count(resultHandler);
    }
    
	// <SUMMARY
	/// 刷新雇佣兵
	/// </SUMMARY>
    public void refresh_mercenaries(bool use_diamond, AsyncMethodCallback resultHandler)
    {
        // use_diamond is passed straight through; this adapter does not pick the payment path.
        if (Network.IsReady)
            Network.RpcClient.refresh_mercenaries(use_diamond, resultHandler);
    }
	
    public void start_battle(long defender_id, int island_id, attacker_forces attacker_forces, bool use_xdiamond, AsyncMethodCallback resultHandler)
    {
        // attacker_forces is passed by reference along with the defender, island and use_xdiamond
        // flag, so the client receives the caller's own object.
        if (Network.IsReady)
            Network.RpcClient.start_battle(defender_id, island_id, attacker_forces, use_xdiamond, resultHandler);
    }

    public void finish_battle(battle_result battle_result, AsyncMethodCallback resultHandler)
    {
        // battle_result is forwarded as the caller built it.
        if (Network.IsReady)
            Network.RpcClient.finish_battle(battle_result, resultHandler);
    }
	
    public void save_battle_report(long report_id, byte[] content, string report_version, AsyncMethodCallback resultHandler)
    {
        // content is handed over as the same byte array, with no copy, so it should not be changed
        // until the request is sent. report_version goes with it.
        if (Network.IsReady)
            Network.RpcClient.save_battle_report(report_id, content, report_version, resultHandler);
    }
	
    public void get_battle_report(long report_id, string report_version, AsyncMethodCallback resultHandler)
    {
        // report_version is forwarded along with report_id.
        if (Network.IsReady)
            Network.RpcClient.get_battle_report(report_id, report_version, resultHandler);
    }
	
    public void get_city_data(AsyncMethodCallback resultHandler)
    {
        // Forwards only the handler.
        if (Network.IsReady)
            Network.RpcClient.get_city_data(resultHandler);
    }

    public void construct_building(int hole_id, int grid_x, int grid_y, datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // Besides hole_id and the grid_x/grid_y position, the caller sends its own now and
        // expect_cost. Both are forwarded as computed on the client.
        if (Network.IsReady)
            Network.RpcClient.construct_building(hole_id, grid_x, grid_y, now, expect_cost, resultHandler);
    }
	
    public void construct_upgrade_finish(int hole_id, AsyncMethodCallback resultHandler)
    {
        // Only hole_id is sent; unlike the other construction calls, no time or cost goes with it.
        if (Network.IsReady)
            Network.RpcClient.construct_upgrade_finish(hole_id, resultHandler);
    }
	
    public void upgrade_building(int hole_id, datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // hole_id, the client's now and expect_cost are forwarded in that order.
        if (Network.IsReady)
            Network.RpcClient.upgrade_building(hole_id, now, expect_cost, resultHandler);
    }
	
    public void speedup_upgrade_building(int hole_id, datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // Same argument set as upgrade_building, sent to the speed-up operation.
        if (Network.IsReady)
            Network.RpcClient.speedup_upgrade_building(hole_id, now, expect_cost, resultHandler);
    }
	
    public void immediately_upgrade_building(int hole_id, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // Unlike speedup_upgrade_building, no now value is sent, only hole_id and expect_cost.
        if (Network.IsReady)
            Network.RpcClient.immediately_upgrade_building(hole_id, expect_cost, resultHandler);
    }
	
    public void speedup_construct_building(int HoleID, datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // HoleID, the client's now and expect_cost are forwarded unchanged.
        if (Network.IsReady)
            Network.RpcClient.speedup_construct_building(HoleID, now, expect_cost, resultHandler);
    }

    // <SUMMARY
    /// 取消建筑物升级
    /// </SUMMARY>
    public void cancel_upgrade_building(int HoleID, AsyncMethodCallback resultHandler)
    {
        // Only HoleID is sent; no time or cost goes with a cancel.
        if (Network.IsReady)
            Network.RpcClient.cancel_upgrade_building(HoleID, resultHandler);
    }

    // <SUMMARY
    /// 取消正在建筑的建筑物
    /// </SUMMARY>
    public void cancel_construct_building(int HoleID, AsyncMethodCallback resultHandler)
    {
        // Only HoleID is sent, as with cancel_upgrade_building.
        if (Network.IsReady)
            Network.RpcClient.cancel_construct_building(HoleID, resultHandler);
    }
	
    public void get_resource_capacity( AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_resource_capacity( resultHandler);
    }
	
    

    public void get_production_buildings(AsyncMethodCallback resultHandler)
    {
        // Fetches every production building. get_production_building below fetches one by hole_id.
        if (Network.IsReady)
            Network.RpcClient.get_production_buildings(resultHandler);
    }   

    public void get_production_building(int hole_id, AsyncMethodCallback resultHandler)
    {
        // Single-building form of get_production_buildings, keyed by hole_id.
        if (Network.IsReady)
            Network.RpcClient.get_production_building(hole_id, resultHandler);
    }
    public void get_resource_carriers(AsyncMethodCallback resultHandler)
    {
        // All carriers come back through the handler. get_resource_carrier below selects one
        // carrier by resource_type.
        if (Network.IsReady)
            Network.RpcClient.get_resource_carriers(resultHandler);
    }

    public void get_resource_carrier(resource_type resource_type, AsyncMethodCallback resultHandler)
    {
        // resource_type is the enum value passed through unchanged.
        if (Network.IsReady)
            Network.RpcClient.get_resource_carrier(resource_type, resultHandler);
    }

    public void reap_producer(int hole_id, datetime now, reap_gain expect_gain, AsyncMethodCallback resultHandler)
    {
        // expect_gain is the gain the caller computed. It is forwarded with now and hole_id as
        // given.
        if (Network.IsReady)
            Network.RpcClient.reap_producer(hole_id, now, expect_gain, resultHandler);
    }
	
    public void reap_carrier(resource_type resource_type, datetime now, reap_gain expect_gain, AsyncMethodCallback resultHandler)
    {
        // Carrier form of reap_producer: resource_type replaces hole_id, and now and expect_gain
        // are forwarded the same way.
        if (Network.IsReady)
            Network.RpcClient.reap_carrier(resource_type, now, expect_gain, resultHandler);
    }

    public void get_resource_blocks(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_resource_blocks(resultHandler);
    }

    public void reap_block(int editor_object_instance_id, AsyncMethodCallback resultHandler)
    {
        // Keyed by an editor object's instance id instead of a hole id.
        if (Network.IsReady)
            Network.RpcClient.reap_block(editor_object_instance_id, resultHandler);
    }
	
    public void get_research(AsyncMethodCallback resultHandler)
    {
        // Fetches the research state; nothing else is sent.
        if (Network.IsReady)
            Network.RpcClient.get_research(resultHandler);
    }
	
    public void start_research(int research_type, datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // research_type is an int, sent with the client's now and expect_cost.
        if (Network.IsReady)
            Network.RpcClient.start_research(research_type, now, expect_cost, resultHandler);
    }
	
    public void finish_research(int research_type, datetime now, AsyncMethodCallback resultHandler)
    {
        // Sends now but no cost, unlike start_research.
        if (Network.IsReady)
            Network.RpcClient.finish_research(research_type, now, resultHandler);
    }
	
    public void speedup_research(int research_type, datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // research_type, now and expect_cost are forwarded in that order.
        if (Network.IsReady)
            Network.RpcClient.speedup_research(research_type, now, expect_cost, resultHandler);
    }
	
    public void immediately_finish_research(int research_type, datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // Same argument set as speedup_research, sent to the immediate-finish operation.
        if (Network.IsReady)
            Network.RpcClient.immediately_finish_research(research_type, now, expect_cost, resultHandler);
    }
	
    public void cancel_research(int research_type, AsyncMethodCallback resultHandler)
    {
        // Only research_type is sent; no time or cost goes with a cancel.
        if (Network.IsReady)
            Network.RpcClient.cancel_research(research_type, resultHandler);
    }

    // <SUMMARY
    /// 获得成就列表
    /// </SUMMARY>
    public void get_achievement_list(AsyncMethodCallback resultHandler)
    {
        // The list arrives only through resultHandler.
        if (Network.IsReady)
            Network.RpcClient.get_achievement_list(resultHandler);
    }

    // <SUMMARY
    /// 领取成就奖励
    /// </SUMMARY>
    public void take_achievement_award(int achievement_type, AsyncMethodCallback resultHandler)
    {
        // achievement_type is forwarded as an int.
        if (Network.IsReady)
            Network.RpcClient.take_achievement_award(achievement_type, resultHandler);
    }
	
    public void get_attack_camps(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_attack_camps(resultHandler);
    }

	// <SUMMARY
	/// 开始在一个攻击营房中招兵
	/// </SUMMARY>
	/// <PARAM name="building_hole_id">建筑物ID}
	/// <PARAM name="army_type">兵种}
	public void start_attack_camp_recruit(int building_hole_id, army_type army_type, datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // army_type, now and expect_cost follow building_hole_id in the same order as the client
        // method.
        if (Network.IsReady)
            Network.RpcClient.start_attack_camp_recruit(building_hole_id, army_type, now, expect_cost, resultHandler);
    }

	// <SUMMARY
	/// 中断在一个攻击营房中招兵
	/// </SUMMARY>
	/// <PARAM name="building_hole_id">建筑物ID}
	public void cancel_attack_camp_recruit(int building_hole_id, AsyncMethodCallback resultHandler)
    {
        // Only the building id is sent.
        if (Network.IsReady)
            Network.RpcClient.cancel_attack_camp_recruit(building_hole_id, resultHandler);
    }

	// <SUMMARY
	/// 立即完成在一个攻击营房中招兵
	/// </SUMMARY>
	/// <PARAM name="building_hole_id">建筑物ID}
	public void speedup_attack_camp_recruit(int building_hole_id, datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // The client's now and expect_cost go along with the building id.
        if (Network.IsReady)
            Network.RpcClient.speedup_attack_camp_recruit(building_hole_id, now, expect_cost, resultHandler);
    }

	// <SUMMARY
	/// 改变一个攻击营房的建立兵种
	/// </SUMMARY>
	/// <PARAM name="building_hole_id">建筑物ID}
	/// <PARAM name="new_army_type">新的兵种}
	public void change_attack_camp_recruit(int building_hole_id, army_type new_army_type, datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // The replacement army type comes second, before now and expect_cost.
        if (Network.IsReady)
            Network.RpcClient.change_attack_camp_recruit(building_hole_id, new_army_type, now, expect_cost, resultHandler);
    }
	
	// <SUMMARY
	/// 完成在一个攻击营房中招兵
	/// </SUMMARY>
	/// <PARAM name="building_hole_id">建筑物ID}
	public void finish_attack_camp_recruit(int building_hole_id, AsyncMethodCallback resultHandler)
    {
        // Only the building id is sent, with no time or cost.
        if (Network.IsReady)
            Network.RpcClient.finish_attack_camp_recruit(building_hole_id, resultHandler);
    }

	// <SUMMARY
	/// 开始全部开始再次征兵
	/// </SUMMARY>
	public void start_all_attack_camp_recruit_agin(datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // Applies to all camps at once, so no building id is sent; only now and expect_cost are
        // forwarded.
        if (Network.IsReady)
            Network.RpcClient.start_all_attack_camp_recruit_agin(now, expect_cost, resultHandler);
    }
	
	// <SUMMARY
	/// 快速招兵
	/// </SUMMARY>
	public void speedup_all_attack_camp_recruit(datetime now, cost expect_cost, AsyncMethodCallback resultHandler)
    {
        // Same argument set as start_all_attack_camp_recruit.
        if (Network.IsReady)
            Network.RpcClient.speedup_all_attack_camp_recruit(now, expect_cost, resultHandler);
    }
	
    public void get_garrison_camps(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_garrison_camps(resultHandler);
    }

	// <SUMMARY
	/// 开始在一个驻军营房中招兵
	/// </SUMMARY>
	/// <PARAM name="building_hole_id">建筑物ID}
	public void start_garrison_camp_recruit(int building_hole_id, army_type army_type, AsyncMethodCallback resultHandler)
    {
        // Unlike start_attack_camp_recruit, no now or expect_cost is sent, only the building id
        // and army type.
        if (Network.IsReady)
            Network.RpcClient.start_garrison_camp_recruit(building_hole_id, army_type,  resultHandler);
    }

	// <SUMMARY
	/// 设置玩家昵称
	/// </SUMMARY>
	/// <PARAM name="new_player_name">新昵称}
	public void set_player_name(string new_player_name, AsyncMethodCallback resultHandler)
    {
        // The name is forwarded without length or null checks here.
        if (Network.IsReady)
            Network.RpcClient.set_player_name(new_player_name, resultHandler);
    }
	
	// <SUMMARY
	/// 更新指引任务清剿的进度
	/// </SUMMARY>
	/// <PARAM name="force_task">指引任务清剿的剿灭的想信}
	public void update_newbie_force_task(force_task force_task, AsyncMethodCallback resultHandler)
    {
        // The force_task object is passed by reference, unchanged.
        if (Network.IsReady)
            Network.RpcClient.update_newbie_force_task(force_task, resultHandler);
    }
	
    public void update_newbie_trigger_task(trigger_task trigger_task, AsyncMethodCallback resultHandler)
    {
        // trigger_task is forwarded as given, in the same way as update_newbie_force_task.
        if (Network.IsReady)
            Network.RpcClient.update_newbie_trigger_task(trigger_task, resultHandler);
    }
	
    // <SUMMARY
    /// 获得指引
    /// </SUMMARY>
    public void get_newbie_guide(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_newbie_guide(resultHandler);
    }
	
    public void get_news_list(AsyncMethodCallback resultHandler)
    {
        // The news list arrives only through resultHandler.
        if (Network.IsReady)
            Network.RpcClient.get_news_list(resultHandler);
    }

    // <SUMMARY
    /// 获取排名列表
    /// </SUMMARY>
    public void get_ranking_list(string area, AsyncMethodCallback resultHandler)
    {
        // area is forwarded as given; this adapter does not check it for null or empty.
        if (Network.IsReady)
            Network.RpcClient.get_ranking_list(area, resultHandler);
    }

	// <SUMMARY
	/// 得到todo list
	/// </SUMMARY>
	public void get_todo_list(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_todo_list(resultHandler);
    }

	// <SUMMARY
	/// 领取todo列表的奖励
	/// </SUMMARY>
	/// <PARAM name="todo_list_id">任务ID}
	public void take_todo_list_award(short todo_list_id, AsyncMethodCallback resultHandler)
    {
        if (Network.IsReady)
            Network.RpcClient.take_todo_list_award(todo_list_id, resultHandler);
    }
	
    public void get_daily_reward(AsyncMethodCallback resultHandler)
    {
        // Reads the daily reward state; nothing else is sent.
        if (Network.IsReady)
            Network.RpcClient.get_daily_reward(resultHandler);
    }
	
    public void take_daily_reward(resource_type resoureceType, AsyncMethodCallback resultHandler)
    {
        // The chosen resource_type is forwarded as given.
        if (Network.IsReady)
            Network.RpcClient.take_daily_reward(resoureceType, resultHandler);
    }
	
    public void get_email_list(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_email_list(resultHandler);
    }
	
    public void take_email_reward(long email_id, AsyncMethodCallback resultHandler)
    {
        // email_id is a long, forwarded unchanged.
        if (Network.IsReady)
            Network.RpcClient.take_email_reward(email_id, resultHandler);
    }

    // <SUMMARY
	/// 获得购买列表数据
	/// </SUMMARY>
    public void get_buy_list(AsyncMethodCallback resultHandler)
    {
        // The list comes back only through resultHandler.
        if (Network.IsReady)
            Network.RpcClient.get_buy_list(resultHandler);
    }

    // <SUMMARY
	/// 验证ios应用内购买收据
	/// </SUMMARY>
	/// <PARAM name="product_id">产品ID}
	/// <PARAM name="receipt_data">IOS收取内购交易的字符串}
    public void verify_receipt(string product_id, string receipt_data, AsyncMethodCallback resultHandler)
    {
        // product_id and receipt_data are forwarded as the caller supplies them; this adapter does
        // no checking of the receipt itself.
        if (Network.IsReady)
            Network.RpcClient.verify_receipt(product_id, receipt_data, resultHandler);
    }

    // <SUMMARY
	/// 创建mobo订单
	/// </SUMMARY>
	/// <PARAM name="product_id">产品ID}
    public void create_mobo_order_id(int product_id, AsyncMethodCallback resultHandler)
    {
        // product_id is an int here, unlike the string product_id in verify_receipt.
        if (Network.IsReady)
            Network.RpcClient.create_mobo_order_id(product_id, resultHandler);
    }

    // <SUMMARY
	/// 设置mobo支付请求
	/// </SUMMARY>
	/// <PARAM name="uuid">标记充值的唯一ID}
	/// <PARAM name="pay_result_text">MOBO支付结果字符串}
    public void set_mobo_pay_status(string uuid, string pay_result_text, AsyncMethodCallback resultHandler)
    {
        // uuid and pay_result_text are forwarded unchanged and in that order.
        if (Network.IsReady)
            Network.RpcClient.set_mobo_pay_status(uuid, pay_result_text, resultHandler);
    }

    // <SUMMARY
	/// 查询订单充值状态
	/// </SUMMARY>
	/// <PARAM name="order_id">标记充值的唯一ID}
    public void check_mobo_order_status(string order_id, AsyncMethodCallback resultHandler)
    {
        // order_id is a string and is forwarded as given.
        if (Network.IsReady)
            Network.RpcClient.check_mobo_order_status(order_id, resultHandler);
    }

    // <SUMMARY
    /// 发送战斗信息
    /// </SUMMARY>
    public void send_battle_info(player_battle_info battle_info, AsyncMethodCallback resultHandler)
    {
        // The battle_info object is passed by reference, unchanged.
        if (Network.IsReady)
            Network.RpcClient.send_battle_info(battle_info, resultHandler);
    }

    public void get_chat_config(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_chat_config(resultHandler);
    }

    public void world_chat(string message, long report_id, AsyncMethodCallback resultHandler)
    {
        // The message and report_id are sent together. This adapter does not check the message or
        // give report_id any special meaning.
        if (Network.IsReady)
            Network.RpcClient.world_chat(message, report_id, resultHandler);
    }

    public void get_chat_history(long last_message_id, AsyncMethodCallback resultHandler)
    {
        // last_message_id is forwarded as given.
        if (Network.IsReady)
            Network.RpcClient.get_chat_history(last_message_id, resultHandler);
    }

    // <SUMMARY
    /// 客户端到服务器的反馈信息
    /// </SUMMARY>
    public void feedback(string message, string image_title, byte[] image, byte[] log, AsyncMethodCallback resultHandler)
    {
        // image and log are byte arrays handed over as the same references. Null arrays are passed
        // through without a check here.
        if (Network.IsReady)
            Network.RpcClient.feedback(message, image_title, image, log, resultHandler);
    }

    public void get_rich_data(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_rich_data(resultHandler);
    }

    public void get_mock_battle(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_mock_battle(resultHandler);
    }

    public void get_mock_battle_plan_list(AsyncMethodCallback resultHandler)
    {
        // Forwards the handler alone, like the other mock-battle queries.
        if (Network.IsReady)
            Network.RpcClient.get_mock_battle_plan_list(resultHandler);
    }

    public void get_mock_battle_data_list(AsyncMethodCallback resultHandler)
    {
        // Forwards the handler alone.
        if (Network.IsReady)
            Network.RpcClient.get_mock_battle_data_list(resultHandler);
    }

    // <SUMMARY
	/// 验证Google应用内购买收据
	/// </SUMMARY>
	/// <PARAM name="product_id">产品ID}
	/// <PARAM name="purchase_data">产品详情}
	/// <PARAM name="data_signature">产品详情签名}
    public void verify_google_pay(string product_id, string purchase_data, string data_signature, AsyncMethodCallback resultHandler)
    {
        // The three strings go to the service unchanged and in the order product_id,
        // purchase_data, data_signature; any signature check happens beyond this call.
        if (Network.IsReady)
            Network.RpcClient.verify_google_pay(product_id, purchase_data, data_signature, resultHandler);
    }

    // <SUMMARY
	/// 发送
	/// </SUMMARY>
    public void send_pve_open_recommend_time(long pve_id, short open_recommend_time, AsyncMethodCallback resultHandler)
    {
        // pve_id is a long and open_recommend_time a short; both are forwarded without conversion.
        if (Network.IsReady)
            Network.RpcClient.send_pve_open_recommend_time(pve_id, open_recommend_time, resultHandler);
    }

    // <SUMMARY
	/// 检测账户是否存在
	/// </SUMMARY>
	/// <PARAM name="user_id">账户ID}
	/// <PARAM name="account_channel">账户渠道}
    public void exists_channel_passport(string user_id, account_channel account_channel, AsyncMethodCallback resultHandler)
    {
        // user_id and account_channel are passed through; the answer comes back only through
        // resultHandler.
        if (Network.IsReady)
            Network.RpcClient.exists_channel_passport(user_id, account_channel, resultHandler);
    }

    public void get_explore_reward(AsyncMethodCallback resultHandler)
    {
        // Only the handler is forwarded.
        if (Network.IsReady)
            Network.RpcClient.get_explore_reward(resultHandler);
    }

    public void take_explore_reward(datetime client_now, int expect_diamonds, AsyncMethodCallback resultHandler)
    {
        // client_now and expect_diamonds are values computed on the client and sent as given, and,
        // like every call here, they are dropped when IsReady is false.
        if (Network.IsReady)
            Network.RpcClient.take_explore_reward(client_now, expect_diamonds, resultHandler);
    }
}
