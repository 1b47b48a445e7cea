/*
 * Produces building data records and assembles the scene objects that represent buildings in the
 * city. CreateNewData turns a hole into a level-1 record that is under construction. Create builds
 * a named parent holding the model, an optional base chosen by facility category and an optional
 * holder, with every child reset to the parent's origin. BindingBuildingBehavior then attaches a
 * BuildingBehavior to the player's construction model and hangs the upgrade tip plus type-specific
 * panels under it, placing several of them from renderer bounds. Each call loads its prefab from
 * Resources by path and instantiates a fresh copy.
 */
using System;
using UnityEngine;

using GameConfigs;


namespace Construction
{
    public class BuildingFactory
    {
        /// <summary>
        /// Vertical lift applied to the model in Create; the base and holder stay at local height
        /// zero.
        /// </summary>
        public  const float building_obj_h_offset = 0.03f;
        /// <summary>
        /// Names given to the base, holder and model children so they can be told apart under the
        /// parent.
        /// </summary>
        public  static string building_base_name = "building_base";
        public  static string building_holder_name = "building_holder";
        public  static string building_gameobject_name = "building_gameobject";

        static private  BuildingFactory instance;
        


        static public BuildingFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new BuildingFactory();
                }
                return instance;
            }
        }

        /// <summary>
        /// The hole decides the building type, the level is fixed at 1, and the finish time is the
        /// configured build time after now. For example, a build time of 120 seconds gives a finish
        /// two minutes past TimeUtil.Local2GMT().
        /// </summary>
        public BuildingData CreateNewData(int hole_id)
        {
            int type = BuildingConfig.TypeInHole(hole_id);
            int building_id = BuildingConfig.BuildingType2Id(type, 1);
            int build_time = BuildingConfig.GetBuildingTime(building_id);
            DateTime finishTime = TimeUtil.Local2GMT().AddSeconds(build_time);

            building_time_type timeType =building_time_type.CONSTRUCTING;
            return BuildingFactory.Instance.CreateData(hole_id,(int)building_id, finishTime,timeType);
        }

        /// <summary>
        /// 根据读取数据创建建筑
        /// </summary>
		public BuildingData CreateData(int hole_id, int building_id, DateTime finishTime, building_time_type timeType)
        {
            BuildingData data = new BuildingData(hole_id, building_id, finishTime, timeType);
			return data;
		}

        //建筑是否是军事建筑
        public static int NeedBaseType(int building_id)
        {
            int type = BuildingConfig.BuildingId2Type(building_id);
            facility_type fType = BuildingConfig.GetFacilityType(type);
            facility_sub_type subType = BuildingConfig.GetFacilitySubType(type);
            //有两种底座:军事2，内政1
            if (fType == facility_type.Military && (subType != facility_sub_type.Trap && subType!= facility_sub_type.Wall))
            {
                return 2;
            }
            else if (fType != facility_type.Military)
            {
                return 1;
            }
            return -1;
        }

        public GameObject CreateBase(int building_id)
        {
            int type = BuildingConfig.BuildingId2Type(building_id);
            // A type missing from the config gets an empty placeholder object with the base name
            // instead of a model.
            if (!Config.Instance.Contain<BuildingType>(type))
            {
                return new GameObject(building_base_name);
            }
            
            facility_type fType = BuildingConfig.GetFacilityType(type);
            facility_sub_type subType = BuildingConfig.GetFacilitySubType(type);
            
            // Stays null for military traps and walls; Create checks for null before attaching the
            // base.
            GameObject baseObj = null;
            if (fType == facility_type.Military && (subType != facility_sub_type.Trap && subType!= facility_sub_type.Wall))
            {
                baseObj = GameObject.Instantiate(Resources.Load(PathConst.ResModelRoot + "Items/building_base_2") as GameObject) as GameObject;
                baseObj.name = building_base_name;
            }
            else if (fType != facility_type.Military)
            {
                baseObj = GameObject.Instantiate(Resources.Load(PathConst.ResModelRoot + "Items/building_base_1") as GameObject) as GameObject;
                baseObj.name = building_base_name;
            }
            
            return baseObj;
        }

        public GameObject CreateHolder()
        {
            GameObject prefab =  Resources.Load<GameObject>(PathConst.ResMajorCity + "BuildingHolder");
            GameObject holderObj = GameObject.Instantiate( prefab) as GameObject;
            holderObj.name = building_holder_name;
            return holderObj;
        }

        //模型特效
        public GameObject CreateGameObject(int building_id, BuildingArea.Area area = BuildingArea.Area.Normal)
        {
            // Arab-area buildings use a prefab whose name is the configured model name prefixed
            // with "alabo_". If no prefab is found, a cube primitive takes its place, so callers
            // always receive an object.
            string model_name = BuildingConfig.GetPerformModelName(building_id);

            switch(area)
            {
                case BuildingArea.Area.Arab:
                    model_name = "alabo_" + model_name;
                    break;
                default: break;
            }

            GameObject prefab = Resources.Load(PathConst.ResModelRoot + "Buildings/" + model_name) as GameObject;
            GameObject gameObj = null;
            if(null != prefab)
            {
                gameObj = GameObject.Instantiate( prefab) as GameObject;
                gameObj.name = building_gameobject_name;
            }else
            {
                gameObj = GameObject.CreatePrimitive( PrimitiveType.Cube);
                gameObj.name = building_gameobject_name;
            }
            
            // Moving the shadow under a fresh root object and setting its scale to one there gives
            // it a world scale of one. Setting transform.parent back keeps that world scale, so
            // the shadow ignores the model's own scale. The temporary root is then destroyed.
            ObjectQuadShadowSet set  = gameObj.GetComponentInChildren<ObjectQuadShadowSet>();
            if (null != set)
            {
                GameObject tempParent = new GameObject();
                Transform oldParent = set.transform.parent;
                set.transform.parent = tempParent.transform;
                set.transform.localScale = Vector3.one;
                set.transform.parent = oldParent;
                GameObject.Destroy(tempParent);
            }

            return gameObj;
        }

        /// <summary>
        /// dir is multiplied by 60 degrees around Y, so dir 2 turns the model 120°. Only the model
        /// is rotated and lifted; the base and holder keep the parent's orientation.
        /// </summary>
        public GameObject Create(int building_id, string name = "building", int dir = 0, bool holder = false, BuildingArea.Area area = BuildingArea.Area.Normal)
        {
            GameObject parent = new GameObject();
            parent.name = name;

            GameObject gameObj = this.CreateGameObject(building_id, area);
            this.AttachParent(parent, gameObj);

            // These must come after AttachParent, because AttachParent zeroes local position and
            // rotation.
            gameObj.transform.SetLocalPositionY(building_obj_h_offset);
            gameObj.transform.SetLocalEulerAnglesY( 60*dir);

            GameObject baseObj = this.CreateBase(building_id);
            if (null != baseObj)
            {
                this.AttachParent(parent, baseObj);
            }
            
            if (holder)
            {
                GameObject holderObj = this.CreateHolder();
                this.AttachParent(parent, holderObj);
            }
           
            return parent;
        }

        /// <summary>
        /// Each child takes the parent's layer and is moved to the parent's local origin with zero
        /// rotation.
        /// </summary>
        private void AttachParent(GameObject parent, params GameObject[] children)
        {
            for (int i = 0; i < children.Length; i++)
            {
                children[i].transform.parent = parent.transform;
                children[i].layer = parent.layer;
                children[i].transform.localPosition = Vector3.zero;
                children[i].transform.localEulerAngles = Vector3.zero;
            }
        }

        /// <summary>
        /// The box starts with zero size at the object's position, so that point is always inside
        /// it, even when there are no renderers. Particle systems and NGUI widgets are skipped so
        /// effects and UI do not enlarge the box.
        /// </summary>
        private Bounds GetBounds(GameObject buildingObj)
        {
            Bounds bounds = new Bounds(buildingObj.transform.position, Vector3.zero);   //bounds equal GO position

            Renderer[] renderers = buildingObj.GetComponentsInChildren<Renderer>();
            if (null != renderers)
            {
                for (int i = 0; i < renderers.Length; i++)
                {
                    if (renderers[i].GetComponent<ParticleSystem>() == null && renderers[i].GetComponent<UIWidget>() == null)
                        bounds.Encapsulate(renderers[i].bounds);
                }
            }
            return bounds;
        }

        /// <summary>
        /// The data and the behavior are linked both ways before InitBehavior runs.
        /// AddMissingComponent reuses an existing BuildingBehavior rather than adding a second one.
        /// The object is renamed from type and hole, so type CHENGBAO on hole 5 becomes
        /// "CHENGBAO5". The upgrade tip is sized from model.Model, and the panels are bound after
        /// that.
        /// </summary>
        public IBuildingBehavior BindingBuildingBehavior(BuildingData data)
        {
            #region 绑定Behavior
            ConstructionModel model = ConstructionManager.Instance.GetPlayerModel(data.instance_id);
            GameObject parent = model.gameObject;

            BuildingBehavior behavior = NGUITools.AddMissingComponent<BuildingBehavior>(parent);    //BuildingObj挂载LifeBehavior

            data.behavior = behavior;
            data.behavior.data = data;

            behavior.gameObject.name = data.type.ToString() + data.instance_id;
            data.InitBehavior();

            this.AddUpgradeTip(behavior, model.Model);
            BindingPanel(behavior); //绑定进度条
            SetBuildingEvent(data); //创建筑事件

            #endregion

            return behavior;

        }
        
        private void SetBuildingEvent(BuildingData data)
        {
        }

        /// <summary>
        /// 绑定进度条
        /// </summary>
        /// <param name="behavior"></param>
        private void BindingPanel(IBuildingBehavior behavior)
        {
            // The first child Renderer found is used to place the resource, full and research
            // panels; the construction panel does not use it.
            Renderer renderer = behavior.gameObject.GetComponentInChildren<Renderer>();

            this.BindConstructionPanel(behavior);
            this.BindResPanel(behavior, renderer);
            this.BindFullPanel(behavior, renderer);
            this.BindResearchPanel(behavior, renderer);
        }

        private void BindConstructionPanel(IBuildingBehavior behavior)
        {
            // The progress bar sits at the building's local origin, scaled by 0.008. It starts
            // hidden, so only code that later shows it makes it visible.
            GameObject progressObj = GameObject.Instantiate(Resources.Load(PathConst.GetProgressPanel()) as GameObject) as GameObject;
            progressObj.transform.parent = behavior.gameObject.transform;
            progressObj.transform.localEulerAngles = new Vector3(0, 0, 0);
            progressObj.transform.localPosition = Vector3.zero;
            progressObj.transform.localScale = Vector3.one * 0.008f;
                        
            behavior.progressPanel = progressObj.GetComponent<ProgressPanel>();
            behavior.progressPanel.HidePanel(); //建造完成后需要隐藏滑动条
        }

        private void BindResPanel(IBuildingBehavior behavior,Renderer renderer)
        {
            // Only the three resource producers get a production panel at the renderer's centre.
            // They also get a BuildProduct component tied to the panel by hole id.
            if (behavior.data.type == building_type.MINFANG
                || behavior.data.type == building_type.JUMUCHANG
                || behavior.data.type == building_type.CAISHICHANG)
            {
                GameObject resObj = GameObject.Instantiate(Resources.Load(PathConst.ResUIRoot + "ProductSystem/ProductRes") as GameObject) as GameObject;
                resObj.transform.parent = behavior.gameObject.transform;
                resObj.transform.position = renderer.bounds.center;

                ProductRes resPanel = resObj.GetComponentInChildren<ProductRes>(); //游戏过程时创建该面板,放在生产管理器中
                BuildProduct product = behavior.gameObject.AddComponent<BuildProduct>();
                product.Hole_id = behavior.data.instance_id;                      //绑定product
                product.mProductRes = resPanel;
            }
        }

        private void BindResearchPanel(IBuildingBehavior behavior, Renderer renderer)
        {
            // Only the two research buildings get a research panel. An SDBuildPanelControl
            // component records their hole, type and panel.
            if (behavior.data.type == building_type.TUSHUGUAN
                || behavior.data.type == building_type.ZHANZHENGXUEYUAN)
            {
                GameObject resObj = GameObject.Instantiate(Resources.Load(PathConst.ResUIRoot + "ScienceDevelop/Prefabs/HasResearch") as GameObject) as GameObject;
                resObj.transform.parent = behavior.gameObject.transform;
                resObj.transform.position = renderer.bounds.center;

                SDBuildPanel resPanel = resObj.GetComponentInChildren<SDBuildPanel>();
                SDBuildPanelControl control = behavior.gameObject.AddComponent<SDBuildPanelControl>();
                control.holeID = behavior.data.instance_id;
                control.bType = behavior.data.type;
                control.panel = resPanel;
            }
        }

        private void BindFullPanel(IBuildingBehavior behavior, Renderer renderer)
        {
            // Only the three storage buildings get a full indicator, placed at the top centre of
            // the renderer bounds. Gold, wood or stone is chosen to match the building type.
            if (behavior.data.type == building_type.JINKU
                || behavior.data.type == building_type.MUCAIKU
                || behavior.data.type == building_type.SHICAIKU)
            {
                GameObject resObj = GameObject.Instantiate(Resources.Load(PathConst.ResUIRoot + "ProductSystem/ProductFull") as GameObject) as GameObject;
                resObj.transform.parent = behavior.gameObject.transform;

                Vector3 pos = renderer.bounds.center;
                pos.y = renderer.bounds.max.y;
                resObj.transform.position = pos;

                ProductFull bar = resObj.GetComponent<ProductFull>();
                bar.hole_id = behavior.data.instance_id;
                if (behavior.data.type == building_type.JINKU)
                { bar.resType = resource_type.GOLD; }
                if (behavior.data.type == building_type.MUCAIKU)
                { bar.resType = resource_type.WOOD; }
                if (behavior.data.type == building_type.SHICAIKU)
                { bar.resType = resource_type.STONE; }
            }
        }        

        /// <summary>
        /// 添加升级提示
        /// </summary>
        /// <param name="behavior"></param>
        /// <param name="building"></param>
        private void AddUpgradeTip(IBuildingBehavior behavior, GameObject building)
        {
            // The tip is placed at ground level, just past the front edge of the model bounds and
            // slightly to the right. For bounds centred at x 1, z 2 with depth 0.4, it lands at
            // (1.08, 0, 2.25). It starts inactive until other code shows it.
            GameObject upgradeTip = GameObject.Instantiate(Resources.Load(PathConst.GetUpgradeTip()) as GameObject) as GameObject;
            
            Bounds bounds = this.GetBounds(building);       
            upgradeTip.transform.parent = behavior.gameObject.transform;
            upgradeTip.transform.localScale = Vector3.one * 0.2f;
            upgradeTip.transform.position = new Vector3(bounds.center.x, 0, bounds.center.z) + (bounds.size.z / 2 + 0.05f) * Vector3.forward + Vector3.right * 0.08f;
            upgradeTip.transform.localRotation = Quaternion.identity;

            upgradeTip.SetActive(false);
            behavior.upgrade_tip = upgradeTip;
        }

    } //end class
}
