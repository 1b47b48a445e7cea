/*
 * Holds a hex cell's shared geometry settings and its per-cell terrain sampling. The static
 * orientation and radius produce three direction vectors, 120 degrees apart, which are computed
 * lazily and recomputed whenever either setting changes. Each cell stores its cube position, and
 * setting it places a square texture rectangle around the cell's world location. The diffuse,
 * mixer and height getters convert a world point to texture UV through GetTextureUV. They then
 * bilinearly sample the textures of the cell's HCTerrainDef, so def must be set before they are
 * used.
 */
using UnityEngine;

namespace HoneyComb
{
    public partial class Hex
    {
        //---Static Member---
        protected static Hex.Orientation oriType = Hex.Orientation.Horizontal;
        protected static float radius = 0.5f;
        //Attention: [NotUseInBusiness]textureRadius is a var just for human to see world position!!not use in business!!!
        protected static float textureRadius = TextureScale * radius;

        protected static Vector2 xDir;
        protected static Vector2 yDir;
        protected static Vector2 zDir;

        private static bool dirInitialized = false;
        //---end---

        //---Static Function---
        public static Hex.Orientation OriType { get { return oriType; } set { oriType = value; InitializeDirections(); } }
        /// <summary>
        /// Setting the radius also refreshes TextureRadius. Cells whose Position was set earlier
        /// keep their old texture rectangle.
        /// </summary>
        public static float Radius { get { return radius; } set { radius = value; InitializeDirections(); TextureRadius = TextureScale * radius; } }
        public static float TextureScale { get { return 1.6f; } }
        public static float TextureRadius { get { return textureRadius; } set { textureRadius = value; } }
        public static Vector2 XDir
        {
            get
            {
                if (!dirInitialized) { InitializeDirections(); }
                return xDir;
            }
        }
        public static Vector2 YDir
        {
            get
            {
                if (!dirInitialized) { InitializeDirections(); }
                return yDir;
            }
        }
        public static Vector2 ZDir
        {
            get
            {
                if (!dirInitialized) { InitializeDirections(); }
                return zDir;
            }
        }

        private static void InitializeDirections()
        {
            // Horizontal tilts the base axis by -30 degrees. With radius 0.5, xDir is about
            // (0.433, -0.25); with Vertical it is (0.5, 0). yDir and zDir are xDir turned 120 and
            // 240 degrees, so the three vectors add up to zero.
            Quaternion orientationRotation = Quaternion.Euler(0f, 0f, OriType == Hex.Orientation.Horizontal ? -30 : 0);
            Quaternion rotation120 = Quaternion.Euler(0f, 0f, 120f);
            Quaternion rotation240 = Quaternion.Euler(0f, 0f, 240f);

            // The Vector3 results are stored as Vector2, which drops z.
            xDir = orientationRotation * new Vector3(Radius, 0f, 0f);
            yDir = rotation120 * xDir;
            zDir = rotation240 * xDir;
            dirInitialized = true;
        }
        //---end---

        //---Hex Member---
        protected Vector3i position;

        protected Rect textureWorldRect;//worldPos <-> textureUV
        protected Rect textureChunkRect;//chunk<->textureUV

        public HCTerrainDef def;

        public float renderQueue;
        public float rotateAngle;
        //---end---

        //---Hex Function---
        public Hex()
        {
            // Each cell gets a random render queue value in [0, 1] and a random rotation in [0,
            // 360].
            renderQueue = UnityEngine.Random.Range(0, 1f);
            rotateAngle = UnityEngine.Random.Range(0f, 360f);
        }

        public Vector3i Position { get { return position; } set { position = value; InitializeRect(); } }

        void InitializeRect()
        {
            Vector2 worldLoc = HexCoordinates.HexToWorld(Position);
            // Builds a square of side 2 × textureRadius centred on the cell. At world (1, 2) with
            // textureRadius 0.8, this gives x 0.2, y 1.2 and size 1.6.
            textureWorldRect = new Rect(worldLoc.x - textureRadius, worldLoc.y - textureRadius, 2 * textureRadius, 2 * textureRadius);
        }

        public Vector2 GetWorldPosition()
        {
            return HexCoordinates.HexToWorld(Position);
        }

        /// <summary>
        /// When the UV lookup fails, this returns false and leaves the colour white.
        /// </summary>
        public bool GetDiffuse(Vector2 worldPos, out Color color)
        {
            color = UnityEngine.Color.white;
            Vector2 textureUV;
            if (!GetTextureUV(worldPos, out textureUV))
            {
                return false;
            }
            color = def.diffuse.GetPixelBilinear(textureUV.x, textureUV.y);
            return true;
        }

        public bool GetMixer(Vector2 worldPos, out Color color)
        {
            color = UnityEngine.Color.white;
            Vector2 textureUV;
            if (!GetTextureUV(worldPos, out textureUV))
            {
                return false;
            }
            color = def.mixer.GetPixelBilinear(textureUV.x, textureUV.y);
            return true;
        }

        public bool GetHeight(Vector2 worldPos, out float height)
        {
            height = 0f;
            Vector2 textureUV;
            if (!GetTextureUV(worldPos, out textureUV))
            {
                return false;
            }
            float textureHeight = def.height.GetPixelBilinear(textureUV.x, textureUV.y).r;
            height = CalcHeight(textureHeight);
            return true;
        }
        /// <summary>
        /// Checks the UV once up front, then each getter repeats the lookup. On failure the
        /// returned Render keeps height 0 and black colours.
        /// </summary>
        public bool GetRender(Vector2 worldPos, out Render render)
        {
            render = new Render();
            Vector2 textureUV;
            if (!GetTextureUV(worldPos, out textureUV))
            {
                return false;
            }
            GetDiffuse(worldPos, out render.diffuse);
            GetMixer(worldPos, out render.mixer);
            GetHeight(worldPos, out render.height);
            return true;
        }

        /// <summary>
        /// Maps the red channel from [0, 1] to [-0.8, 0.8], so 0.5 gives 0 and 1 gives 0.8.
        /// </summary>
        public static float CalcHeight(float textureHeight)
        {
            return ( textureHeight - 0.5f ) * 1.6f;
        }

        /// <summary>
        /// Returns false when no terrain definition is assigned or when the point lies outside the
        /// cell's texture rectangle.
        /// </summary>
        public bool TextureContains(Vector2 worldPos)
        {
            if (def == null ||
                !textureWorldRect.Contains(worldPos))
            {
                return false;
            }
            return true;
        }

        public enum Orientation
        {
            Horizontal,
            Vertical
        }

        public class Render
        {
            public float height = 0;
            public Color diffuse = UnityEngine.Color.black;
            public Color mixer = UnityEngine.Color.black;
        }
        //---end---
    }// endof Hex
}//endof HoneyComb
