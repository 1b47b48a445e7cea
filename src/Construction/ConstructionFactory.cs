/*
 * Turns a map object id into a scene GameObject. The id is split into a kind and a template id,
 * and the kind picks the building, terrain or unit factory; any other kind yields an empty object
 * named with the id. BuildInParent then places that visual under a model root, and
 * CreateBirthplaceModel makes the birth-place marker for a cell. One lazily created instance
 * serves all callers.
 */
using UnityEngine;
using HoneyComb;

namespace Construction
{
    /// <summary>
    /// Builds the scene object that shows a map object, by the kind its object id names.
    /// </summary>
    public class ConstructionFactory
    {
        private static ConstructionFactory instance;
        public static ConstructionFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new ConstructionFactory();
                }
                return instance;
            }
        }

        public GameObject InstantiatePrefab(int object_id)
        {
            int template_id = ObjectUtil.ObjectId2TemplateId(object_id);
            switch (ObjectUtil.ObejctId2Type(object_id))
            {
                case editor_object_type.BUILDING:
                    // Buildings also take the facing configured for their template.
                    return BuildingFactory.Instance.Create(template_id, "building", BuildingConfig.GetBuildingDirection(template_id));
                case editor_object_type.TERRAIN:
                    return TerrainFactory.Instance.Create(template_id, "terrain");
                case editor_object_type.ARMY:
                    // Units are created from the full object id, not the template id.
                    return UnitFactory.Instance().CreateByObjID(object_id, 1, "army");
                default:
                    return new GameObject(object_id.ToString());
            }
        }

        /// <summary>
        /// Puts child under parent at the parent's origin, on the parent's layer.
        /// </summary>
        public void BuildInParent(GameObject parent, GameObject child)
        {
            child.transform.parent = parent.transform;
            // Only the child's own layer is set; its descendants keep theirs.
            child.layer = parent.layer;
            // Position and rotation are reset after parenting, so the child sits exactly on the
            // parent; its local scale is left as it was.
            child.transform.localPosition = Vector3.zero;
            child.transform.localRotation = Quaternion.identity;
        }

        public GameObject CreateBirthplaceModel(Vector2i xy)
        {
            // The prefab is loaded from Resources and copied anew on every call.
            GameObject place = Object.Instantiate(Resources.Load<GameObject>(PathConst.ResMajorCity + "BirthPlace")) as GameObject;
            place.name = "birth_place_" + xy.x + "_" + xy.y;
            place.transform.position = HexCoordinates.HexToWorld(xy.ToVector3i()).XZToWorld();
            return place;
        }
    }
}
