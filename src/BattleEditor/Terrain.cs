/*
 * Editor marker for a terrain piece on the hex map. Each gizmo redraw snaps it with
 * BattleEditorTool.SnapXYZ, records its cell and renames the object after it. It also turns its Y
 * rotation into a count of 60-degree steps. GetTerrainID packs landform_type and prefab into one
 * id in the same way as Ground.
 */
using HoneyComb;
using UnityEngine;

namespace BattleEditor
{
    [ExecuteInEditMode]
    public class Terrain : MonoBehaviour
    {
        public Vector2i pos;
        public string landform_type;
        public string prefab;
        public GameObject land;
        public int rotate;
        
        void Start()
        {
            // Locks the child model so it cannot be edited in the inspector.
            land.hideFlags = HideFlags.NotEditable;
        }

        void OnDrawGizmos()
        {
            BattleEditorTool.SnapXYZ(transform);
            pos = HexCoordinates.GetHexCoordAt(transform.position).ToVector2i();
            gameObject.name = pos.ToString();
            land.transform.SetLocalPositionX(0);
            land.transform.SetLocalPositionZ(0);
            // Counts 60-degree steps, the turn between hex faces. A Y angle of 125 gives 2.08,
            // which rounds to 2.
            rotate = Mathf.RoundToInt(transform.eulerAngles.y / 60f);
        }

        /// <summary>
        /// Throws if either string is not an integer. The id is landform_type times
        /// TerrainUtil.sub_type_cast plus prefab.
        /// </summary>
        public int GetTerrainID()
        {
            int tmp = int.Parse(landform_type);
            int tmp2 = int.Parse(prefab);

            return tmp * TerrainUtil.sub_type_cast + tmp2;
        }

        public override string ToString()
        {
            string ret = "地形类型: " + landform_type + "\n";
            ret += "预制体: " + prefab + "\n";
            ret += "地形位置: " + pos.ToString();
            return ret;
        }
    }
}
