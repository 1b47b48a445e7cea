/*
 * Hex-map ground tiles for the battle editor. BattleEditorTool.SnapXYZ puts a transform on the
 * centre of its hex cell and rounds its height to a 0.1 step. Ground calls it on every gizmo
 * redraw, then stores the cell and height, renames the object after the cell and draws a thin bar
 * down to y = 0 when the tile is raised. GetTerrainID packs the two numeric strings into one
 * terrain id.
 */
using HoneyComb;
using UnityEngine;

namespace BattleEditor
{
    public static class BattleEditorTool
    {
        /// <summary>
        /// X and Z come from the cell centre. Y is rounded to the nearest 0.1, so a height of 0.37
        /// becomes 0.4.
        /// </summary>
        public static void SnapXYZ(Transform t)
        {
            var pos = HexCoordinates.GetHexCoordAt(t.position).ToVector2i();
            Vector3 tmpPos = HexCoordinates.HexToWorld(pos.ToVector3i()).XZToWorld();
            t.SetPositionX(tmpPos.x);
            t.SetPositionZ(tmpPos.z);
            float tmpHeight = Mathf.RoundToInt(t.transform.position.y / 0.1f) * 0.1f;
            t.SetPositionY(tmpHeight);
        }
    }

    public class Ground : MonoBehaviour
    {
        public string ground_type;
        public Vector2i pos;
        public GameObject land;
        public string prefab;
        public float height;

        void Start()
        {
            land.hideFlags = HideFlags.NotEditable;
        }

        void OnDrawGizmos()
        {
            BattleEditorTool.SnapXYZ(transform);
            pos = HexCoordinates.GetHexCoordAt(transform.position).ToVector2i();
            gameObject.name = pos.ToString();
            // Only X and Z of the model are reset, so any vertical offset set on the child is
            // kept.
            land.transform.SetLocalPositionX(0);
            land.transform.SetLocalPositionZ(0);
            height = transform.position.y;
            // Raised or sunken tiles get a 0.1-wide bar from their height down to the ground
            // plane, making height visible in the scene view.
            if (height != 0)
            {
                Gizmos.DrawWireCube(transform.position - Vector3.up * height / 2, new Vector3(0.1f, height, 0.1f));
            }
        }

        /// <summary>
        /// Both strings must hold integers, or int.Parse throws. The id is ground_type times
        /// TerrainUtil.sub_type_cast plus prefab.
        /// </summary>
        public int GetTerrainID()
        {
            int tmp = int.Parse(ground_type);
            int tmp2 = int.Parse(prefab);

            return tmp * TerrainUtil.sub_type_cast + tmp2;
        }

        public override string ToString()
        {
            string ret = "地表类型: " + ground_type + "\n";
            ret += "预制体: " + prefab + "\n";
            ret += "地形位置: " + pos.ToString() + "\n";
            // Prints the Y position divided by 60.
            ret += "朝向" + ((float)transform.position.y / 60f).ToString();
            return ret;
        }
    }
}
