/*
 * Keeps an in-memory registry of the player's buildings, filled from the server's city data. Init
 * clears the registry and requests the data asynchronously. The reply callback adds every
 * building, records the castle, marks the registry ready and raises OnInitEvent, so queries only
 * see full data after that event or once Ready() is true. Buildings are held both in a flat list
 * and grouped by type, and Add and Remove keep both collections and the cached war college in
 * step. The upgrade checks combine the worker being free (GetOperating) with the configured
 * requirements for the next level.
 */
namespace Construction{
	using UnityEngine;
	using System;
	using System.Collections.Generic;
	using System.Reflection;

	using GameConfigs;
	using Thrift;
	using Thrift.Async;
	
	
	public class BuildingManager {


        private static BuildingManager instance;
        private bool ready;
        private List<BuildingData> buildings = new List<BuildingData>();
        /// <summary>
        /// Keyed by the building_type value cast to int; each list holds the same BuildingData
        /// objects as buildings.
        /// </summary>
        private Dictionary<int, List<BuildingData>> type_buildings = new Dictionary<int, List<BuildingData>>();
        private BuildingData castle;
        private BuildingData colledge;
        //初始化
        public event OnVoidHandler OnInitEvent;



        static public BuildingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BuildingManager();
                }
                return instance;
            }
        }

        public void Init()
        {
            // Returns early once data is loaded; otherwise it clears first, so queries made while
            // the request is pending see no buildings.
            if (this.Ready())
            {
				return;
			}
			this.ready = false;
            this.Clear();
            global::Network.Client.get_city_data(delegate(MethodInfo mi, object client)
            {
                city_data reply = RpcResult.getResult<city_data>(mi, client);
                List<building_data> bl = reply.Buildings;
                foreach (building_data b in bl)
                {
                    DateTime date = TimeUtil.GetDateTime(b.Finish_time);
                    BuildingData data = BuildingFactory.Instance.CreateData(b.Hole_id, b.Building_id, date, b.Time_type);
                    this.Add(data);
                    int type = BuildingConfig.BuildingId2Type(b.Building_id);

                    if (type == (int)building_type.CHENGBAO)
                    {
                        this.castle = data;
                    }
                }

                if (castle == null)
                {
                    // When the reply has no castle, this throws inside the callback before ready
                    // is set, so Ready() stays false and OnInitEvent is never raised.
                    throw new System.ArgumentNullException("没有城堡的建筑数据");
                }
                this.ready = true;
                if (OnInitEvent != null)
                {
                    OnInitEvent();
                }
            });
        }

        public void Clear()
        {
            this.ready = false;
			this.buildings.Clear();
            this.type_buildings.Clear();

			this.castle = null;
			this.colledge = null;
		}

		public bool Ready()
		{
			// Requires at least one building as well as the ready flag.
			return (this.buildings.Count > 0) && (this.ready == true);
		}
		
		public void Add( BuildingData data)
		{
            int type =(int) data.type;
            if (!this.type_buildings.ContainsKey(type))
            {
                this.type_buildings[type] = new List<BuildingData>();
            }

			this.buildings.Add(data);
			this.type_buildings[type].Add( data);
			if( data.type == building_type.ZHANZHENGXUEYUAN)
			{
				this.colledge = data;
			}
		}

		public void Remove(BuildingData data)
		{
            // The data's type must already have a list from Add, otherwise the dictionary indexer
            // throws.
            this.type_buildings[(int)data.type].Remove(data);
			this.buildings.Remove(data);
			if( data.type == building_type.ZHANZHENGXUEYUAN)
			{
				this.colledge = null;
			}
		}

		public bool Contain( int hole_id)
		{
			for (int i = 0; i < this.buildings.Count; i++)
			{
				if (this.buildings[i].instance_id == hole_id)
				{
					return true;
				}
			}
			return false;
		}

		public bool ContainType( int type)
		{
			return ( this.type_buildings.ContainsKey( type) && (this.type_buildings[type].Count>0));
		}
		
		public List<BuildingData> Get()
		{
			// Returns the internal list itself, so changes a caller makes to it skip
			// type_buildings and the college cache.
			return this.buildings;
		}
		
		public BuildingData Get( int hole_id)
		{
            for (int i = 0; i < this.buildings.Count; i++)
			{
				if (this.buildings[i].instance_id == hole_id)
				{
                    return this.buildings[i];
				}
			}
			return null;
		}
		
		public List<BuildingData> GetByType( int building_type)
		{
			if (type_buildings.ContainsKey(building_type))
			{
				return type_buildings[building_type];
			}
            // An unknown type gets a new empty list, so adding to it does not register anything; a
            // known type returns the live internal list.
            return new List<BuildingData>();
		}

		public BuildingData GetFirstByType( int type)
		{
			for (int i = 0; i < this.buildings.Count; i++)
			{
				if ((int)this.buildings[i].type == type) 
				{
                    return this.buildings[i];
				}
			}
			return null;
		}
		
		public int GetTypeCount(int building_type)
		{
			if (!this.type_buildings.ContainsKey(building_type)) {
				return 0;
			}
			return this.type_buildings[building_type].Count;
		}
		
		public BuildingData GetCastle()
		{
			return this.castle;
		}

		public BuildingData GetColledge()
		{
			// Falls back to a scan when the cache is empty, for example after the college was
			// removed, and caches whatever it finds, which may be null.
			if( null == this.colledge)
			{
				this.colledge = GetFirstByType( (int)building_type.ZHANZHENGXUEYUAN);
			}
			return this.colledge;
		}
		
		/// <summary>
		/// Returns the first building whose IsOperating() is true. Both upgrade checks treat any
		/// such building as a busy worker.
		/// </summary>
		public BuildingData GetOperating()
		{
			for (int i = 0; i < this.buildings.Count; i++)
			{
                //工人是否工作
				if ( true == this.buildings[i].IsOperating()) {
                    return this.buildings[i];
				}
			}
			
			return null;
        }

        /// <summary>
        /// 该id的建筑是否可以升级
        /// </summary>
        /// <param name="building_id"></param>
        /// <returns>true-forward</returns>
        public bool UpgradeAvaliable(int building_id)
        {
            if (null != this.GetOperating())
            {
                return false;
            }
            //升级的建筑id
            int nextbuildingid = BuildingConfig.GetNextBuildingId(building_id);
            //下个建筑的等级
            int nextbulidinglevel = (building_id + 1) % 100;
            int type =  BuildingConfig.BuildingId2Type(building_id);
            // Upgrade is allowed only while the next level is within the type's max level and every
            // prerequisite check passes.
            if (nextbulidinglevel <= BuildingConfig.GetMaxLevel(type))
            {
                if (BuildingUtil.PlayerLevelEnough(nextbuildingid)
                    && BuildingUtil.ResourceEnough(nextbuildingid)
                    && BuildingUtil.ColledgeLevelEnough(nextbuildingid)
                    && BuildingUtil.CastleLevelEnough(nextbuildingid))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// 当前工人空闲状态
        /// </summary>
        public bool WorkerIsFree()
        {
            // Returns true only when no building is operating and at least one building passes the
            // same next-level checks that UpgradeAvaliable applies. It returns false if every
            // building is at max level or blocked.
            if (null != this.GetOperating())
            {
                return false;
            }
            for (int i = 0; i < this.buildings.Count; i++)
            {
                int building_id = this.buildings[i].building_id;
				//升级的建筑id
                int nextbuildingid = BuildingConfig.GetNextBuildingId(building_id);
                //下个建筑的等级
                int nextbulidinglevel = (building_id + 1) % 100;
                int type = BuildingConfig.BuildingId2Type(building_id);
                if (nextbulidinglevel <= BuildingConfig.GetMaxLevel(type))
                {
                    if (BuildingUtil.PlayerLevelEnough(nextbuildingid)
                        && BuildingUtil.ResourceEnough(nextbuildingid)
                        && BuildingUtil.ColledgeLevelEnough(nextbuildingid)
                        && BuildingUtil.CastleLevelEnough(nextbuildingid))
                    {
                        return true;
                    }
                }
            }

            return false;
        }
	}
}
