/*
 * Drives the city building workflow by coordinating several singleton managers. IntendToBuild
 * places a placeholder model on a hole, attaches a construction panel and turns on the city's
 * constructing mode. ConfirmToBuild then turns that placeholder into real building data,
 * registering it with the building manager and the city map. CancelToBuild instead undoes the
 * placeholder and any registrations made for it. The constructing flag and the selected model on
 * NewMajorCity are the state these calls share, and CancelConstruct aborts a building that is
 * already under construction.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class BuildingHelp
    {
        /// <summary>
        /// Created lazily on the first read of Instance, and the same object is returned after
        /// that.
        /// </summary>
        static private BuildingHelp instance = null;
        static public BuildingHelp Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BuildingHelp();
                }
                return instance;
            }
        }
         

        /// <summary>
        /// Set only by Select: it holds the selected data, or null when deselecting or when the
        /// hole has no building.
        /// </summary>
        private BuildingData selected;
        public BuildingData Selected
        {
            get { return selected; }
        }

        public BuildingHelp()
        {
            ;
        }

        public void BindBehavaiors()
        {
            // Each registered building gets a behavior from the factory and a back-reference from
            // that behavior to its data.
            foreach(var x in BuildingManager.Instance.Get())
            {
                x.behavior = BuildingFactory.Instance.BindingBuildingBehavior(x);
                x.behavior.data = x;
            }
        }

        public void Select(int hole_id, bool s)
        {
            if (BuildingManager.Instance.Contain(hole_id))
            {
                BuildingData data = BuildingManager.Instance.Get(hole_id);
                data.SetSelect(s);
                selected = s ? data : null;
            }else
            {
                selected = null;
            }
        }

        public void AddConstructPanel(GameObject gameObject)
        {
            // Loads the panel prefab and instantiates it, then parents it under the model with
            // zero local rotation and position so it sits on the model.
            GameObject panel = UnityEngine.Object.Instantiate((UnityEngine.Resources.Load(PathConst.GetConstructPanel()) as GameObject)) as GameObject;
            panel.transform.parent = gameObject.transform;
            panel.transform.localEulerAngles = new Vector3(0f, 0f, 0f);
            panel.transform.localPosition = Vector3.zero;
            // Links the panel to the ConstructionModel found under the same object, which is the
            // model that ConfirmToBuild later receives.
            panel.GetComponentInChildren<ConstructPanel>().model = gameObject.GetComponentInChildren<ConstructionModel>();
        }

        //选择一个建筑，发起生成建筑请求
        public void IntendToBuild(int building_type, int hole_id)
        {
            BuildProduct.ShowPanel = false;
            BuildingList.Instance.HidePanel(false);
            int bid = BuildingConfig.BuildingType2Id(building_type, 1);
            int instance_id = ObjectUtil.GetObjectId(editor_object_type.BUILDING, bid);
            // The placeholder is created here, and the rest of this method configures it.
            ConstructionModel model = ConstructionManager.Instance.AddPlayerModel(hole_id, instance_id);
            model.ReadyToConstruct = true;
            //添加建造面板
            this.AddConstructPanel(model.gameObject);
            // CancelToBuild later reads this SelectedModel, so it has to be set here before a
            // cancel can happen.
            NewMajorCity.Instance.SelectedModel = model;
            NewMajorCity.Instance.ConstructingMode = true;

            ViewController.Instance.FocusPoint(model.transform.position, 0.3f);
        }

        //确认创建建筑
        public BuildingData ConfirmToBuild(ConstructionModel model)
        {
            BuildProduct.ShowPanel = true;
            
            //创建建筑
            BuildingData building = BuildingFactory.Instance.CreateNewData(model.InstanceId);
            // The data goes into the manager before the map entry is made, so that CancelToBuild's
            // Contain check can find it.
            BuildingManager.Instance.Add(building);
            BuildingFactory.Instance.BindingBuildingBehavior(building);

            //放置到地图
            MajorCityMap.Instance().Add(ObjectUtil.GetObjectId(editor_object_type.BUILDING, building.building_id),
                building.instance_id, model.GridXY.x, model.GridXY.y);

            //移除占位模型，让产生的建筑实体物件显示出来
            model.ReadyToConstruct = false;
            building.BeginConstruct();

            //建造模式关闭
            NewMajorCity.Instance.ConstructingMode = false;
            return building;
        }

        //取消建造
        public void CancelToBuild()
        {
            // Returns early so a second cancel, or a cancel after ConfirmToBuild has cleared the
            // flag, does nothing.
            if (!NewMajorCity.Instance.ConstructingMode)
            {
                return;
            }
            // The flag is cleared first, so the guard above stops any repeated call.
            NewMajorCity.Instance.ConstructingMode = false;

            BuildProduct.ShowPanel = true;
            //在地图里移除
            ConstructionModel model = NewMajorCity.Instance.SelectedModel;

          
            //如果已经创建了建筑则移除
            if (BuildingManager.Instance.Contain(model.InstanceId))
            {
                BuildingData data = BuildingManager.Instance.Get(model.InstanceId);
                BuildingManager.Instance.Remove(data);
                data = null;
            }
            //移除占位模型
            ConstructionManager.Instance.RemovePlayerModel(model.InstanceId); 
            //移除地图数据
            if (MajorCityMap.Instance().Contain(model.InstanceId))
            {
                MajorCityMap.Instance().Remove(model.InstanceId);
            }
            model = null;
        }

        //构建时取消
        static public bool CancelConstruct(int hole_id)
        {
            // The assert is the only check, and Get runs on hole_id whether or not the building
            // exists.
            LogDebug.Assert(BuildingManager.Instance.Contain(hole_id), "不存在建筑" + hole_id);

             var building = BuildingManager.Instance.Get(hole_id);
             NewMajorCity.Instance.SelectedModel = null;
             // Only buildings still under construction are torn down; for others nothing is
             // removed and false is returned, although SelectedModel has already been cleared.
             if (building.Constructing())
             {
                 //取消构建
                 building.CancelConstruct();
                 BuildingManager.Instance.Remove(building);

                 ConstructionManager.Instance.RemovePlayerModel(hole_id);

                 //移除地图数据
                 if (MajorCityMap.Instance().Contain(hole_id))
                 {
                     MajorCityMap.Instance().Remove(hole_id);
                 }
                 return true;
             }
             return false;
        }
    }
}
