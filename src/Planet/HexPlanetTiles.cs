/*
 * Builds the tile-level parts of a hex planet. A water variant turns the base planet's Tris and
 * Hexes into a mesh with one unshared vertex per triangle corner and spherical UVs. A tile record
 * holds position, texture-space polygon and fog-of-war revealers, and triangles refer to tiles by
 * index into Hexes. Island tiles keep foreground prefabs keyed by asset path: they are
 * instantiated while no Island object is assigned and destroyed when one is.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using LitJson;

namespace Planet
{
    public class HexPlanetWater : HexPlanet
    {
        public HexPlanetWater()
            : base()
        {

        }

        /// <summary>
        /// Emits three vertices per non-null triangle in A, B, C order, so the index list is simply
        /// 0,1,2,3,… counted by t rather than i. Normals are the tiles' radial unit directions.
        /// </summary>
        public override void CreateMesh_Vertices_Normals_Triangles(ref Mesh mesh,bool bFront = true )
        {

            var verts = new List<Vector3>();
            var normals = new List<Vector3>();
            var trs = new List<int>();

            // t counts only the triangles actually written, so null entries leave no gap: for Tris
            // [T0, null, T2], t ends at 2 and the indices run 0 to 5.
            for (int i = 0, t = 0; i < Tris.Count; i++)
            {
                var ti = Tris[i];
                if (ti == null)
                    continue;

                verts.Add(Hexes[Tris[i].PointA].position);
                normals.Add(Hexes[Tris[i].PointA].normalize);
                trs.Add((3 * t) + 0);


                verts.Add(Hexes[Tris[i].PointB].position);
                normals.Add(Hexes[Tris[i].PointB].normalize);
                trs.Add((3 * t) + 1);


                verts.Add(Hexes[Tris[i].PointC].position);
                normals.Add(Hexes[Tris[i].PointC].normalize);
                trs.Add((3 * t) + 2);
                t++;
            }




            mesh.vertices = verts.ToArray();
            mesh.normals = normals.ToArray();
            mesh.triangles = trs.ToArray();

        }
        /// <summary>
        /// Must skip nulls and keep the A, B, C order exactly as the vertex pass does, so that
        /// uv[k] matches vertex k; the UVs are computed in A, C, B order but added as A, B, C.
        /// </summary>
        public override void CreateMesh_UVs(ref Mesh mesh, bool bFront = true)
        {
            
            var uvs = new List<Vector2>();

            for (int i = 0,t=0; i < Tris.Count; i++)
            {
                var ti = Tris[i];
                if (ti == null)
                    continue;

                int ndx0 = Tris[i].PointA;
                int ndx2 = Tris[i].PointC;
                int ndx1 = Tris[i].PointB;

                Vector2 uv0 = CreateMesh_UVs_UV(ndx0);
                Vector2 uv2 = CreateMesh_UVs_UV(ndx2);
                Vector2 uv1 = CreateMesh_UVs_UV(ndx1);


                uvs.Add(uv0);
                uvs.Add(uv1);
                uvs.Add(uv2);
                t++;
            }




            mesh.uv = uvs.ToArray();
            
        }

        protected Vector2 CreateMesh_UVs_UV(int ndx)
        {
            Vector3 p = Hexes[ndx].position;
            return getUV(p);
        }

        /// <summary>
        /// Maps a direction to longitude and latitude. For example, (1,0,0) gives u 0.5 and v 0.5,
        /// (-1,0,0) gives u 1, and (0,1,0) gives v 0.5 - (π/2)/π = 0.
        /// </summary>
        public Vector2 getUV(Vector3 p)
        {
            p.Normalize();
            float u = 0.5f + Mathf.Atan2(p.z, p.x) / (2 * Mathf.PI);
            float v = 0.5f - Mathf.Asin(p.y) / (Mathf.PI);
            return new Vector2(u, v);
        }
    }
    /// <summary>
    /// One planet cell: id is its index in the owner's Hexes, and normalize is the unit direction
    /// of position. The texture polygon and rect feed Reveal, and the revealers are tied to id.
    /// </summary>
    public class HexTile
    {

        public int id;
        public HexPlanet Owner;
        public Vector3 position;
        public Vector3 normalize;
        public PlanetTerrain terrain;

        public List<Vector3> poly;
        public List<int> neighbors;

        public List<HexTri> tris = new List<HexTri>();

        public List<Vector2> polyAtTexture2D;
        public Rect rectAtTexture2D;
        public List<int> indexesAtTexture2D;

        public PlanetFowSystem.Revealer mOpenRevealer;
        public PlanetFowSystem.Revealer mSelRevealer;
        public HexTile(HexPlanet owner, int idx, Vector3 p)
        {
            id = idx;
            Owner = owner;
            position = p;
            normalize = p.normalized;
            terrain = PlanetTerrain.None;
        }


        /// <summary>
        /// Scans every integer pixel of rectAtTexture2D with inclusive bounds. It keeps the linear
        /// index of each pixel whose unwrapped (x, y) lies inside polyAtTexture2D, so the polygon
        /// may extend past the texture edge.
        /// </summary>
        public void Reveal(int textureSize)
        {

            indexesAtTexture2D = new List<int>();

            int xMin = (int)rectAtTexture2D.xMin;
            int xMax = (int)rectAtTexture2D.xMax;

            int yMin = (int)rectAtTexture2D.yMin;
            int yMax = (int)rectAtTexture2D.yMax;

            for (int x = xMin; x <= xMax; x++)
            {
                for (int y = yMin; y <= yMax; y++)
                {
                    int valueX = x;
                    int valueY = y;
                    // Coordinates outside [0, textureSize) are shifted by one texture size for the
                    // index only: with textureSize 256, x -1 and y 3 give 255 + 3*256 = 1023.
                    if (x < 0)
                    {
                        valueX += textureSize;
                    }
                    if (y < 0)
                    {
                        valueY += textureSize;
                    }
                    if (x >= textureSize)
                    {
                        valueX -= textureSize;
                    }

                    if (y >= textureSize)
                    {
                        valueY -= textureSize;
                    }

                    int index = valueX + valueY * textureSize;
                    if (HexMapUtil.IntersectPolygon(polyAtTexture2D, new Vector2(x, y)))
                    {
                        indexesAtTexture2D.Add(index);
                    }
                }
            }


        }


        /// <summary>
        /// True creates a new active revealer bound to this tile's id; false passes the current one
        /// to DeleteRevealer and clears the field.
        /// </summary>
        public bool openRevealer
        {
            set
            {
                if (value)
                {
                    mOpenRevealer = PlanetFowSystem.CreateRevealer();
                    mOpenRevealer.index = id;
                    mOpenRevealer.isActive = true;
                }
                else
                {
                    PlanetFowSystem.DeleteRevealer(mOpenRevealer);
                    mOpenRevealer = null;
                }
            }
        }

        /// <summary>
        /// The selection revealer is created once and flagged as a region; after that, only
        /// isActive is toggled. Setting false before any true only logs.
        /// </summary>
        public bool selRevealer
        {
            set
            {
                if (value)
                {
                    if (mSelRevealer == null)
                    {
                        mSelRevealer = PlanetFowSystem.CreateRevealer();
                        mSelRevealer.index = id;
                        mSelRevealer.isActive = true;
                        mSelRevealer.region = true;
                    }
                    else
                    {
                        mSelRevealer.isActive = true;
                    }
                }
                else
                {
                    if (mSelRevealer == null)
                    {
                        Debug.Log("mSelRevealer is Null");
                    }
                    else
                    {
                        mSelRevealer.isActive = false;
                    }
                }
            }
        }

    }
    /// <summary>
    /// A triangle over three tile indices into the owner's Hexes. JsonIgnore keeps owner,
    /// NextSubTileIndex and Angle out of LitJson output, so only the index fields round-trip.
    /// </summary>
    public class HexTri : IComparable<HexTri>
    {
        [JsonIgnore]
        private HexPlanet owner;

        public int Index;
        public int PointA;
        public int PointB;
        public int PointC;

        public int TriAB;
        public int TriBC;
        public int TriCA;

        [JsonIgnore]
        public int NextSubTileIndex;

      

        [JsonIgnore]
        public float Angle;
        public HexTri(HexPlanet owner, int index, int a, int b, int c)
        {
            this.owner = owner;
            Index = index;
            PointA = a;
            PointB = b;
            PointC = c;

        }
        /// <summary>
        /// Compares the three points in order, so a rotated order such as (B, C, A) counts as
        /// different.
        /// </summary>
        public bool isEqual(HexTri ti)
        {
            if (ti.PointA == PointA && ti.PointB == PointB && ti.PointC == PointC )
                return true;
            return false;
            
        }
        /// <summary>
        /// Orders by Angle ascending, so sorting a list of HexTri sorts it by Angle; equal angles
        /// compare as 0.
        /// </summary>
        public int CompareTo(HexTri other)
        {
            if (Angle > other.Angle)
                return 1;
            if (Angle < other.Angle)
                return -1;
            return 0;
        }
        /// <summary>
        /// Returns the centroid of the three tile positions and only reads the list: (0,0,0),
        /// (3,0,0) and (0,3,0) give (1,1,0).
        /// </summary>
        public Vector3 getCenter(ref List<HexTile> hexes)
        {
            Vector3 c = hexes[PointA].position;
            Vector3 c2 = new Vector3(c.x, c.y, c.z);
            c2 += hexes[PointB].position;
            c2 += hexes[PointC].position;
            c2 /= 3.0f;
            return c2;
        }
    }
    public class PlanetIslandTile : HexTile
    {



        public int OwnFog = -1;
        public GameObject gameObject;
        /// <summary>
        /// Keys are asset paths without ".prefab"; a null value means the entry is currently not
        /// instantiated, and entries stay in the map while hidden.
        /// </summary>
        public Dictionary<string, GameObject> Forground = new Dictionary<string, GameObject>();
        string terrainName = string.Empty;

        public Mesh cacheMesh;
        public Transform forgroundParent;


        public List<GameObject> trees = new List<GameObject>();
        private GameObject _Island;
        public PlanetIslandTile(HexPlanet owner, int idx, Vector3 p)
            : base(owner, idx, p)
        {

        }
        public string TerrainName
        {
            get
            {
                return terrainName;
            }
            set
            {
                if (terrainName != value)
                {
                    terrainName = value;
                }
            }
        }
        /// <summary>
        /// Assigning an Island refreshes the foreground: a non-null Island hides it, and null shows
        /// it again.
        /// </summary>
        public GameObject Island
        {
            get{

                return _Island;
            }
            set {
                _Island =value;
                RefrashForground();

            }
        }
        public bool fogIsOpen = false;
        /// <summary>
        /// RefrashForground does not read fogIsOpen, so visibility still follows Island alone.
        /// </summary>
        public void OpenFog()
        {
            fogIsOpen = true;
            RefrashForground();
        }
        public void RefrashForground()
        {
            if (Island != null)
            {
                SetForgroundVisible(false);
            }
            else
            {
                SetForgroundVisible(true);
            }
        }
        public void SetForgroundVisible(bool visible)
        {
            // The keys are copied first because the loop writes Forground[key], and writing
            // through the indexer while enumerating Keys can invalidate the enumerator.
            var keys = Forground.Keys.ToList();
            foreach (var key in keys)
            {
                if (visible)
                {
                    if (Forground[key] == null)
                    {
                        // If the prefab is missing, the entry stays null, so the next show retries
                        // the load.
                        var pathObj = Asset.Get<GameObject>(key + ".prefab");
                        if (pathObj == null)
                        {
                            Debug.LogError("Path Res Not Find:" + key);
                            continue;
                        }
                        var forgroundObj = UnityEngine.Object.Instantiate(pathObj) as GameObject;
                        // The object is left unparented when World_Map_Template.GetGridID(id) is
                        // above 0 and goes under forgroundParent otherwise; it is then placed at
                        // the surface with its up along the tile's outward direction.
                        forgroundObj.transform.parent = World_Map_Template.GetGridID(this.id)>0 ?null: forgroundParent;
                        forgroundObj.transform.position = GetSurfacePostion();
                        forgroundObj.transform.up = this.normalize;
                        Forground[key] = forgroundObj;
                        // Keys matched by IsPathYiji are moved to the scene root and get an
                        // operation panel from WorldOpManager.
                        if (IsPathYiji(key) == true)
                        {
                            forgroundObj.transform.parent = null;
                            var op = WorldOpManager.Instance.CreateOpPanel(forgroundObj, WorldOpManager.Op_type.ToBeExpacted);
                        }
                    }
                }
                else
                {
                    if (Forground[key] != null)
                    {
                        // Destroys the object at once and nulls the slot so that a later show
                        // instantiates it again.
                        UnityEngine.Object.DestroyImmediate(Forground[key]);
                        Forground[key] = null;
                    }
                }

            }
        }

        /// <summary>
        /// A case-sensitive substring match against six fixed fragments; any single hit returns
        /// true.
        /// </summary>
        public bool IsPathYiji(string path)
        {
            if (path.Contains("jinzita") || path.Contains("yiji") || path.Contains("shishenrenmianxiang") ||
               path.Contains("jingjichang") || path.Contains("teluoyimuma") || path.Contains("diaoxiang"))
                return true;
            return false;
        }

        public bool IsMountainPath(string path)
        {
            return path.Contains("shanmai");
        }

        public bool IsWaterPath(string path)
        {
            return path.Contains("hupo");
        }

        /// <summary>
        /// Returns the tile radius plus the terrain offset along normalize: a name containing
        /// "hupo" gets -0.32 + 0.2 = -0.12, so a position of magnitude 10 yields 9.88.
        /// </summary>
        public Vector3 GetSurfacePostion()
        {
            float offset = GetTerrainRadiusOffset(TerrainName);

            if (terrainName.Contains("hupo"))
            {
                offset += 0.2f;
            }

            return normalize * (position.magnitude + offset);
        }

        /// <summary>
        /// Checks run in order, so a name containing both "hupo" and "zhaoze" gets -0.32; "shazi"
        /// and "shamo" return 0, the same as the default.
        /// </summary>
        public static float GetTerrainRadiusOffset(string terrainName)
        {
            if (terrainName.Contains("hupo"))
            {
                return -0.32f;
            }
            if (terrainName.Contains("shazi") || terrainName.Contains("shamo"))
            {
                
                return 0f;
            }
            if (terrainName.Contains("zhaoze"))
            {
                return -0.08f;
            }

            return 0f;
        }

        public void SetIsland(GameObject obj)
        {
            // Deactivates each tree object.
            foreach (GameObject o in trees)
            {  
                o.SetActive(false); 
            }
        }
    }

}
