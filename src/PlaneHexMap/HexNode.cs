using UnityEngine;
using HoneyComb;

namespace PlaneHexMap {
    /// <summary>
    /// A hex of the battle map: its cube position, centre on the map plane, terrain and the tile
    /// object standing on it.
    /// </summary>
    public class HexNode : GraphNode {
        public Vector3i position;
        public int terrainObjectID;
        public Transform terrainObject;
        /// <summary>
        /// Set when the tile comes from a map template rather than from the server's objects.
        /// </summary>
        public bool terrainObjectCreateByTemp;
        public float rotateY;

        protected terrain_type mTerrainType;
        protected Vector2 mWorldPos;

        public HexNode(int idx) : base(idx) {
        }

        public terrain_type terrainType() {
            return mTerrainType;
        }

        public void setTerrainType(terrain_type type) {
            mTerrainType = type;
        }

        public void setPos(Vector2 pos) {
            mWorldPos = pos;
        }

        public Vector2 GetWorldPos() {
            return mWorldPos;
        }

        /// <summary>
        /// A building base covers the tile: its landform (trees, rocks) is hidden until
        /// UnBaseType.
        /// </summary>
        public void BaseType() {
            SetLandformActive(false);
        }

        public void UnBaseType() {
            SetLandformActive(true);
        }

        void SetLandformActive(bool active) {
            if (terrainObject == null) {
                return;
            }
            Transform landform = terrainObject.FindChild("landform");
            if (landform != null) {
                landform.gameObject.SetActive(active);
            }
        }
    }
}
