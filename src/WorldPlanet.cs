/*
 * Builds and manages a Unity planet made of hex tiles and places island objects on it. Start reads
 * the home tile from the world map config, then loads tile geometry from a JSON resource into a
 * static planet, or generates it procedurally if the file is missing or does not match. Create
 * attaches terrain names and foreground entries from config, and Init places islands from
 * DataManager, applies fog texture data and replays a pending island change. The context-menu
 * methods rebuild the planet in the editor and save the tile and fog JSON files that the runtime
 * loaders read back. Islands are tracked in mIslands by planet tile index, so every create path
 * first deletes the old object at that index.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using HoneyComb;
using System.Text;
using LitJson;
using System.IO;

public class WorldPlanet : MonoBehaviour
{
    /// <summary>
    /// Static, so the planet outlives this component and is shared by every instance.
    /// CreatePlanetByFile builds it only while it is null, but CreatePlanetInScene and
    /// CreateWorldWaterChunk replace it unconditionally.
    /// </summary>
    private static Planet.PlanetIsland mPlanet;
    public Planet.PlanetIsland Planet
    {
        get { return mPlanet; }
    }
    /// <summary>
    /// One tile record in the planet_tiles_tris JSON. SavePlanet fills p with the tile position,
    /// poly with its polygon and ns with GetNeighbors, and CreatePlanetByFile reads them back in
    /// that sense.
    /// </summary>
    public class PlanetTile
    {
        public int id;
        public Vector3 p;
        public List<Vector3> poly;
        public List<int> ns;
    }
    /// <summary>
    /// Triangle record that is part of PlanetData's JSON shape; SavePlanet writes the list empty
    /// and CreatePlanetByFile does not read it.
    /// </summary>
    public class PlanetTri
    {
        public int Index;
        public int PointA;
        public int PointB;
        public int PointC;
        public int TriAB;
        public int TriBC;
        public int TriCA;
    }
    /// <summary>
    /// Root of planet_tiles_tris. divide must equal WorldPlanetUtil's mPlanetDivide or the loader
    /// discards the file and generates the planet instead.
    /// </summary>
    public class PlanetData
    {
        public int divide;
        public List<PlanetTile> tiles;
        public List<PlanetTri> tris;
    }
    /// <summary>
    /// Copied from WorldPlanetUtil in Start and used only when CreatePlanetByFile first builds the
    /// static planet.
    /// </summary>
    private float fRadius;

    public float fPlanetRadius
    {
        get { return Planet.Radius; }
        // Setting the radius reprojects the tiles so positions stay on the new sphere; without
        // ProjectToSphere they would keep the old radius.
        set
        {
            Planet.Radius = value;
            Planet.ProjectToSphere();
        }
    }

    public UIAtlas atlasTerrain;
    public GameObject prefabHex;
    public GameObject prefabFogOpen;

    private Transform cacheTrans;
    public Transform hexRoot;
    public Transform buildRoot;
    public Transform treeRoot;
    public Transform fogopenRoot;

    /// <summary>
    /// Island objects keyed by planet tile index, not island id; CreateIsland adds to it and
    /// DeleteIsland and ClearIslands remove from it.
    /// </summary>
    public Dictionary<int,GameObject> mIslands = new Dictionary<int,GameObject>();


    // Use this for initialization
    void Start()
    {
        // The stopwatch only times the config scan for the log line below.
        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Reset();
        sw.Start();
        ConfigTable worldTable = GameConfig.GeneralConfig[ConfigTableName.World_Map_Template];
        foreach (KeyValuePair<string, ConfigRow> i in worldTable)
        {
            // The first row whose grid_type is 99 becomes the home tile; the loop breaks there, so
            // later such rows are ignored. If no row matches, mHomeID keeps its earlier value.
            if (int.Parse(i.Value[World_Map_Template.grid_type]) == 99)
            {
                WorldPlanetUtil.Instance().mHomeID = int.Parse(i.Value[World_Map_Template.id]);
                break;
            }
        }
        sw.Stop();
        LogDebug.Log("worldplanet start:" + sw.ElapsedMilliseconds);
        
        fRadius = WorldPlanetUtil.Instance().mPlanetRadius;
        cacheTrans = transform;

        // The planet must exist before Create, which indexes Planet.Hexes by config ids.
        CreatePlanetByFile();
        Create();
    }


    void CreateCloud()
    {
        // Builds a separate planet at the cloud radius purely to get positions and normals, then
        // drops one random cloud prefab on each of its tiles.
        Planet.PlanetIsland p = new Planet.PlanetIsland(atlasTerrain);
        float cloudRadius = WorldPlanetUtil.Instance().mCloudRadius;
        p.Radius = cloudRadius;
        p.Create(WorldPlanetUtil.Instance().mPlanetDivide);
        List<GameObject> clouds = new List<GameObject>();
        clouds.Add(Resources.Load("Prefab/WorldPlanet/Cloud1") as GameObject);
        clouds.Add(Resources.Load("Prefab/WorldPlanet/Cloud2") as GameObject);
        clouds.Add(Resources.Load("Prefab/WorldPlanet/Cloud3") as GameObject);
        foreach (Planet.HexTile i in p.Hexes)
        {
            // Random.Range with ints excludes the upper bound, so the index is always 0 to
            // Count-1.
            GameObject prefab = clouds[UnityEngine.Random.Range(0, clouds.Count)];
            GameObject cloud = (GameObject)GameObject.Instantiate(prefab);
            cloud.transform.position = i.position;
            cloud.transform.up = i.normalize;
        }
    }

    void CreatePlanetByFile() //从文件中初始化planet.hexes
    {
        // Returns early once the static planet exists, so the file is parsed once however many
        // times Start runs.
        if (mPlanet != null)
            return;
        mPlanet = new Planet.PlanetIsland(atlasTerrain);
        mPlanet.Radius = fRadius;

        TextAsset res = Resources.Load("Config/ConfigData/planet_tiles_tris") as TextAsset;
        // On a missing file or a divide mismatch the planet is generated with Create instead, so
        // the game still gets a full tile set; an error is logged either way.
        if (res == null)
        {
            mPlanet.Create(WorldPlanetUtil.Instance().mPlanetDivide);
            LogDebug.LogError("planet_tiles_tris file load failed!");
            return;
        }
        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Reset();
        sw.Start();
        PlanetData data = JsonMapper.ToObject<PlanetData>(res.text);
        sw.Stop();
        LogDebug.Log("To Joson:" + sw.ElapsedMilliseconds);
        if (data.divide != WorldPlanetUtil.Instance().mPlanetDivide)
        {
            mPlanet.Create(WorldPlanetUtil.Instance().mPlanetDivide);
            LogDebug.LogError("planet_tiles_tris 文件不匹配 divide:" + data.divide + " :" + WorldPlanetUtil.Instance().mPlanetDivide);
            return;
        }

        // The file holds only the tiles that SavePlanet kept, so ids can have gaps. Hexes is grown
        // with null slots until the id fits: with Count 3 and id 5, count is 5 - 3 + 1 = 3, three
        // nulls are added, Count becomes 6, and slot 5 is set. Untouched slots stay null, which
        // IsIndexValid checks.
        foreach (PlanetTile i in data.tiles)
        {
            Planet.PlanetIslandTile h = new Planet.PlanetIslandTile(mPlanet, i.id, i.p);
            h.poly = i.poly;
            h.neighbors = i.ns;
            if (mPlanet.Hexes.Count <= i.id)
            {
                int count = i.id - mPlanet.Hexes.Count + 1;
                for (int j = 0; j < count; ++j)
                    mPlanet.Hexes.Add(null);
            }
            mPlanet.Hexes[i.id] = h;
        }
    }
    /// <summary>
    /// Editor helper that generates the planet procedurally, builds the hex meshes and then the
    /// edge walls. CreateHexes must run first because it sets the TerrainName that CreateWaiqiang
    /// tests on neighbours.
    /// </summary>
    [ContextMenu("CreatePlanetInScene")]
    public void CreatePlanetInScene()
    {
        WorldPlanetUtil util = FindObjectOfType<WorldPlanetUtil>();
        cacheTrans = transform;
        mPlanet = new Planet.PlanetIsland(atlasTerrain);
        mPlanet.Radius = util.mPlanetRadius;
        mPlanet.Create(util.mPlanetDivide);
        CreateHexes();

        CreateWaiqiang();
    }

    /// <summary>
    /// Places a wall piece on every edge between a config tile whose show type lacks "hupo" and a
    /// neighbour whose TerrainName contains it, then merges all pieces with CombineTerrain.
    /// </summary>
    void CreateWaiqiang()
    {
        ConfigTable worldTable = GameConfig.GeneralConfig[ConfigTableName.World_Map_Template];

        // The wall prefab follows the tile's own show type: prefab_2, prefab_3 or prefab_4 on
        // matching substrings, otherwise prefab_1.
        GameObject prefab_1 = Asset.Get<GameObject>("Prefab/Terrain/planet_waiqiang_caodi.prefab");
        GameObject prefab_2 = Asset.Get<GameObject>("Prefab/Terrain/planet_waiqiang_shazi.prefab");
        GameObject prefab_3 = Asset.Get<GameObject>("Prefab/Terrain/planet_waiqiang_xuedi.prefab");
        GameObject prefab_4 = Asset.Get<GameObject>("Prefab/Terrain/planet_waiqiang_zhaoze.prefab");
        GameObject prefab_5 = Asset.Get<GameObject>("Prefab/WorldPlanet/PlanetZhaozeEff.prefab");
        
        // Reference length between two adjacent hex coordinates in world space; each wall's x
        // scale is the edge length divided by this, so a wall exactly that long keeps scale 1.
        float unit_len = Vector2.Distance(HexCoordinates.HexToWorld(new Vector3i(1, 0, 0)), HexCoordinates.HexToWorld(new Vector3i(1, 1, 0)));
        float offsetHeight = 0f;
        GameObject root = new GameObject("Waiqiang");
        Transform rootTran = root.transform;
        rootTran.transform.parent = transform;
        foreach (KeyValuePair<string, ConfigRow> i in worldTable)
        {
            string showType = i.Value[World_Map_Template.show_type];
            Planet.PlanetIslandTile tile = Planet.Hexes[int.Parse(i.Value[World_Map_Template.id])] as Planet.PlanetIslandTile;
            if (showType.Contains("hupo"))
                continue;
            // Neighbour indexes index Planet.Hexes directly, so each one must hold a
            // PlanetIslandTile for TerrainName to be read.
            List<int> neighbours = Planet.GetNeighbors(tile.id);
            for (int ii = 0; ii < neighbours.Count; ii++)
            {
                int nei = neighbours[ii];
                Planet.PlanetIslandTile other = Planet.Hexes[nei] as Planet.PlanetIslandTile;
                if (other.TerrainName.Contains("hupo"))
                {
                    // The two triangles shared by both tiles meet along their common edge, so
                    // their centres are that edge's end points and middle is its midpoint.
                    List<Planet.HexTri> sharedTiles = Planet.GetSharedEdgeTris(tile.id, other.id);
                    Vector3 ptA = sharedTiles[0].getCenter(ref Planet.Hexes);
                    Vector3 ptB = sharedTiles[1].getCenter(ref Planet.Hexes);
                    Vector3 middle = (ptA + ptB) / 2f;


                    GameObject prefab = prefab_1;
                    if (showType.Contains("shatan") || showType.Contains("shamo"))
                    {
                        prefab = prefab_2;
                    }
                    else if (showType.Contains("xuedi"))
                    {
                        prefab = prefab_3;
                    }
                    else if (showType.Contains("zhaoze"))
                    {
                        prefab = prefab_4;
                    }
                    GameObject obj = (GameObject)Instantiate(prefab);
                    obj.transform.parent = rootTran;
                    // offsetHeight is 0 here, so the wall sits at the edge midpoint; a positive
                    // value would push it outward along the sphere normal.
                    obj.transform.position = middle.normalized * (middle.magnitude + offsetHeight);

                    Vector3 normal = middle.normalized;
                    Vector3 ptAB = (ptB - ptA).normalized;
                    // cross is perpendicular to the edge and tangent to the sphere, so
                    // LookRotation faces the wall across the edge with the sphere normal as up.
                    Vector3 cross = Vector3.Cross(ptAB, normal);
                    Quaternion quat = Quaternion.LookRotation(cross, middle.normalized);
                    Vector3 crossB = (tile.position - middle).normalized;
                    // The sign shows which side of the edge the tile centre lies on; when negative
                    // the wall is turned 180 degrees about its up axis, so every wall faces the
                    // same way relative to the non-"hupo" tile.
                    if (Vector3.Dot(middle.normalized, Vector3.Cross(ptAB, crossB)) < 0)
                        quat *= Quaternion.AngleAxis(180, Vector3.up);

                    obj.transform.localRotation = quat;
                    obj.transform.localScale = new Vector3((ptA - ptB).magnitude / unit_len, 1f, 1f);
                }
            }
        }
        root.AddComponent<CombineTerrain>().Combine();
    }

    /// <summary>
    /// Sets each config tile's TerrainName and builds its mesh object under hexRoot; config ids
    /// must be valid indexes into Hexes.
    /// </summary>
    void CreateHexes()
    {
        ConfigTable worldTable = GameConfig.GeneralConfig[ConfigTableName.World_Map_Template];
        foreach (KeyValuePair<string, ConfigRow> i in worldTable)
        {
            string showType = i.Value[World_Map_Template.show_type];
            Planet.PlanetIslandTile tile = Planet.Hexes[int.Parse(i.Value[World_Map_Template.id])] as Planet.PlanetIslandTile;
            tile.TerrainName = showType;
            GameObject go = CreateHex(tile, global::Planet.PlanetIslandTile.GetTerrainRadiusOffset(showType), GetTerrainHeight(showType));
            if (go == null)
                continue;
            go.transform.parent = hexRoot;
        }
    }

    /// <summary>
    /// For each config row, records the tile's terrain name, the parent for foreground objects, and
    /// every foreground name from the row's JSON string array as a key with a null value. A
    /// repeated name simply sets the same key again.
    /// </summary>
    public void Create()
    {
        ConfigTable worldTable = GameConfig.GeneralConfig[ConfigTableName.World_Map_Template];
        foreach (KeyValuePair<string, ConfigRow> i in worldTable)
        {
            string showType = i.Value[World_Map_Template.show_type];
            Planet.PlanetIslandTile tile = Planet.Hexes[int.Parse(i.Value[World_Map_Template.id])] as Planet.PlanetIslandTile;
            tile.forgroundParent = treeRoot;
            tile.TerrainName = showType;
            List<string> prefabs = JsonMapper.ToObject<List<string>>(i.Value[World_Map_Template.forground]);
            foreach (string j in prefabs)
            {
                tile.Forground[j] = null;
            }
        }
    }

    /// <summary>
    /// Returns the same wall height of 0.3 for every terrain name.
    /// </summary>
    float GetTerrainHeight(string terrainName)
    {
        return 0.3f;
    }

    /// <summary>
    /// Builds a solid prism for one tile: a top cap at radius_offset and side walls down to
    /// radius_offset - height, as a mesh in the object's local space. Six triangles mean a hexagon;
    /// any other count takes the five-corner branch.
    /// </summary>
    public GameObject CreateHex(Planet.HexTile tile, float radius_offset, float height)
    {
        GameObject hex = (GameObject)Instantiate(prefabHex);
        hex.name = tile.id.ToString();
        List<Vector3> polyTop = Planet.GetPolygon(tile, radius_offset);
        List<Vector3> polyBottom = Planet.GetPolygon(tile, radius_offset - height);
        hex.transform.position = tile.position;
        Quaternion quat;
        // A hexagon faces from corner 3 to the opposite corner 0; a pentagon has no opposite
        // corner, so it faces from the midpoint of edge 2–3 to corner 0. The tile normal is up in
        // both cases.
        if (tile.tris.Count == 6)
            quat = Quaternion.LookRotation((polyTop[0] - polyTop[3]).normalized, tile.normalize);
        else
            quat = Quaternion.LookRotation((polyTop[0] - (polyTop[2] + polyTop[3]) / 2).normalized, tile.normalize);
        hex.transform.rotation = quat;
        // Position and rotation must be set before this, because the polygons are turned into
        // local coordinates with the object's world-to-local matrix.
        List<Vector3> tPolyTop = Transform(polyTop, hex.transform.worldToLocalMatrix);
        List<Vector3> tPolyBottom = Transform(polyBottom, hex.transform.worldToLocalMatrix);
        List<Vector3> vertex = new List<Vector3>();
        List<int> indexes = new List<int>();
        if (tile.tris.Count == 6)
        {
            vertex.Add(tPolyTop[0]);
            vertex.Add(tPolyTop[1]);
            vertex.Add(tPolyTop[2]);
            vertex.Add(tPolyTop[3]);
            vertex.Add(tPolyTop[4]);
            vertex.Add(tPolyTop[5]);
            // Four triangles fan across the six top corners to cover the cap.
            indexes.Add(0); indexes.Add(1); indexes.Add(5);
            indexes.Add(1); indexes.Add(2); indexes.Add(5);
            indexes.Add(2); indexes.Add(3); indexes.Add(4);
            indexes.Add(2); indexes.Add(4); indexes.Add(5);
            // One quad per edge from top corner to bottom corner, looping back from 5 to 0.
            CreateHexHeight(vertex, indexes, tPolyTop[0], tPolyBottom[0], tPolyBottom[1], tPolyTop[1]);
            CreateHexHeight(vertex, indexes, tPolyTop[1], tPolyBottom[1], tPolyBottom[2], tPolyTop[2]);
            CreateHexHeight(vertex, indexes, tPolyTop[2], tPolyBottom[2], tPolyBottom[3], tPolyTop[3]);
            CreateHexHeight(vertex, indexes, tPolyTop[3], tPolyBottom[3], tPolyBottom[4], tPolyTop[4]);
            CreateHexHeight(vertex, indexes, tPolyTop[4], tPolyBottom[4], tPolyBottom[5], tPolyTop[5]);
            CreateHexHeight(vertex, indexes, tPolyTop[5], tPolyBottom[5], tPolyBottom[0], tPolyTop[0]);
        }
        else
        {
            vertex.Add(tPolyTop[0]);
            vertex.Add(tPolyTop[1]);
            vertex.Add(tPolyTop[2]);
            vertex.Add(tPolyTop[3]);
            vertex.Add(tPolyTop[4]);
            // The pentagon gets a sixth point at the midpoint of edge 3–4, so that edge becomes
            // two wall quads and the side loop has six quads like a hexagon.
            vertex.Add((tPolyTop[3] + tPolyTop[4]) / 2);//[5]
            indexes.Add(0); indexes.Add(1); indexes.Add(4);
            indexes.Add(1); indexes.Add(2); indexes.Add(4);
            indexes.Add(2); indexes.Add(3); indexes.Add(4);
            indexes.Add(3); indexes.Add(5); indexes.Add(4);
            CreateHexHeight(vertex, indexes, tPolyTop[0], tPolyBottom[0], tPolyBottom[1], tPolyTop[1]);
            CreateHexHeight(vertex, indexes, tPolyTop[1], tPolyBottom[1], tPolyBottom[2], tPolyTop[2]);
            CreateHexHeight(vertex, indexes, tPolyTop[2], tPolyBottom[2], tPolyBottom[3], tPolyTop[3]);
            CreateHexHeight(vertex, indexes, tPolyTop[3], tPolyBottom[3], tPolyBottom[4], tPolyTop[4]);
            CreateHexHeight(vertex, indexes, tPolyTop[4], tPolyBottom[4], (tPolyBottom[3] + tPolyBottom[4]) / 2, (tPolyTop[3] + tPolyTop[4]) / 2);
            CreateHexHeight(vertex, indexes, (tPolyTop[3] + tPolyTop[4]) / 2, (tPolyBottom[3] + tPolyBottom[4]) / 2, tPolyBottom[0], tPolyTop[0]);
        }

        // Walls get their own vertex copies, so RecalculateNormals does not average normals
        // between the cap and the walls.
        Mesh collidMesh = new Mesh();
        collidMesh.vertices = vertex.ToArray();
        collidMesh.triangles = indexes.ToArray();
        collidMesh.RecalculateNormals();
        hex.GetComponent<MeshFilter>().sharedMesh = collidMesh;
        // The tile is cast to PlanetIslandTile to store the object and mesh on it; the cast result
        // is used without a null check.
        Planet.PlanetIslandTile pt = tile as Planet.PlanetIslandTile;
        pt.gameObject = hex;
        pt.cacheMesh = collidMesh;
        return hex;
    }

    /// <summary>
    /// Appends four corners and two triangles (0,1,2) and (0,2,3) relative to the current vertex
    /// count, giving one quad whose indexes stay correct however many vertices came before.
    /// </summary>
    void CreateHexHeight(List<Vector3> vertexs, List<int> indexs, Vector3 pos0, Vector3 pos1, Vector3 pos2, Vector3 pos3)
    {
        int index = vertexs.Count;
        vertexs.Add(pos0);
        vertexs.Add(pos1);
        vertexs.Add(pos2);
        vertexs.Add(pos3);
        indexs.Add(index);
        indexs.Add(index + 1);
        indexs.Add(index + 2);
        indexs.Add(index);
        indexs.Add(index + 2);
        indexs.Add(index + 3);
    }

    /// <summary>
    /// Returns a new list with every point transformed by the matrix; the input list is not
    /// changed.
    /// </summary>
    List<Vector3> Transform(List<Vector3> input, Matrix4x4 matrix)
    {
        List<Vector3> output = new List<Vector3>();
        for (int i = 0; i < input.Count; ++i)
            output.Add(matrix.MultiplyPoint3x4(input[i]));
        return output;
    }

    /// <summary>
    /// Polls every physics step until ShowHomeUnderAttack has fired once.
    /// </summary>
    void FixedUpdate()
    {
        if (!_HasShowUnderAttack)
        {
            ShowHomeUnderAttack();
        }
    }

    private bool _HasShowUnderAttack;

    /// <summary>
    /// During a guide whose TaskID is in 200600–201000, loads the unit prefabs and spawns
    /// coutList[i] copies of pathList[i], initialised with nrList[i] and the home tile. The flag is
    /// set before loading, so the spawn happens at most once.
    /// </summary>
    public void ShowHomeUnderAttack()
    {
        if (Guide.GuideManager.Instance.IsInGuiding())
        {
            Guide.Guide guide = Guide.GuideManager.Instance.GetCurGuide();
            if (guide.TaskID >= 200600u && guide.TaskID <= 201000u)
            {
                _HasShowUnderAttack = true;
                Asset.Load(pathList, () =>
                {
                    int mHomeID = WorldPlanetUtil.Instance().mHomeID;
                    // nrList, pathList and coutList are parallel lists of six entries each,
                    // matched by index; with the counts 3, 2, 2, 1, 2, 1 this spawns 11 units.
                    List<int> nrList = new List<int> { 10325, 3406, 10322, 18, 10330, 3408 };
                    for (int i = 0; i < pathList.Count; i++)
                    {
                        GameObject obj1 = Asset.Get<GameObject>(pathList[i]);
                        for (int j = 0; j < coutList[i]; j++)
                        {
                            GameObject obj = (GameObject)Instantiate(obj1);
                            obj.GetComponent<PrewarFight>().Init(nrList[i], mHomeID);
                        }
                    }
                });
            }

        }
    }

    List<string> pathList = new List<string>
    {
        "Prefab/WorldPlanet/planet_dunbing.prefab",
        "Prefab/WorldPlanet/planet_changqiangbing.prefab",
        "Prefab/WorldPlanet/planet_gongjianshou.prefab",
        "Prefab/WorldPlanet/planet_nuche.prefab",
        "Prefab/WorldPlanet/planet_qibing.prefab",
        "Prefab/WorldPlanet/planet_toushiche.prefab"
         
    };

    List<int> coutList = new List<int> { 3, 2, 2, 1, 2, 1 };

    /// <summary>
    /// Maps an enemy type to its island prefab; any other type gets null.
    /// </summary>
    GameObject GetPrefab(enemy_type type)
    {
        if (type == enemy_type.Creeps)
        {
            return Asset.Get<GameObject>("Prefab/WorldPlanet/WorldBuildNpc.prefab");
        }
        else if (type == enemy_type.Boss)
        {
            return Asset.Get<GameObject>("Prefab/WorldPlanet/WorldBuildBoss.prefab");
        }
        else if (type == enemy_type.Activity)
        {
            return Asset.Get<GameObject>("Prefab/WorldPlanet/WorldBuildActivity.prefab");
        }
        else if (type == enemy_type.Pvp)
        {
            return Asset.Get<GameObject>("Prefab/WorldPlanet/WorldBuildPvP.prefab");
        }
        else if (type == enemy_type.TreasureCase)
        {
            return Asset.Get<GameObject>("Prefab/WorldPlanet/WorldChest.prefab");
        }
        else if (type == enemy_type.ResourcePoint)
        {
            return Asset.Get<GameObject>("Prefab/WorldPlanet/WorldBuildingResPoint.prefab");
        }
        else if (type == enemy_type.ResourcePointOwn)
        {
            return Asset.Get<GameObject>("Prefab/WorldPlanet/WorldBuildingResPointOwn.prefab");
        }
        return null;
    }

    /// <summary>
    /// Maps gold, wood and stone to a building prefab and any other resource type to null, in which
    /// case CreateNormalIsland adds no building.
    /// </summary>
    GameObject GetIslandPrefab(resource_type type)
    {
        if (type == resource_type.GOLD)
        {
            return Asset.Get<GameObject>("Prefab/Model/Buildings/jinku.prefab");
        }
        else if (type == resource_type.WOOD)
        {
            return Asset.Get<GameObject>("Prefab/Model/Buildings/jumuchang.prefab");
        }
        else if (type == resource_type.STONE)
        {
            return Asset.Get<GameObject>("Prefab/Model/Buildings/caishichang.prefab");
        }
        return null;
    }

    GameObject GetSelfPrefab()
    {
        return Asset.Get<GameObject>("Prefab/WorldPlanet/WorldBuildMy.prefab");
    }

    /// <summary>
    /// True only when exactly one island object is registered.
    /// </summary>
    public bool HasAttackIsland()
    {
        return mIslands.Count == 1;
    }

    /// <summary>
    /// Must run after the planet exists: it places islands, loads fog texture data onto the tiles
    /// and then replays a pending island change. The second log does not stop the stopwatch first,
    /// so it reads the running time.
    /// </summary>
    public void Init()
    {
        System.Diagnostics.Stopwatch sw = new System.Diagnostics.Stopwatch();
        sw.Reset();
        sw.Start();
        ParsePlayerWorld();
        sw.Stop();
        LogDebug.Log("world scene Init:" + sw.ElapsedMilliseconds);
        sw.Reset();
        sw.Start();
        InitHexesTilePolyAtTexture2D();
        LogDebug.Log("world scene Init2:" + sw.ElapsedMilliseconds);

        HandlerPreFightIsland();
    }

    /// <summary>
    /// Runs only when DataManager flags a pending change. After FocusIsland reaches the old island
    /// it deletes that island, parses the new data and rebuilds it. The new island pops in from
    /// scale 0.1 over one second only when both old and new are non-empty and their Level_player_id
    /// differs.
    /// </summary>
    void HandlerPreFightIsland()
    {
        if (DataManager.Instance().needHandlerFightIsland)
        {
            TouchesHandler.SceneInstance.FocusIsland(DataManager.Instance().preFightIsland.Island_id, 0.5f, (int planetID) =>
            {
                island_data preData = DataManager.Instance().preFightIsland;
                island_data newData = DataManager.Instance().newFightIsland;
                if (preData != null)
                {
                    DeletePreIsland(preData.Island_id);
                }
                // The old island is deleted first even when the new data is missing, so a null new
                // island leaves that tile empty.
                if (preData == null || newData == null)
                    return;
                DataManager.Instance().ParseIsland(newData);
                GameObject go = RefrashIsland(newData.Island_id);

                if (!WorldPlanetUtil.IsIslandEmpty(preData) && !WorldPlanetUtil.IsIslandEmpty(newData) && preData.Level_player_id != newData.Level_player_id)
                {
                    if (go != null)
                    {
                        Transform tran = go.transform;
                        TweenScale tweenScale = TweenScale.Begin(go, 1f, go.transform.localScale);
                        tweenScale.from = Vector3.one * 0.1f;
                        tweenScale.style = UITweener.Style.Once;
                    }
                }
            }, true);
        }
    }

    /// <summary>
    /// One tile's record in planet_fog_reveal: its pixel index list and pixel bounds in the fog
    /// texture.
    /// </summary>
    class PlanetFogReveal
    {
        public int planetID; //gird_id
        public int xMin;
        public int xMax;
        public int yMin;
        public int yMax;
        public List<int> indexesAtTexture;
    }

    /// <summary>
    /// Root of planet_fog_reveal; textureSize must match PlanetFowSystem.textureSize for the file
    /// to be applied.
    /// </summary>
    class PlanetFogsReveal
    {
        public int textureSize;
        public Vector4 fowRect;
        public List<PlanetFogReveal> fogs;
    }

    /// <summary>
    /// Editor helper that generates a fresh planet, copies terrain names from config and passes it
    /// with the fog rectangle from planet_fog_reveal to WorldWater.Init.
    /// </summary>
    [ContextMenu("CreateWorldWaterChunk")]
    public void CreateWorldWaterChunk()
    {
        TextAsset res = Resources.Load("Config/ConfigData/planet_fog_reveal") as TextAsset;
        if (res == null)
        {
            LogDebug.LogError("planet_fog_reveal file load failed!");
            return;
        }

        WorldPlanetUtil util = FindObjectOfType<WorldPlanetUtil>();
        mPlanet = new Planet.PlanetIsland(atlasTerrain);
        mPlanet.Radius = util.mPlanetRadius;
        mPlanet.Create(util.mPlanetDivide);

        ConfigTable worldTable = GameConfig.GeneralConfig[ConfigTableName.World_Map_Template];
        foreach (KeyValuePair<string, ConfigRow> i in worldTable)
        {
            string showType = i.Value[World_Map_Template.show_type];
            Planet.PlanetIslandTile tile = Planet.Hexes[int.Parse(i.Value[World_Map_Template.id])] as Planet.PlanetIslandTile;
            tile.TerrainName = showType;
        }
        PlanetFogsReveal fows = JsonMapper.ToObject<PlanetFogsReveal>(res.text);
        FindObjectOfType<WorldWater>().Init(Planet, fows.fowRect);
    }

    /// <summary>
    /// Copies each saved tile's fog pixel indexes and bounds onto the matching tile and sets the
    /// system's fog rectangle. The whole file is skipped when its texture size differs, because the
    /// stored pixel indexes would then point to other pixels.
    /// </summary>
    void InitHexesTilePolyAtTexture2D()
    {
        TextAsset res = Resources.Load("Config/ConfigData/planet_fog_reveal") as TextAsset;
        if (res == null)
        {
            LogDebug.LogError("planet_fog_reveal file load failed!");
            return;
        }
        Planet.PlanetFowSystem springFow = FindObjectOfType<Planet.PlanetFowSystem>();
        PlanetFogsReveal fows = JsonMapper.ToObject<PlanetFogsReveal>(res.text);
        if (springFow.textureSize != fows.textureSize)
        {
            LogDebug.LogError("PlanetFowSystem texture size:" + springFow.textureSize + " but json file texture size:" + fows.textureSize);
            return;
        }
        foreach (PlanetFogReveal i in fows.fogs)
        {
            Planet.HexTile tile = Planet.Hexes[i.planetID];
            tile.indexesAtTexture2D = i.indexesAtTexture;
            // MinMaxRect takes min x, min y, max x, max y, so the saved values go back in that
            // order.
            tile.rectAtTexture2D = Rect.MinMaxRect(i.xMin, i.yMin, i.xMax, i.yMax);
        }
        springFow.fogRect = fows.fowRect;
    }


    /// <summary>
    /// True when the tile is not in the world map config or WorldPlanetUtil reports no fog for it;
    /// SaveWorldTileReveal leaves such tiles out.
    /// </summary>
    bool FogRevealIgnoreTile(int planetID)
    {
        if (!GameConfig.GeneralConfig[ConfigTableName.World_Map_Template].ContainsKey(planetID.ToString())
            || !WorldPlanetUtil.Instance().HasFog(planetID))
            return true;
        return false;
    }

    /// <summary>
    /// Maps a UV into the rectangle's 0–1 range: with xMin 0.25, width 0.5 and uv.x 0.5, the result
    /// is (0.5 - 0.25) / 0.5 = 0.5.
    /// </summary>
    Vector2 ConvertUV(Rect rcFow, Vector2 uv)
    {
        uv.x = (uv.x - rcFow.xMin) / rcFow.width;
        uv.y = (uv.y - rcFow.yMin) / rcFow.height;
        return uv;
    }

    /// <summary>
    /// Returns the Data folder under the persistent data path, creating it first if needed.
    /// </summary>
    string GetIniDir()
    {
        string dir = PathConst.OSPersistDataPath() + "Data/";
        if (!FileHelper.isDirectoryExists(dir))
        {
            FileHelper.CreateDirectory(dir);
        }
        return dir;
    }

    /// <summary>
    /// Builds Data/&lt;name&gt;.json under the persistent path and asks FileHelper to create the
    /// file, clearing it when clear is true.
    /// </summary>
    string GetIniPath(string name, bool clear)
    {
        string iniPath = GetIniDir();
        iniPath += name;
        iniPath += ".json";
        FileHelper.CreateFile(iniPath, clear);
        return iniPath;
    }

    /// <summary>
    /// Writes planet_fog_reveal in the layout that InitHexesTilePolyAtTexture2D reads. Rect bounds
    /// are cast to int, so fractional bounds are truncated.
    /// </summary>
    [ContextMenu("Save Map")]
    public void SaveWorldTileReveal()
    {
        string iniPath = GetIniPath("planet_fog_reveal", true);
        StreamWriter file = new StreamWriter(iniPath);
        StringBuilder builder = new StringBuilder();
        PlanetFogsReveal fogDat = new PlanetFogsReveal();

        Planet.PlanetFowSystem fowSystem = FindObjectOfType<Planet.PlanetFowSystem>();
        fogDat.textureSize = fowSystem.textureSize;
        fogDat.fowRect = fowSystem.fogRect;
        fogDat.fogs = new List<PlanetFogReveal>();

        foreach (Planet.HexTile i in Planet.Hexes)
        {
            Planet.HexTile tile = i as Planet.HexTile;
            if (FogRevealIgnoreTile(tile.id))
                continue;
            PlanetFogReveal fog = new PlanetFogReveal();
            fogDat.fogs.Add(fog);
            fog.planetID = tile.id;
            fog.indexesAtTexture = tile.indexesAtTexture2D;
            fog.xMin = (int)tile.rectAtTexture2D.xMin;
            fog.xMax = (int)tile.rectAtTexture2D.xMax;
            fog.yMin = (int)tile.rectAtTexture2D.yMin;
            fog.yMax = (int)tile.rectAtTexture2D.yMax;
        }

        string jsonStr = LitJson.JsonMapper.ToJson(fogDat);
        file.Write(jsonStr);
        file.Close();
        file.Dispose();
    }

    /// <summary>
    /// Writes planet_tiles_tris in the layout that CreatePlanetByFile reads, keeping only tiles
    /// whose id is a key in the world map config and storing the current divide so the loader can
    /// detect a mismatch.
    /// </summary>
    [ContextMenu("Save Planet")]
    public void SavePlanet()
    {
        string iniPath = GetIniPath("planet_tiles_tris", true);
        StreamWriter file = new StreamWriter(iniPath);
        StringBuilder builder = new StringBuilder();
        PlanetData data = new PlanetData();
        data.divide = WorldPlanetUtil.Instance().mPlanetDivide;
        data.tiles = new List<PlanetTile>();
        foreach (Planet.HexTile i in Planet.Hexes)
        {
            if (!GameConfig.GeneralConfig[ConfigTableName.World_Map_Template].ContainsKey(i.id.ToString()))
                continue;
            PlanetTile tile = new PlanetTile();
            tile.id = i.id;
            tile.p = i.position;
            tile.poly = i.poly;
            tile.ns = Planet.GetNeighbors(i.id);
            data.tiles.Add(tile);
        }
        data.tris = new List<PlanetTri>();

        string jsonStr = LitJson.JsonMapper.ToJson(data);
        file.Write(jsonStr);
        file.Close();
        file.Dispose();
    }


    /// <summary>
    /// Removes every island object, then creates one for each non-empty island in DataManager and
    /// finally the home island. An island whose create path returns null is left out.
    /// </summary>
    private void ParsePlayerWorld()
    {
        ClearPlanet();
        Dictionary<int, Planet.WorldIslandData> worldIslands = DataManager.Instance().worldIslands;
        foreach (KeyValuePair<int, Planet.WorldIslandData> i in worldIslands)
        {
            if (WorldPlanetUtil.IsIslandEmpty(i.Value.data))
                continue;
            CreateNormalIsland(i.Value.data, GetPrefab(i.Value.data.Enemy_type), i.Value.data.Enemy_type == enemy_type.TreasureCase);
        }

        CreateHomeIsland(WorldPlanetUtil.Instance().mHomeID, GetSelfPrefab());
    }

    /// <summary>
    /// Merges the objects under treeRoot with CombineTerrain.
    /// </summary>
    public void CombineTrees()
    {
        treeRoot.gameObject.AddComponent<CombineTerrain>().Combine();
    }

    /// <summary>
    /// Keyed by island id: converts it to a tile index, removes that tile's object, then drops the
    /// island from DataManager. Unknown ids do nothing.
    /// </summary>
    public void DeletePreIsland(int islandID)
    {
        if (DataManager.Instance().worldIslands.ContainsKey(islandID))
        {
            Planet.WorldIslandData pre = DataManager.Instance().worldIslands[islandID];
            int planetID = World_Map_Template.GetPlanetID(pre.data.Island_id);
            DeleteIsland(planetID);
            DataManager.Instance().worldIslands.Remove(islandID);
        }
    }

    /// <summary>
    /// The island must already be in DataManager.worldIslands. The tile's old object is always
    /// removed; an empty island returns null without a new one.
    /// </summary>
    public GameObject RefrashIsland(int islandID)
    {
        Planet.WorldIslandData newData = DataManager.Instance().worldIslands[islandID];
        int planetID = World_Map_Template.GetPlanetID(newData.data.Island_id);
        DeleteIsland(planetID);
        if (WorldPlanetUtil.IsIslandEmpty(newData.data))
            return null;
        GameObject go = CreateNormalIsland(newData.data, GetPrefab(newData.data.Enemy_type), newData.data.Enemy_type == enemy_type.TreasureCase);
        return go;
    }

    /// <summary>
    /// Places the fog-open marker over the middle entry of the fog's grid list: with 5 ids that is
    /// index 2, and with 4 ids also index 2. The point is rescaled to radius and faces the planet
    /// centre. An empty list makes the indexer throw.
    /// </summary>
    public GameObject CreateFogOpen(WorldFog fog, float radius)
    {
        List<int> indexes = fog.grid_id;
        int center = indexes.Count / 2;
        Vector3 postion = getIndexPosition(indexes[center]);
        postion = postion.normalized * radius;

        GameObject fogOpenObj = (GameObject)Instantiate(prefabFogOpen);
        fogOpenObj.transform.parent = fogopenRoot;
        fogOpenObj.transform.position = postion;
        fogOpenObj.transform.forward = -postion.normalized;

        WorldOpManager.Instance.CreateOpPanel(fogOpenObj, WorldOpManager.Op_type.Fog, fog.fog_id);

        return fogOpenObj;
    }

    /// <summary>
    /// Replaces any object on the tile with a new prefab instance on the tile surface, its up axis
    /// along the sphere normal, registers it in mIslands and on the tile, and turns it with
    /// RotateIsland.
    /// </summary>
    protected GameObject CreateIsland(int planetID, GameObject prefab, bool isBox)
    {
        DeleteIsland(planetID);
        Planet.PlanetIslandTile tile = Planet.Hexes[planetID] as Planet.PlanetIslandTile;
        Vector3 postion = tile.GetSurfacePostion();
        GameObject obj = (GameObject)Instantiate(prefab, postion, Quaternion.identity);
        obj.transform.parent = buildRoot;
        obj.transform.up = postion.normalized;
        mIslands[planetID] = obj;
        //设置朝向
        RotateIsland(planetID, obj);
        //建立和hextile的联系
        Planet.PlanetIslandTile pTile = Planet.Hexes[planetID] as Planet.PlanetIslandTile;
        pTile.Island = obj;
        return obj;
    }

    /// <summary>
    /// 设置朝向
    /// </summary>
    /// <param name="planetID"></param>
    /// <param name="island"></param>
    protected void RotateIsland(int planetID, GameObject island)
    {
        // Multiplying on the right turns the island about its own up axis, which after
        // CreateIsland is the sphere normal.
        Quaternion q = island.transform.rotation;
        float angle = -75f;
        if (planetID != WorldPlanetUtil.Instance().mHomeID)
        {
            // The home island always gets -75 degrees; others get a random whole-degree angle from
            // -75 to -1, since the int overload of Random.Range excludes its maximum.
            angle = UnityEngine.Random.Range(-75, 0);
        }
        Quaternion q2 = Quaternion.AngleAxis(angle, Vector3.up);
        q *= q2;
        island.transform.rotation = q;
    }

    /// <summary>
    /// Creeps, Activity and Boss islands whose level performance is 1 or 2 get no object and return
    /// null. Resource points get a building child placed on the tile. Non-box islands get an op
    /// panel and click handler; boxes pass their island id to the chest component.
    /// </summary>
    protected GameObject CreateNormalIsland(island_data data, GameObject prefab, bool isBox)
    {
        if (data.Enemy_type == enemy_type.Creeps
            || data.Enemy_type == enemy_type.Activity
            || data.Enemy_type == enemy_type.Boss)
        {
            int levelId = World_Map_Level.GetPerformance((int)data.Level_player_id);
            if (levelId == 1 || levelId == 2)
                return null;
        }
        int planetID = World_Map_Template.GetPlanetID(data.Island_id);
        GameObject buildIsland = CreateIsland(planetID, prefab, isBox);
        if (data.Enemy_type == enemy_type.ResourcePoint
            || data.Enemy_type == enemy_type.ResourcePointOwn)
        {
            GameObject islandPrefab = GetIslandPrefab(ResPoint.GetResType(data.Ext_id));
            if (islandPrefab != null)
            {
                Planet.PlanetIslandTile tile = Planet.Hexes[planetID] as Planet.PlanetIslandTile;
                GameObject resIsland = (GameObject)Instantiate(islandPrefab);
                resIsland.transform.parent = buildIsland.transform;
                resIsland.transform.position = tile.position;
                resIsland.transform.up = tile.normalize;
                resIsland.transform.localScale = Vector3.one;
            }
        }
        if (!isBox)
        {
            // Casting the enemy type to Op_type relies on the two enums sharing numeric values.
            WorldOpManager.Instance.CreateOpPanel(buildIsland, (WorldOpManager.Op_type)data.Enemy_type, data.Island_id);
            buildIsland.AddComponent<NavIslandClick>();
        }
        else
        {
            buildIsland.GetComponentInChildren<WorldChestOpen>().IslandID = data.Island_id;
        }
        return buildIsland;
    }

    /// <summary>
    /// Builds the home island at the given tile, adds the castle model when BuildingManager has
    /// one, and opens a Home op panel with id 0.
    /// </summary>
    protected void CreateHomeIsland(int planetID, GameObject prefab)
    {
        DeleteIsland(planetID);
        GameObject newObj = CreateIsland(planetID, prefab, false);
        newObj.AddComponent<NavIslandClick>();
        Construction.BuildingData castle = Construction.BuildingManager.Instance.GetCastle();
        if (castle != null)
        {
            Planet.PlanetIslandTile tile = Planet.Hexes[planetID] as Planet.PlanetIslandTile;
            GameObject buildingObj =
                Construction.BuildingFactory.Instance.Create(castle.building_id, "building", 0, false, Construction.BuildingArea.Area.Normal);
            buildingObj.transform.parent = newObj.transform;
            buildingObj.transform.position = tile.position;
            buildingObj.transform.up = tile.normalize;
        }
        WorldOpManager.Instance.CreateOpPanel(newObj, WorldOpManager.Op_type.Home, 0);
    }

    /// <summary>
    /// Does nothing when no object is registered at the tile.
    /// </summary>
    protected void DeleteIsland(int planetID)
    {
        if (mIslands.ContainsKey(planetID))
        {
            GameObject obj = mIslands[planetID];
            NGUITools.Destroy(obj);
            mIslands.Remove(planetID);
        }
    }

    public GameObject GetIsland(int planetID)
    {
        if (!mIslands.ContainsKey(planetID))
            return null;
        return mIslands[planetID];
    }

    /// <summary>
    /// Clears island objects only; tiles and hex meshes are left unchanged.
    /// </summary>
    protected void ClearPlanet()
    {
        ClearIslands();
    }

    protected void ClearIslands()
    {
        foreach (KeyValuePair<int, GameObject> i in mIslands)
        {
            Destroy(i.Value);
        }
        mIslands.Clear();
    }

    /// <summary>
    /// Opens each tile in order; every id must index a PlanetIslandTile.
    /// </summary>
    public void OpenFogs(List<int> planetIDs)
    {
        foreach (int i in planetIDs)
        {
            OpenFog(i);
        }
    }

    public void OpenFog(int planetID)
    {
        Planet.PlanetIslandTile tile = Planet.Hexes[planetID] as Planet.PlanetIslandTile;
        tile.OpenFog();
    }


    //标准接口
    public bool rayHitPlanet(Vector3 orig, Vector3 dir, out Vector3 result)
    {
        return Planet.rayHitPlanet(orig, dir, out result);
    }

    public bool rayHitPlanet2(Vector3 orig, Vector3 dir)
    {
        return Planet.rayHitPlanet2(orig, dir);
    }

    /// <summary>
    /// Finds the tile containing the point and returns that tile's centre position.
    /// </summary>
    public Vector3 getBelongPosition(Vector3 p)
    {
        int belongIndex = Planet.getHexIndexFromPoint(p);
        Planet.HexTile tile = Planet.Hexes[belongIndex];
        return tile.position;
    }

    public int getBelongIndex(Vector3 p)
    {
        return Planet.getHexIndexFromPoint(p);
    }

    /// <summary>
    /// Returns the tile's polygon at radius offset 0.
    /// </summary>
    public List<Vector3> getPolygon(int index)
    {
        Planet.HexTile tile = Planet.Hexes[index];
        return Planet.GetPolygon(tile, 0f);
    }

    /// <summary>
    /// 获取相邻的六边形下标
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public List<int> getNeighbors(int index)
    {
        return Planet.GetNeighbors(index);
    }

    /// <summary>
    /// 获取一个六边形的位置
    /// </summary>
    /// <param name="index"></param>
    /// <returns></returns>
    public Vector3 getIndexPosition(int index)
    {
        Planet.HexTile tile = Planet.Hexes[index];
        return tile.position;
    }

    /// <summary>
    /// Null slots can exist where the file loader padded Hexes, so an index in range is not enough.
    /// </summary>
    public bool IsIndexValid(int index)
    {
        return index >= 0 && index < Planet.Hexes.Count && Planet.Hexes[index] != null;
    }
}
