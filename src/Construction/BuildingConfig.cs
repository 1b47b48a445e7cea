/*
 * Provides static lookups over the building configuration tables, keyed by building id, building
 * type or hole id. A building id packs type and level as type * 100 + level, and the conversion
 * helpers and GetNextBuildingId (id + 1) depend on that layout, so levels must stay below 100.
 * Most accessors read one field of a Building or BuildingType row. A few follow the facade id into
 * the perform table or scan whole tables, and GetMaxLevel caches its result per type. Holes come
 * from City rows, which give each hole's building type and the castle level that unlocks it.
 */
using System.Collections.Generic;
using GameConfigs;
using HoneyComb;
using I2.Loc;

namespace Construction 
{
    public class BuildingConfig
    {
        /// <summary>
        /// The upper level bound. It is the default castle level in GetTypeMaxCount and the
        /// starting minimum in GetMinLevel.
        /// </summary>
        public const int CASTLE_MAX_LEVEL = 99;
        /// <summary>
        /// Filled lazily by GetMaxLevel with one entry per type, including 0 for a type that has no
        /// rows.
        /// </summary>
        static Dictionary<int, int> buildings_max_level = new Dictionary<int, int>();

        public static string GetPerformModelName(int building_id)
        {
            // Looks the id up in the Building table, follows its facade id into the perform table,
            // and returns that row's model column.
            return GameConfig.GeneralConfig.GetMultiTableData(building_id.ToString(), new string[] { ConfigTableName.Building, ConfigTableName.Object_Perform }, new string[] { Building_Template.facade_id, Object_Perform.Model });
        }

        public static int GetNextBuildingId(int building_id)
        {
            // Depends on the id layout: 305 (type 3, level 5) becomes 306. Use
            // BuildingReachTopLevel to find out whether that level exists.
            return building_id + 1;
        }

        #region template_public_accessor
        public static facility_type GetFacilityType(int type)
        {
            // The integer facility type from the config is cast directly to the enum.
            return (facility_type)GameConfigs.Config.Instance.Get<BuildingType>(type).facilities_type;
        }
        public static facility_sub_type GetFacilitySubType(int type)
        {
            return (facility_sub_type)GameConfigs.Config.Instance.Get<BuildingType>(type).facilities_subtype;
        }
        /// <summary>
        /// The description and name getters localize a key. The description key comes from the
        /// typed BuildingType row, while the short description and name keys come from the
        /// string-keyed general config.
        /// </summary>
        public static string GetBuildingDes(int building_type) {
            return ScriptLocalization.Get(GetBuildingDesKey(building_type));
        }
        public static string GetBuildingShortDes(int building_type) {
            return ScriptLocalization.Get(GetBuildingShortDesKey(building_type));
        }
        public static string GetBuildingDesKey(int building_type) { 
            return GameConfigs.Config.Instance.Get<BuildingType>(building_type).description;
        }
        public static string GetBuildingShortDesKey(int building_type) {
            return GameConfig.GeneralConfig[ConfigTableName.Building_Type][building_type.ToString()][Building_Type.short_des]; 
        }
        public static string GetBuildingName(int building_type)
        {
            return ScriptLocalization.Get(GetBuildingNameKey(building_type));
        }
        public static string GetBuildingNameKey(int building_type)
        {
            return GameConfig.GeneralConfig[ConfigTableName.Building_Type][building_type.ToString()][Building_Type.name];
        }
        public static int GetRequirePlayerLevel(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).player_level;
        }
        public static int GetRequireWarColledgeLevel(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).waracademy_level;
        }
        public static int GetBuildingTime(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).build_time;
        }
        #endregion

        public static List<int> BuildingTypesNotCastle()
        {
            List<int> keys = GameConfigs.Config.Instance.GetTable<BuildingType>().Keys();
            // Removes key 1, so the list holds every other building type. GetCastleLevelBuildings
            // skips the same type.
            keys.Remove(1);
            return keys;
        }
        public static int GetTypeMaxCount(int building_type, int castle_level = CASTLE_MAX_LEVEL)
        {
            // Counts the City rows (holes) of the type that unlock at or below castle_level. For
            // example, holes unlocking at levels 1, 3 and 7 give 2 for castle level 5.
            var result = GameConfigs.Config.Instance.Search<City>(delegate(City c)
            {
                return c.building_type == building_type && castle_level >= c.stronghold_level ? true : false;
            });
            return result.Count;
        }
        public static int BuildingType2Id(int type, int level = 1)
        {
            // Packs type and level, so type 3 at level 5 gives 305.
            return type * 100 + level;
        }
        public static int BuildingId2Type(int id)
        {
            // Integer division drops the level: 305 / 100 = 3.
            return id / 100;
        }
        public static int BuildingId2Level(int id)
        {
            // The remainder keeps the level: 305 % 100 = 5.
            return id % 100;
        }

        public static bool BuildingReachTopLevel(int building_id)
        {
            int building_type = BuildingId2Type(building_id);
            int current_level = BuildingId2Level(building_id);
            // True once the level reaches the highest level configured for the type. For example,
            // 310 is the top when type 3's maximum level is 10.
            return current_level >= GetMaxLevel(building_type);
        }

        /// <summary>
        /// 返回建筑升级需要的城堡等级
        /// </summary>
        /// <param name="building_id"></param>
        /// <returns></returns>
        public static int GetRequiredCastleLevel(int building_id)
        {
            // Returns -1 when the id has no Building row.
            if (GameConfigs.Config.Instance.Contain<Building>(building_id))
            {
                return GameConfigs.Config.Instance.Get<Building>(building_id).stronghold_level;
            }
            return -1;
        }

        public static bool IsTypeInHole(building_type type, int hole)
        {
            return (int)type == TypeInHole(hole);
        }

        public static int TypeInHole(int hole_id)
        {
            // A hole without a City row reports type 0.
            if (GameConfigs.Config.Instance.Contain<City>(hole_id))
            {
                return GameConfigs.Config.Instance.Get<City>(hole_id).building_type;
            }
            return 0;
        }

        public static int GetStoneCost(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).stone_cost;
        }
        public static int GetWoodCost(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).wood_cost;
        }
        //资源仓库容量　木头
        public static int GetWoodCapacity(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).wood_store;
        }
        //资源仓库容量　黄金
        public static int GetGoldCapacity(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).gold_store;
        }
        //资源仓库容量　石头
        public static int GetStoneCapacity(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).stone_store;
        }
                
        /// <summary>
        /// 仓库分类：丰饶之角
        /// </summary>
        /// <param name="building_id"></param>
        /// <returns></returns>
        public static int GetStoreType(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).store_type;
        }
        public static int GetEffectType(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).effect_type;
        }
        public static int GetEffectSubType(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).effect_sub_type;
        }
        public static int GetEffectValue(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).effect_value;
        }
        public static int GetExp(int building_id)
        {
            return GameConfigs.Config.Instance.Get<Building>(building_id).award_exp;
        }

        /// <summary>
        /// 获取城堡每一级可解锁的建筑
        /// </summary>
        /// <param name="nxt_castle_level"></param>
        /// <returns></returns>
        public static List<UnlockData> GetCastleLevelBuildings(int nxt_castle_level)
        {
            Dictionary<int,UnlockData> unlock_data = new Dictionary<int, UnlockData>();
            // First pass: counts the holes that each type other than 1 gains at exactly the given
            // castle level.
            Config.Instance.ForEach<City>(delegate(City x)
            {
                if (x.stronghold_level == nxt_castle_level && x.building_type != 1)
                {
                    if (!unlock_data.ContainsKey(x.building_type))
                    {
                        unlock_data.Add(x.building_type, new UnlockData()
                        {
                            type = x.building_type
                        });
                    }
                    // amount counts holes, so a type with two holes unlocking at this level gets
                    // 2.
                    unlock_data[x.building_type].amount++;
                }
            });

            // Second pass: a type that already had a hole at a lower castle level is marked as not
            // new. For example, type 5 with holes at levels 2 and 4 gets new_item false when asked
            // for level 4.
            Config.Instance.ForEach<City>(delegate(City x)
            {
                if (unlock_data.ContainsKey(x.building_type) && x.stronghold_level < nxt_castle_level)
                {
                    unlock_data[x.building_type].new_item = false;
                }
            });
            return new List<UnlockData>(unlock_data.Values);
        }
        /// <summary>
        ///得到建筑类型的图片名
        /// </summary>
        /// <param name="building_type"></param>
        /// <returns></returns>
        public static string GetTypeIcon(int building_type)
        {
            return Config.Instance.Get<BuildingType>(building_type).icon;
        }
        public static string GetBuildingIcon(int building_id)
        {
            // Follows the Building row's facade_id into the ObjectPerform table. The direction,
            // height and model getters below read the same row.
            return Config.Instance.Jump<Building, ObjectPerform>(building_id,building=>building.facade_id).icon;
        }
        public static int GetBuildingDirection(int building_id)
        {
            return Config.Instance.Jump<Building, ObjectPerform>(building_id,building=>building.facade_id).direction;
        }
        public static float GetBuildingHeight(int building_id)
        {
            return Config.Instance.Jump<Building, ObjectPerform>(building_id,building=>building.facade_id).height;
        }
        public static string GetBuildingModelName(int building_id) 
        {
            return Config.Instance.Jump<Building, ObjectPerform>(building_id,building=>building.facade_id).model;
        }

        public static int GetMaxLevel(int building_type)
        {
            int max_level = 0;
            // A cached result is returned without rescanning, so the table is scanned at most once
            // per type.
            if (buildings_max_level.ContainsKey(building_type))
            {
                return buildings_max_level[building_type];
            }
            var buildings = Config.Instance.GetTable<Building> ().Values ();
			// Keeps the highest building_level among the rows of the type. It stays 0 when the
			// type has no rows.
			for (int i = 0; i < buildings.Count; ++i) {
                Building building = buildings[i];
					if (building.building_type == building_type && building.building_level > max_level) {
						max_level = building.building_level;
					}
			}
            // The result is cached even when it is 0.
            buildings_max_level[building_type] = max_level;
            return max_level;
        }

        public static int GetMinLevel(int building_type)
        {
            // Starts at CASTLE_MAX_LEVEL, so a type with no rows yields 99.
            int min_level = CASTLE_MAX_LEVEL;
            var result = Config.Instance.Search<Building>(delegate(Building building)
            {
                // The predicate lowers min_level as it scans, and the method returns that tracked
                // value rather than the search result. For example, levels 1 to 10 give 1.
                if (building.building_type == building_type && building.building_level < min_level)
                {
                    min_level = building.building_level;
                    return true;
                }
                return false;
            });
                       
            return min_level;
        }

        ///获取打斗用的ID

        public static int GetFightID(int tempID)
        {
            // The fight id is stored as a string column and parsed with int.Parse, which throws
            // FormatException on non-numeric text.
            int fightID = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Building][tempID.ToString()][Building_Template.fight_id]);
            return fightID;
        }

        /// 获取1P是攻防

        public static int GetFightType(int tempID)
        {
            // Read from the typed Building row, unlike GetFightID, which reads the general config.
            int fightType =Config.Instance.Get<Building>(tempID).fight_type;
            return fightType;;
        }
    }
}
