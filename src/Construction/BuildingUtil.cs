/*
 * Static checks for building and upgrading. They test whether the player's wood and stone cover a
 * building id's cost, and whether the castle, player and college levels meet its requirements.
 * They also count how many more of a type may be built, and list which configured slots for a type
 * are still empty.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using GameConfigs;

namespace Construction
{
	public static class BuildingUtil
	{
		public static bool ResourceEnough( int buildingId){
			int woodCost = BuildingConfig.GetWoodCost( buildingId);			
			int stoneCost = BuildingConfig.GetStoneCost(buildingId);
			
			if( woodCost > DataManager.Instance().Player.Wood){
				return false;
			}
			if( stoneCost > DataManager.Instance().Player.Stone ){
				return false;
			}
			return true;
		}
		
		public static bool ColledgeLevelEnough( int buildingId ){
			int need_wall_level = BuildingConfig.GetRequireWarColledgeLevel(buildingId);			
			BuildingData wall = BuildingManager.Instance.GetColledge();
			// && binds before ||, so this is true when the college exists at the needed level, or
			// when the requirement is 0 or less. A missing college passes only in the second case.
			if(wall!=null && wall.level>=need_wall_level || need_wall_level<=0 ){
				return true;
			}
			return false;
		}
		
		public static bool CastleLevelEnough( int buildingId ){
			int need_castle_level = BuildingConfig.GetRequiredCastleLevel( buildingId );			
			int castle_level = BuildingManager.Instance.GetCastle().level;			
			return castle_level >= need_castle_level;
		}
		
		public static bool PlayerLevelEnough( int buildingId ){
			int need_player_level = BuildingConfig.GetRequirePlayerLevel( buildingId);			
			int player_level = DataManager.Instance().Player.Level;			
			return player_level >= need_player_level;
		}
		
		public static bool ConstructAmountAvaliable( int buildingType , ref int avaCount){
			int castle_level = BuildingManager.Instance.GetCastle().level;	
			int exi_amount = BuildingManager.Instance.GetTypeCount(buildingType);
			int max_amount = BuildingConfig.GetTypeMaxCount( buildingType  , castle_level );
			// Free slots are clamped at 0. For example, a max of 3 with 4 existing gives 0 and
			// false, while a max of 3 with 1 existing gives 2 and true.
			avaCount = max_amount - exi_amount >0 ?  max_amount - exi_amount : 0;
			return  max_amount - exi_amount>0;
		}
		
		public static List<City> GetToBeBuildList( int buildingType ){		
			List<City> tobe_buildlist = Config.Instance.Search<City>( (c)=>{
				return c.building_type == buildingType;
			});			
			List<BuildingData> exiBuildList = BuildingManager.Instance.GetByType( buildingType );
			// Drops each slot whose hole id matches an existing building's instance id, then sorts
			// the remaining slots by stronghold level, lowest first.
			tobe_buildlist.RemoveAll( (c) =>{
				for( int i=0;i<exiBuildList.Count; ++i){
					if( c.hole_id == exiBuildList[i].instance_id){
						return true;
					}
				}
				return false;
			});
			tobe_buildlist.Sort( (x,y) =>{
				return x.stronghold_level - y.stronghold_level;
			});			
			return tobe_buildlist;
		}
	}
}
