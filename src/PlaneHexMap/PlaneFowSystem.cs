using UnityEngine;
using HoneyComb;

namespace PlaneHexMap
{
    /// <summary>
    /// Fog of war of the battle map, per hex: visible is what the player's units see now, explored
    /// what they have ever seen. Lives on the battle controller's object.
    /// </summary>
    public class PlaneFowSystem : MonoBehaviour
    {
        protected static PlaneFowSystem instance;

        private bool[] mVisible = new bool[0];
        private bool[] mExplored = new bool[0];

        public static PlaneFowSystem GetInstance()
        {
            return instance;
        }

        void Awake()
        {
            instance = this;
        }

        void OnDestroy()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        public bool IsVisible(int idx)
        {
            Fit();
            return idx >= 0 && idx < mVisible.Length && mVisible[idx];
        }

        /// <summary>
        /// Asked by a ground position (x, z).
        /// </summary>
        public bool IsExplored(Vector3 pos)
        {
            Fit();
            int idx = WorldCoordUtil.GetBelongsIdx(new Vector2(pos.x, pos.z));
            return idx >= 0 && idx < mExplored.Length && mExplored[idx];
        }

        /// <summary>
        /// Covers the whole map again, or opens all of it.
        /// </summary>
        public void Reset(bool open)
        {
            Fit();
            for (int i = 0; i < mVisible.Length; ++i)
            {
                mVisible[i] = open;
                mExplored[i] = open;
            }
        }

        /// <summary>
        /// Shows or hides every hex within los of idx; a shown hex is explored for good.
        /// </summary>
        public void UpdateLos(int idx, int los, bool isVisible)
        {
            Fit();
            foreach (int id in WorldRegionUtil.GetRegionLos(idx, los))
            {
                mVisible[id] = isVisible;
                if (isVisible)
                {
                    mExplored[id] = true;
                }
            }
        }

        /// <summary>
        /// Marks the hexes within los of a ground position as explored (a revealer passing by).
        /// </summary>
        public void Explore(Vector3 pos, int los)
        {
            Fit();
            int idx = WorldCoordUtil.GetBelongsIdx(new Vector2(pos.x, pos.z));
            foreach (int id in WorldRegionUtil.GetRegionLos(idx, los))
            {
                mExplored[id] = true;
            }
        }

        // The tables follow the current map; a new map starts covered.
        void Fit()
        {
            HexGraphSparse graph = World.GetInstance().graph;
            int count = graph != null ? graph.NumNodes() : 0;
            if (mVisible.Length != count)
            {
                mVisible = new bool[count];
                mExplored = new bool[count];
            }
        }
    }
}
