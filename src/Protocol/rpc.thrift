// The game's client/server protocol: the types and the service the client speaks to the game server.
// Compile with stubs/Thrift/thriftgen.py (see its header) into src/Protocol/.

const i32 resource_block_instanceid_base = 100000
const i32 camp_army_instanceid_base = 200000

// ---- enums ----
enum resource_type { GOLD = 1, WOOD = 2, STONE = 3, DIAMOND = 4, PK = 5 }
enum army_type { NULL = -1, NONE = 0, none = 0, WU = 1, GONGJIANSHOU = 2, ZHENCHABING = 5, NUBING = 6, TOUSHICHE = 7 }
enum building_type {
  CHENGBAO = 1, ZHANZHENGXUEYUAN = 2, TUSHUGUAN = 3, MINFANG = 4, JUMUCHANG = 5, CAISHICHANG = 6, JINKU = 7, MUCAIKU = 8,
  SHICAIKU = 9, YUANZHENGYINGDI = 10, SHOUBEIYINGDI = 29, YUANJUNYINGDI = 30, REQIQIU = 31, TRAP_BUILDING = 32,
  B_SCIENCE = 2, B_DOCK = 3,
  Castle = 1, Barrack = 10, Garrison = 29, Woodland = 5
}
enum editor_object_type { NONE = 0, ARMY = 1, BUILDING = 2, TERRAIN = 3, FACILITY = 4 }
enum enemy_type { Creeps = 1, Boss = 2, Activity = 3, Pvp = 4, ResourcePoint = 5, ResourcePointOwn = 6, TreasureCase = 7 }
enum force_class { OWN_FORCE = 1, MERCENARY = 2, SUPPORT = 3 }
enum camp_status { NEW = 0, EMPTY = 1, RECRUITING = 2, FULL = 3 }
enum terrain_type { FOREST = 1, SWAMP = 2, LAKE = 3, MOUNTAIN = 4, TRAVERSE = 5 }
enum facility_type { Military = 1, Support = 2 }
enum facility_sub_type { Trap = 1, Wall = 2 }
enum building_store_type { PRODUCER = 1, REPOSITORY = 2, VAULT = 3 }
enum building_effect_type { NONE = 0, PRODUCTION = 1, RESOURCE_PROTECT = 2 }
enum building_effect_production_type { GOLD = 1, WOOD = 2, STONE = 3 }
enum device_platform { Android = 0, iOS = 1, PC = 2, Other = 3 }
enum account_channel { APP_STORE = 0, GOOGLE = 1, HOT_APP_STORE = 2, HOT_GOOGLE = 3, MOBO_PAY = 4 }
enum news_type { update_server = 1 }
enum email_type { EMAIL_TYPE_AWARD = 1, EMAIL_TYPE_NOTICE = 2 }
enum mock_battle_type { FIRST_LOGIN = 1 }
enum trigger_task_status { Running = 1, Over = 2 }
enum res_point_item_upgrade_type { ADD = 1, UPGRADE = 2 }
enum building_exception_errcode { OTHERS = 0 }
enum research_exception_errcode { OTHERS = 0 }
enum battle_exception_errcode { OTHERS = 0, DEFENDER_ONLINE = 1, ATTACK_NOT_AVAILABLE = 2 }
enum take_daily_reward_errcode { OTHERS = 0, DAILY_REWARD_ERR_RESOURCE_FULL = 1 }
enum chat_errcode { OTHERS = 0, SEND_CHAT_MESSAGE_QUICKLY = 1, BATTLE_REPORT_EXP = 2 }
enum feedback_errcode { OTHERS = 0, SEND_QUICKLY = 1, MESSAGE_ILLEGAL_CHARACTER = 2 }
enum building_time_type { CONSTRUCTING = 0, UPGRADING = 1 }
enum GuideStep { GUIDE_STEP_DONE = 0, GUIDE_STEP_EPITAXIS_BASE = 10000, GUIDE_STEP_SCENE_SHOW = 10001 }
enum GuideSubStep { GUIDE_SET_EPITAXIS_OPEN = 1, GUIDE_SUB_STEP_GREATWAR_SHOW = 2 }

// ---- common structs ----
struct datetime { 1: i32 year, 2: i32 month, 3: i32 day, 4: i32 hour, 5: i32 minute, 6: i32 second }
struct cost { 1: i32 gold, 2: i32 wood, 3: i32 stone, 4: i32 diamond }
struct player {
  1: i64 player_id, 2: string name, 3: i32 level, 4: i32 experience, 5: i32 gold, 6: i32 wood, 7: i32 stone,
  8: i32 diamond, 9: i32 pk
}
struct resource_capacity { 1: i32 gold, 2: i32 wood, 3: i32 stone }
struct editor_object {
  1: i32 object_id, 2: i32 instance_id, 3: i32 grid_x, 4: i32 grid_y, 5: i32 facade_id, 6: i32 direction
}
struct player_editor_objects { 1: i64 player_id, 2: list<editor_object> objects }
struct res_point_upgrade_item { 1: i32 instance_id, 2: i32 object_id, 3: res_point_item_upgrade_type type }

// ---- world ----
struct island_data {
  1: i32 island_id, 2: i64 level_player_id, 3: enemy_type enemy_type, 4: i32 level, 5: string name, 6: i32 pk,
  7: i32 gold, 8: i32 wood, 9: i32 stone, 10: i32 ext_id, 11: datetime refresh_time
}
struct player_world { 1: list<island_data> datas }
struct open_world_fog_data { 1: i32 fog_id, 2: cost cost }
struct force {
  1: i32 army_object_id, 2: i32 anger_id, 3: i32 grid_x, 4: i32 grid_y, 5: force_class force_class, 6: i32 ext_id,
  7: i32 camp_id
}
struct attacker_forces { 1: list<force> own_forces, 2: list<force> mercenaries, 3: list<force> support }
struct defender_forces { 1: list<force> own_forces, 2: list<force> garrison_forces }
struct battle_force { 1: list<i32> own_forces, 2: list<i32> mercenaries, 3: i32 reinforcement }
struct tactics_data { 1: byte tactics_type, 2: i32 tactics_value }
struct attacker_addition { 1: i32 construction_damage }
struct defender_addition { 1: i32 castle_hp, 2: i32 tower_hp }
struct pve_battle_data {
  1: list<tactics_data> attacker_tactics, 2: attacker_addition attacker_addition, 3: defender_addition defender_addition,
  4: i32 auto_fight_level, 5: i32 reward_pk
}
struct pvp_battle_data {
  1: player_editor_objects defender_editor_objects, 2: defender_forces defender_forces, 3: list<tactics_data> attacker_tactics,
  4: list<tactics_data> defender_tactics, 5: attacker_addition attacker_addition, 6: defender_addition defender_addition,
  7: list<i32> constructing_buildings, 8: i32 auto_fight_level, 9: i32 reward_pk, 10: i32 defender_level, 11: i32 defender_pk,
  12: i32 reward_resource_addition
}
struct refresh_mercenaries_res { 1: list<force> mercenaries, 2: i32 cost_diamond }
struct start_battle_res { 1: i64 battle_id, 2: i32 cost_gold, 3: i32 cost_diamond, 4: i32 xcost_diamond }
struct battle_result {
  1: i64 battle_id, 2: i32 island_id, 3: i32 is_attacker_won, 4: i64 attacker_id, 5: attacker_forces attacker_forces,
  6: attacker_forces attacker_loses, 7: i64 defender_id, 8: defender_forces defender_forces, 9: defender_forces defender_loses
}
struct player_battle_info {
  1: enemy_type battle_type, 2: i32 island_id, 3: i64 battle_id, 4: i64 level_player_id, 5: i32 cost_time, 6: i32 rounds,
  7: i32 withdraw, 8: i32 use_auto_times, 9: i16 is_auto, 10: i32 building_num, 11: i32 destroy_building_num, 12: i16 is_win,
  13: i32 defender_stronglevel, 14: i32 trap_destroy_num, 15: i32 trap_num, 16: i32 normal_building_destroy,
  17: i32 normal_building, 18: i32 wall_destroy_num, 19: i32 wall_num, 20: i32 defend_building_destroy,
  21: i32 defend_building, 22: i32 trap_boom_num, 23: i16 open_recommend_times
}

// ---- enemy activities ----
struct battle_info {
  1: i64 detail_id, 2: i64 report_id, 3: i32 island_id, 4: enemy_type enemy_type, 5: i32 is_attacker_won,
  6: string attacker_name, 7: i32 attacker_level, 8: i32 attacker_pk, 9: attacker_forces attacker_forces,
  10: attacker_forces attacker_loses, 11: cost defender_lost_resource, 12: i32 defender_get_diamond,
  13: i32 defender_get_diamond_settled, 14: datetime create_time
}
struct enemy_activity_daily { 1: datetime report_time, 2: i32 spied_times, 3: i32 attacked_times, 4: i32 lost_times }
struct island_refresh_record { 1: i32 island_id, 2: enemy_type enemy_type, 3: datetime refreshed_time }
struct enemy_activity_bag {
  1: list<enemy_activity_daily> dailies, 2: list<battle_info> battle_infos, 3: list<island_refresh_record> island_refresh_records
}
struct unread_enemy_activity_data {
  1: i32 defence_castle_failure_count, 2: i32 defence_castle_success_count, 3: i32 defence_res_point_failure_count,
  4: i32 defence_res_point_success_count, 5: i32 island_active_count, 6: i32 island_boss_count, 7: i32 island_pve_count,
  8: i32 island_pvp_count
}

// ---- city ----
struct building_data { 1: i32 hole_id, 2: i32 building_id, 3: datetime finish_time, 4: building_time_type time_type }
struct city_data { 1: list<building_data> buildings }
struct construct_building_data { 1: i32 dec_gold, 2: i32 dec_wood, 3: i32 dec_stone, 4: i32 dec_diamond, 5: datetime finish_time }
struct upgrade_building_data { 1: i32 dec_gold, 2: i32 dec_wood, 3: i32 dec_stone, 4: i32 dec_diamond, 5: datetime finish_time }
struct speedup_building_data { 1: i32 dec_diamond, 2: i32 award_exp }
struct completed_immediately_data { 1: i32 dec_diamond, 2: i32 award_exp }
struct immediately_upgrade_building_data { 1: i32 dec_diamond, 2: i32 award_exp }
struct cancel_upgrade_building_data { 1: i32 add_gold, 2: i32 add_wood, 3: i32 add_stone }
struct cancel_construct_building_data { 1: i32 add_gold, 2: i32 add_wood, 3: i32 add_stone }
struct construct_upgrade_finish_data { 1: i32 hole_id, 2: i32 building_id, 3: i32 award_exp }
struct production_building { 1: i32 hole_id, 2: i32 building_id, 3: datetime finish_time, 4: datetime settle_time, 5: i32 temp_depot }
struct resource_carrier {
  1: resource_type resource_type, 2: i32 temp_depot, 3: datetime settle_time, 4: i32 speed, 5: i32 store_limit,
  6: i32 islands_count
}
struct reap_gain { 1: i32 gain, 2: datetime settle_time, 3: i32 temp_depot, 4: i32 speed }
struct reap_producer_res { 1: resource_type resource_type, 2: i32 gain, 3: i32 temp_depot, 4: i32 reap_offset }
struct reap_carrier_res { 1: resource_type resource_type, 2: i32 gain, 3: i32 temp_depot, 4: i32 reap_offset }
struct resource_block { 1: i32 block_id, 2: i32 block_type }
struct reap_block_res { 1: i32 block_id, 2: i32 block_type, 3: i32 gold, 4: i32 wood, 5: i32 stone }
struct research_data { 1: i32 research_type, 2: i32 level, 3: datetime finish_time }
struct immediately_finish_research_data { 1: i32 research_type, 2: i32 level, 3: i32 diamond, 4: i32 award_exp }
struct speedup_research_data { 1: i32 research_type, 2: i32 level, 3: i32 diamond, 4: i32 award_exp }

// ---- recruiting ----
struct attack_camp { 1: i32 hole_id, 2: i32 army_id, 3: i32 count, 4: camp_status status, 5: datetime finish_time }
struct garrison_camp { 1: i32 hole_id, 2: i32 army_id }
struct start_attack_camp_recruit_res { 1: i32 gold, 2: i32 diamond }
struct speedup_attack_camp_recruit_res { 1: i32 gold, 2: i32 diamond }
struct cancel_attack_camp_recruit_res { 1: i32 gold, 2: i32 diamond }
struct finish_attack_camp_recruit_res { 1: i32 gold, 2: i32 diamond }
struct start_garrison_camp_recruit_res { 1: i32 hole_id, 2: i32 army_id }

// ---- rewards, mail, news ----
struct reward_data { 1: i32 gold, 2: i32 wood, 3: i32 stone, 4: i32 diamond }
struct daily_reward { 1: list<reward_data> reward_list, 2: i32 award_pk }
struct explore_reward { 1: bool enable, 2: datetime award_time, 3: i32 diamonds }
struct news_info {
  1: i32 system_news_id, 2: news_type type, 3: string title, 4: string content, 5: datetime send_time, 6: datetime dead_line,
  7: string news_icon, 8: string url
}
struct system_news_list { 1: list<news_info> news_list }
struct email { 1: i64 email_id, 2: email_type type, 3: string title, 4: string content, 5: datetime send_time, 6: cost reward }
struct email_list { 1: list<email> emails }
struct email_reward { 1: i64 email_id, 2: cost reward }

// ---- achievements, to-do, guide ----
struct achievement { 1: i32 type, 2: i32 value, 3: list<i16> is_take_list }
struct achievement_list { 1: list<achievement> achievements }
struct new_achievement { 1: achievement data }
struct todo_item { 1: i16 todo_list_id, 2: i32 completed_num, 3: i32 status }
struct todo_list { 1: list<todo_item> player_todo_list }
struct complete_todo_list { 1: todo_item data }
struct force_task { 1: i32 main_step, 2: i32 sub_step }
struct trigger_task { 1: i32 task_id, 2: trigger_task_status status }
struct newbie_guide { 1: force_task main_task, 2: list<trigger_task> trigger_tasks }

// ---- mock battles ----
struct mock_battle_plan { 1: i64 battle_id, 2: mock_battle_type battle_type, 3: datetime start_time }
struct mock_battle_data {
  1: i64 battle_id, 2: mock_battle_type battle_type, 3: datetime start_time, 4: player attacker_info, 5: pvp_battle_data battle_data,
  6: attacker_forces forces
}
struct mock_battle { 1: list<mock_battle_data> data_list, 2: list<mock_battle_plan> plan_list }
struct new_mock_battle_plan_notify { 1: mock_battle_plan data }

// ---- chat, ranking ----
struct chat_config { 1: i32 chat_interval, 2: i32 share_interval }
struct new_chat_message {
  1: i64 message_id, 2: i64 player_id, 3: string player_name, 4: string message, 5: i64 report_id, 6: i32 send_time
}
struct chat_message_list { 1: list<new_chat_message> message_list }
struct ranking_info { 1: i32 rank, 2: i64 player_id, 3: string nickname, 4: i32 level, 5: i32 cups, 6: i64 champion }
struct ranking_list { 1: list<ranking_info> top_ranking_list }

// ---- account, store ----
struct check_resource_version_res { 1: i32 version, 2: string url }
struct old_account_data { 1: i64 player_id, 2: string name, 3: i32 level }
struct buy_list { 1: list<string> product_ids }
struct receipt_result { 1: string product_id, 2: i32 diamond }
struct mobo_order_status { 1: string order_id, 2: i32 status }

// ---- notifications (struct in field 0 of the message) ----
struct normal_notice { 1: string msg, 2: bool need_restart, 3: string open_url }
struct another_device_logined { 1: string device }
struct recieve_new_email { 1: email email_info }
struct receive_new_news { 1: news_info news }
struct new_enemy_activity_notify { 1: i32 new_activity_count }
struct new_explore_data_notify { 1: explore_reward reward_data }

// ---- exceptions ----
exception raw_exception { 1: string msg }
exception account_exception { 1: string msg }
exception version_exception { 1: string msg }
exception banned_exception { 1: string msg }
exception building_exception { 1: building_exception_errcode error_code }
exception research_exception { 1: research_exception_errcode error_code }
exception battle_exception { 1: battle_exception_errcode error_code }
exception refresh_island_exception { 1: i32 error_code }
exception production_exception { 1: i32 error_code }
exception recruit_exception { 1: i32 error_code }
exception resource_block_exception { 1: i32 error_code }
exception take_daily_reward_exception { 1: take_daily_reward_errcode error_code }
exception take_explore_reward_exception { 1: i32 error_code }
exception get_todo_list_award_exception { 1: i32 error_code }
exception achievement_exception { 1: i32 error_code }
exception chat_exception { 1: chat_errcode error_code }
exception feedback_exception { 1: feedback_errcode error_code }
exception world_fog_exception { 1: i32 error_code }
exception verify_receipt_exception { 1: i32 error_code }
exception set_player_name_exception { 1: i32 error_code }
exception take_email_reward_exception { 1: i32 error_code }

service ZentafenRpc {
  i64 get_server_time_tick(),
  check_resource_version_res check_resource_version(1: i32 client_version),
  i64 login(1: i32 pro_ver, 2: string account, 3: string password) throws (1: account_exception err1, 2: version_exception err2, 3: banned_exception err3, 4: raw_exception err4),
  i64 login_by_channel(1: i32 pro_ver, 2: string channel_user_id, 3: string name, 4: string client_token, 5: account_channel account_channel, 6: string area) throws (1: account_exception err1, 2: version_exception err2, 3: banned_exception err3, 4: raw_exception err4),
  i64 bind_channel(1: string new_channel_user_id, 2: account_channel new_account_channel, 3: bool overwrite) throws (1: account_exception err1),
  string wait_new_device() throws (1: account_exception err1, 2: raw_exception err2),
  old_account_data get_old_account_data(1: string bind_token) throws (1: account_exception err1),
  i32 bind_old_device(1: string bind_token, 2: string channel_user_id, 3: account_channel account_channel) throws (1: account_exception err1),
  bool clear_passport(),
  oneway void logout(),
  oneway void heartbeat(),
  player get_player(),
  player_editor_objects get_player_editor_objects(),
  player_editor_objects get_res_point_editor_objects(1: i32 IslandID),
  list<res_point_upgrade_item> get_res_point_upgrade_info(1: i32 IslandID),
  i32 save_editor_objects(1: list<editor_object> editor_objects) throws (1: building_exception err),
  i32 swap_editor_objects_location(1: i32 instance_id1, 2: i32 instance_id2),
  i32 save_res_point_editor_objects(1: i32 island_id, 2: list<editor_object> editor_objects) throws (1: building_exception err),
  i32 swap_res_editor_objects_location(1: i32 island_id, 2: i32 instance_id1, 3: i32 instance_id2),
  player_world get_world_data() throws (1: refresh_island_exception err),
  island_data get_island_data(1: i32 island_id) throws (1: refresh_island_exception err),
  list<island_data> refresh_world() throws (1: refresh_island_exception err1, 2: raw_exception err2),
  island_data refresh_island_data(1: i32 island_id) throws (1: refresh_island_exception err),
  island_data change_island_data(1: i32 island_id) throws (1: refresh_island_exception err),
  enemy_activity_bag get_enemy_activities(),
  unread_enemy_activity_data get_unread_enemy_activities_count(1: datetime last_read_time),
  i32 settle_defender_award(1: i64 battle_detail_id),
  list<i32> get_world_fog_info(),
  open_world_fog_data open_world_fog(1: i32 fog_id, 2: cost expect_cost) throws (1: world_fog_exception err1, 2: refresh_island_exception err2, 3: raw_exception err3),
  i32 open_treasure_case(1: i32 island_id) throws (1: refresh_island_exception err),
  pvp_battle_data get_pvp_battle_data(1: i64 defender_id, 2: i32 island_id),
  pve_battle_data get_pve_battle_data(1: i32 level_id, 2: i32 island_id),
  pvp_battle_data get_pvr_battle_data(1: i64 resource_point_id, 2: i32 island_id),
  list<tactics_data> get_tactics(),
  attacker_forces get_forces(),
  i32 get_mercenary_refresh_count(),
  refresh_mercenaries_res refresh_mercenaries(1: bool use_diamond),
  start_battle_res start_battle(1: i64 defender_id, 2: i32 island_id, 3: attacker_forces attacker_forces, 4: bool use_xdiamond) throws (1: refresh_island_exception err1, 2: battle_exception err),
  i32 finish_battle(1: battle_result battle_result),
  i32 save_battle_report(1: i64 report_id, 2: binary content, 3: string report_version) throws (1: battle_exception err),
  binary get_battle_report(1: i64 report_id, 2: string report_version) throws (1: battle_exception err),
  city_data get_city_data(),
  construct_building_data construct_building(1: i32 hole_id, 2: i32 grid_x, 3: i32 grid_y, 4: datetime now, 5: cost expect_cost) throws (1: raw_exception err1, 2: building_exception err),
  construct_upgrade_finish_data construct_upgrade_finish(1: i32 hole_id),
  upgrade_building_data upgrade_building(1: i32 hole_id, 2: datetime now, 3: cost expect_cost) throws (1: raw_exception err1, 2: building_exception err2),
  speedup_building_data speedup_upgrade_building(1: i32 hole_id, 2: datetime now, 3: cost expect_cost) throws (1: raw_exception err1, 2: building_exception err2),
  immediately_upgrade_building_data immediately_upgrade_building(1: i32 hole_id, 2: cost expect_cost) throws (1: building_exception err, 2: raw_exception err2),
  completed_immediately_data speedup_construct_building(1: i32 HoleID, 2: datetime now, 3: cost expect_cost) throws (1: raw_exception err1, 2: building_exception err2),
  cancel_upgrade_building_data cancel_upgrade_building(1: i32 HoleID) throws (1: building_exception err),
  cancel_construct_building_data cancel_construct_building(1: i32 HoleID) throws (1: building_exception err),
  resource_capacity get_resource_capacity(),
  list<production_building> get_production_buildings(),
  production_building get_production_building(1: i32 hole_id),
  list<resource_carrier> get_resource_carriers(),
  resource_carrier get_resource_carrier(1: resource_type resource_type) throws (1: production_exception err),
  reap_producer_res reap_producer(1: i32 hole_id, 2: datetime now, 3: reap_gain expect_gain) throws (1: raw_exception err1, 2: production_exception err2),
  reap_carrier_res reap_carrier(1: resource_type resource_type, 2: datetime now, 3: reap_gain expect_gain) throws (1: raw_exception err1, 2: production_exception err2),
  list<resource_block> get_resource_blocks(),
  reap_block_res reap_block(1: i32 editor_object_instance_id) throws (1: resource_block_exception err),
  list<research_data> get_research() throws (1: research_exception err),
  research_data start_research(1: i32 research_type, 2: datetime now, 3: cost expect_cost) throws (1: research_exception err1, 2: raw_exception err2),
  research_data finish_research(1: i32 research_type, 2: datetime now) throws (1: research_exception err1, 2: raw_exception err2),
  speedup_research_data speedup_research(1: i32 research_type, 2: datetime now, 3: cost expect_cost) throws (1: raw_exception err1, 2: research_exception err2),
  immediately_finish_research_data immediately_finish_research(1: i32 research_type, 2: datetime now, 3: cost expect_cost) throws (1: research_exception err1, 2: raw_exception err2),
  research_data cancel_research(1: i32 research_type) throws (1: research_exception err),
  achievement_list get_achievement_list() throws (1: achievement_exception err),
  i32 take_achievement_award(1: i32 achievement_type) throws (1: achievement_exception err),
  list<attack_camp> get_attack_camps(),
  start_attack_camp_recruit_res start_attack_camp_recruit(1: i32 building_hole_id, 2: army_type army_type, 3: datetime now, 4: cost expect_cost) throws (1: raw_exception err1, 2: recruit_exception err2),
  cancel_attack_camp_recruit_res cancel_attack_camp_recruit(1: i32 building_hole_id) throws (1: recruit_exception err),
  speedup_attack_camp_recruit_res speedup_attack_camp_recruit(1: i32 building_hole_id, 2: datetime now, 3: cost expect_cost) throws (1: raw_exception err1, 2: recruit_exception err2),
  start_attack_camp_recruit_res change_attack_camp_recruit(1: i32 building_hole_id, 2: army_type new_army_type, 3: datetime now, 4: cost expect_cost) throws (1: raw_exception err1, 2: recruit_exception err2),
  void finish_attack_camp_recruit(1: i32 building_hole_id) throws (1: recruit_exception err),
  start_attack_camp_recruit_res start_all_attack_camp_recruit_agin(1: datetime now, 2: cost expect_cost) throws (1: raw_exception err1, 2: recruit_exception err2),
  speedup_attack_camp_recruit_res speedup_all_attack_camp_recruit(1: datetime now, 2: cost expect_cost) throws (1: raw_exception err1, 2: recruit_exception err2),
  list<garrison_camp> get_garrison_camps(),
  start_garrison_camp_recruit_res start_garrison_camp_recruit(1: i32 building_hole_id, 2: army_type army_type) throws (1: recruit_exception err),
  bool set_player_name(1: string new_player_name) throws (1: set_player_name_exception err),
  bool update_newbie_force_task(1: force_task force_task),
  bool update_newbie_trigger_task(1: trigger_task trigger_task),
  newbie_guide get_newbie_guide(),
  system_news_list get_news_list(),
  ranking_list get_ranking_list(1: string area),
  todo_list get_todo_list(),
  i32 take_todo_list_award(1: i16 todo_list_id) throws (1: get_todo_list_award_exception err),
  daily_reward get_daily_reward(),
  i32 take_daily_reward(1: resource_type resoureceType) throws (1: take_daily_reward_exception err),
  email_list get_email_list(),
  email_reward take_email_reward(1: i64 email_id) throws (1: take_email_reward_exception err),
  buy_list get_buy_list(),
  receipt_result verify_receipt(1: string product_id, 2: string receipt_data) throws (1: verify_receipt_exception err),
  string create_mobo_order_id(1: i32 product_id),
  void set_mobo_pay_status(1: string uuid, 2: string pay_result_text),
  mobo_order_status check_mobo_order_status(1: string order_id),
  void send_battle_info(1: player_battle_info battle_info),
  chat_config get_chat_config(),
  i64 world_chat(1: string message, 2: i64 report_id) throws (1: chat_exception err),
  chat_message_list get_chat_history(1: i64 last_message_id),
  void feedback(1: string message, 2: string image_title, 3: binary image, 4: binary log) throws (1: feedback_exception err),
  string get_rich_data(),
  mock_battle get_mock_battle(),
  list<mock_battle_plan> get_mock_battle_plan_list(),
  list<mock_battle_data> get_mock_battle_data_list(),
  receipt_result verify_google_pay(1: string product_id, 2: string purchase_data, 3: string data_signature) throws (1: verify_receipt_exception err),
  void send_pve_open_recommend_time(1: i64 pve_id, 2: i16 open_recommend_time),
  bool exists_channel_passport(1: string user_id, 2: account_channel account_channel),
  explore_reward get_explore_reward(),
  i32 take_explore_reward(1: datetime client_now, 2: i32 expect_diamonds) throws (1: take_explore_reward_exception err),
}
