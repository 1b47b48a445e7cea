/*
 * Keeps a wall piece registered by hex cell: it registers on its first physics step, reports each
 * change of cell, and unregisters when disabled.
 */
using UnityEngine;
using HoneyComb;

namespace Construction
{
    public class Wall : MonoBehaviour
    {
        public HoneyComb.Vector2i pos;
        Transform self;
        public bool init;
        /// <summary>
        /// The first FixedUpdate replaces pos with the computed cell before registering.
        /// </summary>
        public void Init(HoneyComb.Vector2i pos)
        {
            this.pos = pos;
        }


        void Awake()
        {
            self = transform;
        }

        void FixedUpdate()
        {

            if (!init)
            {
                pos = HexCoordinates.GetHexCoordAt(self.position).ToVector2i();
                WallEdgeManager.Instance.CreateWall(this);
                init = true;
            }
            Vector2i hex_pos = HexCoordinates.GetHexCoordAt(self.position).ToVector2i();

            if (pos != hex_pos)
            {
                WallEdgeManager.Instance.ChangWallPos(this, pos, hex_pos);
            }
        }

        /// <summary>
        /// Clearing init makes the next enable register the wall again.
        /// </summary>
        public void OnDisable()
        {
            init = false;
            WallEdgeManager.Instance.DestroyWall(this);
        }
    }
}
