/*
 * Editor marker for one army unit on the hex battle map. In the editor, each gizmo redraw snaps
 * the object to the nearest hex cell, records that cell in pos and renames the object after it.
 * ChangeType replaces the child soldier model with a new one from UnitFactory for the new type at
 * the current level and side. At start, every SoldierModelUIControl below is told which camp the
 * army belongs to.
 */
using HoneyComb;
using UnityEngine;

namespace BattleEditor
{
    [ExecuteInEditMode]
    public class Army : MonoBehaviour
    {
        public army_type type;
        public int level;
        public int nuqi_level;
        public Vector2i pos;
        public GameObject soldier = null;
        public int plife = 100;
        public CampBelongType belong;

        /// <summary>
        /// Combines type and nuqi_level as type times 100 plus level, so type 3 with nuqi_level 2
        /// gives 302.
        /// </summary>
        public int nuqi_id
        {
            get
            {
                return (int)type * 100 + nuqi_level;
            }
        }

        /// <summary>
        /// Runs on every scene-view redraw. It turns the free transform position into a hex cell
        /// and moves the object back onto that cell's centre, so dragging an army always lands it
        /// on a cell.
        /// </summary>
        private void OnDrawGizmos()
        {
            pos = HexCoordinates.GetHexCoordAt(transform.position).ToVector2i();
            transform.position = HexCoordinates.HexToWorld(pos.ToVector3i()).XZToWorld();
            // Keeps the model centred on its parent after the snap.
            soldier.transform.localPosition = Vector3.zero;
            gameObject.name = pos.ToString();
        }

        /// <summary>
        /// Sets the cell and the world position together, so pos and the transform agree without
        /// waiting for a gizmo redraw.
        /// </summary>
        public void SetPos(Vector2i pos)
        {
            this.pos = pos;
            gameObject.transform.position = HexCoordinates.HexToWorld(pos.ToVector3i()).XZToWorld();
        }

        void Start()
        {
            // The check avoids the array walk when no child has the control; each one found gets
            // this army's camp.
            if (GetComponentInChildren<SoldierModelUIControl>() != null)
            {
                foreach (var sms in GetComponentsInChildren<SoldierModelUIControl>())
                {
                    sms.SetOppose(belong);
                }
            }
            soldier.hideFlags = HideFlags.NotEditable;
        }

        public override string ToString()
        {
            string ret = "类型: " + type + "\n";
            ret += "等级: " + level + "\n";
            ret += "位置: " + pos.ToString();
            return ret;
        }

        public void ChangeType(army_type new_type)
        {
            // The new model is built and parented before the old one is destroyed. It takes its
            // name from the cell and its side from belong, so the replacement stays on the same
            // side.
            GameObject obj = UnitFactory.Instance().Create(ArmyUtil.GetArmyID((CArmyType)new_type, level), pos.ToString(),this.belong);
            obj.transform.parent = transform;
            obj.transform.localPosition = Vector3.zero;
            // DestroyImmediate is used because this also runs in edit mode, where a deferred
            // Destroy is not allowed.
            NGUITools.DestroyImmediate(soldier);
            soldier = obj;
            type = new_type;
        }
    }
}
