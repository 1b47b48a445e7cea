/*
 * Holds the logical state of one building on a hole: its packed building id, its finish time, and
 * whether it is constructing or upgrading. The begin, end, cancel and instant-upgrade calls change
 * the flags, finish time and id, then forward the change to the attached IBuildingBehavior if one
 * is set. When the level changes, they also notify MajorCityMap. Build times come from
 * BuildingConfig, and Tick asks BuildingFinish to complete the operation once the finish time has
 * passed. Finish times are compared with TimeUtil.Local2GMT, so they must be kept in that same
 * time base.
 */
using System;
using UnityEngine;

/// <summary>
/// Selects which of the two state flags the constructor sets.
/// </summary>
public enum building_time_type
{ 
    CONSTRUCTING = 0,
    UPGRADING
}   

namespace Construction
{
    /// <summary>
    /// 建筑物上 与逻辑相关的数据 
    /// </summary>
    public class BuildingData
    {
        /// <summary>
        /// Holds the hole id passed to the constructor. The cancel, finish and map calls use it as
        /// the hole key.
        /// </summary>
        public int instance_id = -1;
        public int building_id = -1;
        public System.DateTime finish_time = new DateTime();
        /// <summary>
        /// Null until a behavior attaches; every call into it is null-checked.
        /// </summary>
        public IBuildingBehavior behavior;//行为

        string _name = string.Empty;
        building_type _type;
        bool constructing = false;
        bool upgrading = false;


        public BuildingData(int hole_id, int building_id, System.DateTime finishTime, building_time_type time_type)
        {
            this.instance_id = hole_id;
            this.building_id = building_id;
            this.finish_time = finishTime;
            // Type and name are derived once from the starting id. An upgrade only adds 1 to the
            // id, so they stay the same while the level is below 99.
            this._type = (building_type)BuildingConfig.BuildingId2Type(building_id);
            this._name = BuildingConfig.GetBuildingName((int)type);

            // Exactly one of the two flags starts true.
            constructing = (time_type == building_time_type.CONSTRUCTING);
            upgrading = (time_type == building_time_type.UPGRADING);
        }
        public string name
        {
            get
            {
                return _name;
            }
        }
        public building_type type
        {
            get
            {
                return _type;
            }
        }

        public int level
        {
            get
            {
                return BuildingConfig.BuildingId2Level(building_id);
            }
        }
        public int OperationSeconds()
        {
            if (upgrading)
            {
                // An upgrade takes the next level's build time, for example 306's time when at
                // 305. A construction takes the current id's time.
                int nxt_building_id = BuildingConfig.GetNextBuildingId(building_id);
                return BuildingConfig.GetBuildingTime(nxt_building_id);
            }
            else if (constructing)
            {
                return BuildingConfig.GetBuildingTime(building_id);
            }

            // return default value
            return 0;
        }

        /// <summary>
        /// 返回建设１级和升级１级所需的时间 
        /// </summary>
        /// <returns></returns>
        public int OperationMins()
        {
            if (upgrading)
            {
                int nxt_building_id = BuildingConfig.GetNextBuildingId(building_id);
                // Rounds up to whole minutes, so 90 seconds gives 2.
                return Mathf.CeilToInt(BuildingConfig.GetBuildingTime(nxt_building_id) / 60.0f);
            }
            else if (constructing)
            {
                return Mathf.CeilToInt(BuildingConfig.GetBuildingTime(building_id) / 60.0f);
            }

            // return default value
            return 0;
        }

        /// <summary>
        /// 建造或升级结束所需要的时间    以分钟为单位
        /// </summary>
        /// <returns></returns>
        public int RemainMins()
        {
            if (IsOperating())
            {
                // Rounds up, so 30 seconds left shows as 1 minute. Once finish_time has passed,
                // the result is 0 or negative.
                return Mathf.CeilToInt(System.Convert.ToSingle((finish_time - TimeUtil.Local2GMT()).TotalMinutes));
            }
            return 0;
        }

        public void InitBehavior()
        {
            if (behavior != null)
            {
                behavior.Init();
            }
        }

        /// <summary>
        /// 立即升级到下一级
        /// </summary>
        public void UpgradeAtOnce()
        {
            upgrading = false;
            constructing = false;

            // The finish time becomes now, and the id moves to the next level before the behavior
            // and the map are told.
            finish_time = TimeUtil.Local2GMT();
            building_id = BuildingConfig.GetNextBuildingId(building_id);

            if (behavior != null)
            {
                behavior.EndUpgrade();
            }

            MajorCityMap.Instance().UpgradeData(instance_id);
        }

        public void BeginUpgrade(System.DateTime finishTime)
        {
            upgrading = true;
            constructing = false;

            int nxt_building_id = BuildingConfig.GetNextBuildingId(building_id);
            int time_sec = BuildingConfig.GetBuildingTime(nxt_building_id);
            // Here the argument is the start time, and the next level's build time is added to it.
            // For example, a build time of 600 s finishes ten minutes after the given time.
            finish_time = finishTime.AddSeconds(time_sec);

            if (behavior != null)
            {
                behavior.BeginUpgrade();
            }
        }

        public bool Upgrading()
        {
            return upgrading;
        }

        public void CancelUpgrade()
        {
            upgrading = false;
            constructing = false;

            if (behavior != null)
            {
                behavior.Cancel();
            }
        }

        public void EndUpgrade(System.DateTime finishTime)
        {
            upgrading = false;
            constructing = false;

            // Unlike BeginUpgrade, the argument is stored directly as the finish time.
            finish_time = finishTime;
            building_id = BuildingConfig.GetNextBuildingId(building_id);

            if (behavior != null)
            {
                behavior.EndUpgrade();
            }

            MajorCityMap.Instance().UpgradeData(instance_id);
        }

        public void BeginConstruct()
        {

            // Only forwards to the behavior; the flags are left unchanged.
            if (behavior != null)
            {
                behavior.BeginConstruct();
            }
        }
        public void EndConstruct(System.DateTime finishTime)
        {
            upgrading = false;
            constructing = false;

            finish_time = finishTime;

            if (behavior != null)
            {
                behavior.EndConstruct();
            }
        }
        public bool Constructing()
        {
            return constructing;
        }
        public void CancelConstruct()
        {
        }
        public bool NeedNotifyFinish()
        {
            // True only while an operation is running and the current time is strictly past
            // finish_time.
            return (upgrading || constructing) && TimeUtil.Local2GMT().CompareTo(finish_time) > 0;
        }
        public void Tick()
        {
            if (NeedNotifyFinish())
            {
                // Called on every tick for as long as the condition holds.
                BuildingFinish.RequestFinish(this.instance_id, true);
            }
        }
        public bool IsOperating()
        {
            return Constructing() || Upgrading();
        }
        public void SetSelect(bool select)
        {
            if (behavior != null)
            {
                behavior.SetSelect(select);
            }
        }
    } 
}
