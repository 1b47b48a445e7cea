/*
 * Builds a sub-building object for a building id by turning the id into its type and calling the
 * creator function registered for that type. The singleton registers its creators once, in its
 * private constructor. CreateSubBuilding looks up the type, runs the creator and attaches the
 * given parent behavior to any non-null result. Creator reads a facade id from two config tables
 * and loads the prefab at that id plus "_sub". It instantiates the prefab and wraps it in a new
 * parent object that carries the ReqiqiuSubBuilding component.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Construction
{
    public class SubBuildingManager
    {
        /// <summary>
        /// Only REQIQIU is registered, so every other building type makes CreateSubBuilding return
        /// null.
        /// </summary>
        private Dictionary<building_type, CreateDelegate> create_handler = new Dictionary<building_type, CreateDelegate>();

        private SubBuildingManager()
        {
            BindCreator();
        }
        private delegate SubBuilding CreateDelegate(int building_id, string name);

        private static SubBuildingManager instance = null;
        /// <summary>
        /// The instance is built on first access, and that also runs BindCreator.
        /// </summary>
        public static SubBuildingManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new SubBuildingManager();
                }
                return instance;
            }
        }

        private void BindCreator()
        {
            create_handler.Add(building_type.REQIQIU, Creator.CreateReqiqiuSub);
        }

        public SubBuilding CreateSubBuilding(int building_id, string name = "building_sub", IBuildingBehavior behavior = null)
        {
            int building_type_id = BuildingConfig.BuildingId2Type(building_id);
            // An id whose type has no creator returns null instead of throwing.
            if (create_handler.ContainsKey((building_type)building_type_id))
            {
                SubBuilding sb = create_handler[(building_type)building_type_id](building_id, name);
                // The creator returns null when the prefab is missing, so no behavior is attached
                // in that case.
                if (sb != null)
                {
                    sb.SetParentBehavior(behavior);
                }
                return sb;
            }
            return null;
        }

        public class Creator
        {
            public static GameObject CreateSubObject(int building_id, string name = "building")
            {
                // The first table yields the facade id and the second yields the model; for a
                // facade id X, the prefab path is ResModelRoot + "Buildings/X_sub".
                string facade_id = GameConfig.GeneralConfig.GetMultiTableData(building_id.ToString(), new string[] { ConfigTableName.Building, ConfigTableName.Object_Perform }, new string[] { Building_Template.facade_id, Object_Perform.Model });
                GameObject prefab = Resources.Load(PathConst.ResModelRoot + "Buildings/" + facade_id + "_sub") as GameObject;
                if (prefab == null)
                {
                    Debug.LogError("找不到building_id:" + building_id + "的sub物件");
                    return null;
                }
                GameObject sp = GameObject.Instantiate(prefab) as GameObject;
                sp.name = name;
                return sp;
            }

            /// <summary>
            /// 创建 Reqiqiu 子建筑
            /// </summary>
            public static ReqiqiuSubBuilding CreateReqiqiuSub(int building_id, string name = "building")
            {
                GameObject sp = CreateSubObject(building_id, "reqiqiu");
                if (sp == null)
                {
                    return null;
                }

                // The wrapper is named from the instantiated object, giving "reqiqiu_sub", and
                // holds the component. The model is zeroed under it so that only the wrapper's
                // transform places it.
                GameObject raw = new GameObject(sp.name + "_sub");
                sp.transform.parent = raw.transform;
                sp.transform.localPosition = Vector3.zero;
                sp.transform.localRotation = Quaternion.identity;
                ReqiqiuSubBuilding rqb = NGUITools.AddMissingComponent<ReqiqiuSubBuilding>(raw);
                // Fills the component's own data from config and stores the model reference that
                // is nested under the wrapper.
                rqb.land_heigh = BuildingConfig.GetBuildingHeight(building_id);
                rqb.sub_object = sp;
                return rqb;
            }
        }
    }
}
