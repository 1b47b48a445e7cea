using UnityEngine;
using System.Collections.Generic;

namespace Planet
{
    /// <summary>
    /// Fog of war of the world globe. It sits on the WorldPlanet object and paints texture0 (in the
    /// globe's UV space) from its revealers: an active revealer lights the pixels of its tile
    /// (HexTile.indexesAtTexture2D) in green when the tile is open, and in red when it is a selected
    /// region. The cloud shell sinks where the texture is green (WorldCloud.UpdateFogHeight).
    /// </summary>
    public class PlanetFowSystem : MonoBehaviour
    {
        public class Revealer
        {
            public int index;
            public bool isActive;
            public bool region;
        }

        private static PlanetFowSystem mInstance;
        /// <summary>
        /// Tiles outlive the scene (WorldPlanet keeps them in a static), and so do their revealers.
        /// </summary>
        private static List<Revealer> mRevealers = new List<Revealer>();
        private static bool mDirty;

        public int textureSize = 512;
        /// <summary>
        /// Area of the globe the camera may look at, as (xMin, width, yMin, height) in UV.
        /// </summary>
        public Vector4 fogRect;
        public Texture2D texture0;
        public bool debug;

        private WorldPlanet mPlanet;
        private WorldCloud mCloud;

        public static PlanetFowSystem GetSceneFow()
        {
            return mInstance;
        }

        void Awake()
        {
            mInstance = this;
            // Open revealers are made again by WorldPlanetUtil.Init on every load; selection
            // revealers stay with their tiles and are reused.
            mRevealers.RemoveAll(r => !r.region);
        }

        void OnDestroy()
        {
            if (mInstance == this)
            {
                mInstance = null;
            }
        }

        public void Init()
        {
            mPlanet = GetComponent<WorldPlanet>();
            texture0 = new Texture2D(textureSize, textureSize);
            mCloud = FindObjectOfType<WorldCloud>();
            if (mCloud != null)
            {
                mCloud.CreateMesh();
            }
            Redraw();
        }

        public bool isInFowRect(Vector2 uv)
        {
            return uv.x >= fogRect.x && uv.x <= fogRect.x + fogRect.y
                && uv.y >= fogRect.z && uv.y <= fogRect.z + fogRect.w;
        }

        public static void InvalidateFow()
        {
            mDirty = true;
        }

        public static Revealer CreateRevealer()
        {
            Revealer r = new Revealer();
            mRevealers.Add(r);
            mDirty = true;
            return r;
        }

        public static void DeleteRevealer(Revealer r)
        {
            mRevealers.Remove(r);
            mDirty = true;
        }

        void LateUpdate()
        {
            if (mDirty && texture0 != null)
            {
                Redraw();
            }
        }

        private void Redraw()
        {
            mDirty = false;
            Color[] pixels = new Color[textureSize * textureSize];
            foreach (Revealer r in mRevealers)
            {
                if (!r.isActive || !mPlanet.IsIndexValid(r.index))
                {
                    continue;
                }
                List<int> indexes = mPlanet.Planet.Hexes[r.index].indexesAtTexture2D;
                if (indexes == null)
                {
                    continue;
                }
                foreach (int i in indexes)
                {
                    if (r.region)
                    {
                        pixels[i].r = 1f;
                    }
                    else
                    {
                        pixels[i].g = 1f;
                    }
                }
            }
            texture0.SetPixels(pixels);
            texture0.Apply();
            if (debug)
            {
                LogDebug.Log("PlanetFowSystem redraw: " + mRevealers.Count + " revealers");
            }
            if (mCloud != null)
            {
                mCloud.UpdateFogHeight();
            }
        }
    }
}
