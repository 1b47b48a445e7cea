/*
 * Editor marker for one building on the hex map. Gizmo redraws snap it to the nearest hex cell,
 * store that cell in pos and rename the object after it. At start, every SoldierModelUIControl
 * below it is set to the enemy camp, whatever the building is.
 */
using HoneyComb;
using UnityEngine;

namespace BattleEditor
{
    [ExecuteInEditMode]
    public class Building : MonoBehaviour
    {
        public building_type type;
        public int level;
        public Vector2i pos;
        public GameObject house;

        /// <summary>
        /// Writes pos and moves the transform to that cell's centre in one call.
        /// </summary>
        public void SetPos(Vector2i pos)
        {
            this.pos = pos;
            gameObject.transform.position = HexCoordinates.HexToWorld(pos.ToVector3i()).XZToWorld();
        }

        void Start()
        {
            if (GetComponentInChildren<SoldierModelUIControl>() != null)
            {
                foreach (var sms in GetComponentsInChildren<SoldierModelUIControl>())
                {
                    // Buildings are always shown as enemy here; there is no camp field to read.
                    sms.SetOppose(CampBelongType.Camp_Enemy);
                }
            }
        }

        /// <summary>
        /// Snaps on every scene-view redraw, so a moved building settles on a cell centre and the
        /// house model stays at its local origin.
        /// </summary>
        void OnDrawGizmos()
        {
            pos = HexCoordinates.GetHexCoordAt(transform.position).ToVector2i();
            transform.position = HexCoordinates.HexToWorld(pos.ToVector3i()).XZToWorld();
            house.transform.localPosition = Vector3.zero;
            name = pos.ToString();
        }

        /// <summary>
        /// Three labelled lines: type, level and cell.
        /// </summary>
        public override string ToString()
        {
            string ret = "建筑类型: " + type.ToString() + "\n";
            ret += "建筑等级: " + level.ToString() + "\n";
            ret += "建筑位置: " + pos.ToString();

            return ret;
        }
    }
}
