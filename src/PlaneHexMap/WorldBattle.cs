/*
 * WorldBattle holds the contents of one hex-map battle scene, keyed by cube coordinates, and turns
 * them into game objects and units. A shared instance is created lazily by GetInstance or injected
 * by SetWorldBattleForTest, and constructing one pushes hex geometry constants to global shader
 * properties. BattleData must be stored through PrepareBattleData before the battle-type checks,
 * the load methods or LoadServerSpawns run, because they read battleData. LoadTerrain instantiates
 * a tile for each hex in World and collects the tiles' landform children, which SpawnAction drops
 * into place with staggered tweens before it runs a callback. LoadWorld or LoadAbWorld then walk
 * the dictionaries and create units through HubDataUtil and FacilityFactory, skipping any
 * coordinate for which WorldUtil.GetIndex returns -1.
 */
using System;
using HoneyComb;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

namespace PlaneHexMap
{
    public class WorldBattle
    {
        /// <summary>
        /// Shared instance returned by GetInstance, or replaced directly by SetWorldBattleForTest.
        /// </summary>
        protected static WorldBattle instance;
        public enum WorldType : int
        {
            Normal = 0,
            Simulator = 1,            
        }

        public WorldType battleType;   //战斗类型
        public BattleData battleData;
        // 场景信息
        public Dictionary<Vector3i, int> armys = new Dictionary<Vector3i, int>();  //军队
        /// <summary>
        /// Army templates per cell; LoadArmys turns each entry into an ArmyUnit.
        /// </summary>
        public Dictionary<Vector3i, ForceInsObject> armytemps = new Dictionary<Vector3i, ForceInsObject>();  //军队
        /// <summary>
        /// Support templates per cell; LoadClientSpawns creates each as a Succor unit.
        /// </summary>
        public Dictionary<Vector3i, Construction.SupportObject> armySuporttemps = new Dictionary<Vector3i, Construction.SupportObject>();  //军队
        public Dictionary<Vector3i, WorldPowerKeg> powerKegs = new Dictionary<Vector3i, WorldPowerKeg>();   //火药桶
        public Dictionary<Vector3i, WorldChest> chests = new Dictionary<Vector3i, WorldChest>();   //宝箱
        /// <summary>
        /// FindPvPSpawns fills this with null values, so only the keys carry meaning there.
        /// </summary>
        public Dictionary<Vector3i, WorldSpawn> spawns = new Dictionary<Vector3i, WorldSpawn>();   //出生位置
        /// <summary>
        /// LoadBuildings writes each created unit's client id back into the entry's ClientID.
        /// </summary>
        public Dictionary<Vector3i, WorldBuilding> buildings = new Dictionary<Vector3i, WorldBuilding>();   //建筑
        /// <summary>
        /// LoadTerrain replaces this and keeps one material per distinct name; the first tile seen
        /// with that name wins.
        /// </summary>
        public Dictionary<string, Material> terrainMats = new Dictionary<string, Material> ();	// terrain mats

        public Vector3 cameraPos = Vector3.zero;        //坐标
        public Vector3 cameraEuler = new Vector3(50, 0, 0);  //角度

        /// <summary>
        /// Built by LoadTerrain, so LoadTerrain has to run before SpawnAction, which reads its
        /// Count.
        /// </summary>
        private List<Transform> _SpawnActionTrans;
        /// <summary>
        /// Number of drop tweens still running; each tween's finish callback decrements it.
        /// </summary>
        protected int actionspawns = 0;

        public WorldBattle()
        {
            // InitHexShader is virtual, so a subclass can replace the shader setup; the global
            // values are written again on every construction.
            InitHexShader();
        }

        public static void SetWorldBattleForTest(WorldBattle inst)
        {
            instance = inst;
        }
        public static WorldBattle GetInstance()
        {
            // The first call builds a default instance unless SetWorldBattleForTest has already
            // stored one.
            if (instance == null)
            {
                instance = new WorldBattle();
            }
            return instance;
        }
        public List<Transform> SpawnActionTrans
        {
            get { return _SpawnActionTrans;  }
            set { _SpawnActionTrans = value; }
        }
        
        /// <summary>
        /// PVEMAP加载完毕触发精灵出生的动作
        /// </summary>
        /// <param name="del"></param>
        public void SpawnAction(OnVoidHandler del)
        {

            // Outside normal mode the callback runs immediately, with no animation.
            if (!IBtInitializer.IsNormal())
            {
                del();
                return;
            }


            AnimationCurve cure = null;
            // The first CombineTerrain that has a non-null Curve supplies the easing curve; if
            // none has one, the tweens get a null curve.
            var terrain = UnityEngine.Object.FindObjectsOfType<CombineTerrain>();

            foreach (var t in terrain)
            {
                if (t.Curve != null)
                {
                    cure = t.Curve;
                    break;
                }
            }

            // The counter starts at the number of tiles and del runs only when the last tween
            // finishes. When LoadTerrain collected no landform, del runs at once.
            actionspawns = SpawnActionTrans.Count;
            if (actionspawns == 0)
            {
                del();
                return;
            }
            float offset = 0.0f;

            // Each tile is lifted 8 units and tweened back to where it was over 0.4 seconds. The
            // delays add up in list order: the first tile waits 0.08 to 0.13 seconds, the second
            // 0.16 to 0.26, and so on.
            foreach (Transform trans in SpawnActionTrans)
            {
                Vector3 pos = trans.position;
                trans.position = pos + Vector3.up * 8;

                TweenPosition tp = TweenPosition.Begin(trans.gameObject, 0.4f, pos, true);
                tp.animationCurve = cure;
                offset = offset + 0.08f + UnityEngine.Random.value * 0.05f;
                tp.delay = offset;

                // The callback fires only when the last tween decrements the shared counter to
                // zero, whatever order the tweens finish in.
                tp.SetOnFinished(() =>
                {
                    actionspawns--;
                    if (actionspawns == 0)
                    {
                        del();
                    }
	            });
            }
        }
        public Planet.BattleType GetBattleType()
        {
            // Reads battleData.island, so PrepareBattleData must have been called first; the same
            // holds for the three checks below.
            return this.battleData.island.type;
        }
        
        public bool IsBattlePve()
        {
            return this.battleData.island.type == Planet.BattleType.PVE;
        }

        public bool IsBattlePvp()
        {
            return this.battleData.island.type == Planet.BattleType.PVP;
        }

        //是否资源岛
        public bool IsBattleRP()
        {
            // Both ResIsland and ResIslandOwn count as a resource-island battle.
            return this.battleData.island.type == Planet.BattleType.ResIsland || this.battleData.island.type == Planet.BattleType.ResIslandOwn;
        }


        

        public void PrepareBattleData(BattleData data)
        {
            this.battleData = data;
        }

        protected virtual void InitHexShader()
        {
            // Set global hex radius to shaders
            Shader.SetGlobalFloat("_HexRadius", Hex.Radius);
            // set direction vectors
            Shader.SetGlobalVector("_HexDirX", Hex.XDir);
            Shader.SetGlobalVector("_HexDirY", Hex.YDir);
            Shader.SetGlobalVector("_HexDirZ", Hex.ZDir);
            Shader.SetGlobalFloat("_TWO_THIRD", 2.0f/3.0f);
            Shader.SetGlobalFloat("_ONE_THIRD", 1f/3.0f);
            Shader.SetGlobalFloat("_COMPONENT", 1f / 3.0f * Mathf.Sqrt(3.0f));
        }
        
        
        /// <summary>
        /// Only the battle type is stored here; the map parsing happens in the HexMapParser
        /// constructor, which is given this instance. The return value is true on every path.
        /// </summary>
        public bool CreateWorld(WorldType tType=WorldType.Normal)
        {
            battleType = tType;
            HexMapParser hmp = new HexMapParser(this);
            return true;
        }

        /// <summary>
        /// Units are created in a fixed order: buildings, armies, powder kegs, chests and client
        /// spawns, then server forces unless this is an investigation battle.
        /// </summary>
        public void LoadWorld()
        {
            this.LoadBuildings();
            this.LoadArmys();
            this.LoadPowerKegs();
            this.LoadChests();
            this.LoadClientSpawns();

            if(IBtInitializer.IsInvesigation())
            {
                // 调查战斗只会有客户端出生点
            }
            else
            {
                this.LoadServerSpawns();
            }
        }

        /// <summary>
        ///  只针对Pvp寻找出生点
        /// </summary>
        private void FindPvPSpawns()
        {
            // The result is every non-obstacle hex that no counted unit stands on or touches. For
            // example, one army at a cell removes that cell and its up to six neighbours from the
            // candidates.
            this.spawns.Clear();

            Dictionary<int, ArmyUnit> dict_armys = HubDataUtil.Get_DictArmyUnits(true);
            Dictionary<int, ArmyUnit> dict_buildgs = HubDataUtil.Get_DictBuildingUnits(true);

            Dictionary<Vector3i, bool> control = new Dictionary<Vector3i, bool>();
            foreach(var kv in dict_armys)
            {
                this.FindControl(control,kv.Key,kv.Value);                
            }
            foreach(var kv in dict_buildgs)
            {
                this.FindControl(control, kv.Key, kv.Value);                
            }

            //剩下的地块就是可能的出生点
            foreach(var kv in World.GetInstance().hexes)
            {
                if(HexMapAlgorithms.isObstacle(kv.Value.terrainType()))
                {
                    continue;
                }

                if(control.ContainsKey(kv.Key))
                {
                    continue;
                }
                this.spawns[kv.Key] = null;
            }
            
        }
        /// <summary>
        /// 控制其中某个军队
        /// </summary>
        /// <param name="control"></param>
        /// <param name="id"></param>
        /// <param name="unit"></param>
        private void FindControl(Dictionary<Vector3i, bool> control, int id, ArmyUnit unit)
        {
            // Traps do not block spawn cells.
            if (ObjectUtil.IsTrap(unit.GetAttribute<ComAttribute>().objID))
            {
                return;
            }

            HexNode node = WorldUtil.GetHexNode(unit.GetAttribute<ComAttribute>().curPosIdx);
            if (node == null)
            {
                //不影响Pvp同时开战和加入时的出生器所在点的选择
                return;
            }
            control[node.position] = true;

            // Neighbours are marked as well, so a spawn point is never adjacent to an existing
            // unit.
            List<HexNode> neighbors = WorldUtil.GetNeighborNodes(node.Index());
            foreach(var n in neighbors)
            {
                control[n.position] = true;
            }
        }
        //RP
        public void LoadAbWorld()
        {
            // Resource-island variant: it uses LoadAbBuildings, creates no powder kegs or chests,
            // and loads server forces even in an investigation battle.
            this.LoadAbBuildings();
            this.LoadArmys();
            this.LoadClientSpawns();
            this.LoadServerSpawns();   //资源岛战斗怪物状态
        }

        public void LoadTerrain(Transform parent)
        {
            // The spawn list and the material cache are rebuilt on every call.
            SpawnActionTrans = new List<Transform>();
            terrainMats = new Dictionary<string, Material>();
            foreach (var v in World.GetInstance().hexes)
            {
                HexNode node = v.Value;

                // In PvP, only nodes flagged terrainObjectCreateByTemp get a tile created here.
                if (this.IsBattlePvp() && !node.terrainObjectCreateByTemp)
                {   // Pvp时候服务器会给地形数据 如果用地块创建工厂创建的话 此时的战斗里面 
                    continue;
                }
                // The tile is named after its coordinate string, placed at the world position of
                // its cube coordinate and turned about Y by node.rotateY degrees.
                GameObject go = TerrainFactory.Instance.Create(ObjectUtil.ObjectId2TemplateId(node.terrainObjectID), v.Key.ToString());
                go.transform.position = HexCoordinates.HexToWorld3D(v.Key);
                go.transform.localRotation = Quaternion.AngleAxis(node.rotateY, Vector3.up);
                node.terrainObject = go.transform;
                Transform landform = go.transform.FindChild("landform");
                // Only tiles that have a child named landform take part in the SpawnAction drop.
                if (landform != null)
                {
                    SpawnActionTrans.Add(landform);
                }
                go.transform.parent = parent;
                // The material comes from the first MeshRenderer found in the tile's children.
                Material m = go.GetComponentInChildren<MeshRenderer>().sharedMaterial;
                if (!terrainMats.ContainsKey(m.name))
                {
                    terrainMats[m.name] = m;
                }
            }
            // 加载MapTerrainWaiqiang
            if (!this.IsBattlePvp())
            {
                // The edge walls are built only outside PvP.
                CreateTerrainWrap(parent);            	
            }
        }

        /// <summary>
        /// Each hex is checked in six directions. An edge gets wall pieces when the neighbour is
        /// off the map, or when the neighbour's terrain differs and is LAKE or SWAMP. A lake next
        /// to another lake gets no wall; a grass hex next to a swamp does.
        /// </summary>
        protected void CreateTerrainWrap(Transform parent)
        {
            // 创建节点
            GameObject wqRoot = new GameObject("Terrain Waiqiang");
            wqRoot.transform.parent = parent;

            foreach (var v in World.GetInstance().hexes)
            {
                // 遍历六个方向
                for (int i = 0; i < 6; ++i)
                {
                    var neighbor = v.Key + HexNeighbors.neighbours[i];
                    if (!World.GetInstance().hexes.ContainsKey(neighbor) ||
                        (World.GetInstance().hexes[neighbor].terrainType() != v.Value.terrainType() &&
                        (World.GetInstance().hexes[neighbor].terrainType() == terrain_type.LAKE ||
                        World.GetInstance().hexes[neighbor].terrainType() == terrain_type.SWAMP)))
                    {
                        Vector3i cor0 = v.Key + HexCorners.corners[i];
                        // Edge i runs from corner i to the next corner clockwise or
                        // counter-clockwise as HexDir.Forward defines it.
                        Vector3i cor1 = v.Key + HexCorners.corners[HexDir.Forward(i, 1)];

                        Vector3 center = HexCoordinates.HexToWorld3D(v.Key);
                        Vector3 vecCor0 = HexCoordinates.HexToWorld3D(cor0);
                        // Both corners are pushed out to exactly Hex.Radius from the centre, so
                        // the midpoint below lies on the edge of the tile.
                        vecCor0 = center + (vecCor0 - center).normalized * Hex.Radius;
                        Vector3 vecCor1 = HexCoordinates.HexToWorld3D(cor1);
                        vecCor1 = center + (vecCor1 - center).normalized * Hex.Radius;

                        Vector3 pos = (vecCor0 + vecCor1)*0.5f;
                        pos.y = -1.3732051f;

                        // The stone piece is placed for every qualifying edge. The checks that
                        // follow can skip only the extra ground-specific piece, never the stone.
                        GameObject wq = (GameObject)GameObject.Instantiate(MapTerrainRes.Instance().prefabWaiqiang_Shitou);
                        wq.transform.parent = wqRoot.transform;
                        wq.transform.position = pos;
                        // Rotation is 30 − 60·i degrees: i = 0 gives 30, i = 1 gives −30, i = 2
                        // gives −90.
                        wq.transform.rotation = Quaternion.AngleAxis(30 - 60 * i, Vector3.up);

                        int templateid = ObjectUtil.ObjectId2TemplateId(v.Value.terrainObjectID);
                        int groundid = TerrainUtil.GetGroundId(templateid);
                        // A ground id of 0 or an empty prefab name means there is no extra wall
                        // piece for this ground type.
                        if (groundid == 0)
                        {
                            continue;
                        }
                        string prefab = Terrain_Waiqiang.GetWq(groundid);
                        if (prefab == "")
                        {
                            continue;
                        }

                        GameObject pb = (GameObject)GameObject.Instantiate(MapTerrainRes.Instance().GetTerrainWqPrefab(prefab));
                        pb.transform.parent = wqRoot.transform;
                        pb.transform.position = pos;
                        pb.transform.rotation = Quaternion.AngleAxis(30 - 60 * i, Vector3.up);
                    }
                }
            }
        }

        protected void LoadBuildings()
        {
            // Passed as the isbattle argument of SUnitData.
            bool isbattle = true;
            foreach (var v in this.buildings)
            {
                int index = WorldUtil.GetIndex(v.Key);
                if (index == -1)
                {
                    continue;
                }
                SEState state = SEState.SES_Normal;
                // PvP buildings listed in Constructing_buildings start in SES_Building, so their
                // under-construction look is shown in battle.
                if (this.IsBattlePvp() && battleData.pvp_objs.Constructing_buildings.Contains(v.Value.intanceID))
                {   // 因为要播放 建造战斗中的表现
                    state = SEState.SES_Building;
                }
                // Object id is built from the BUILDING type and the template id; the unit is
                // created as a StaticFacility.
                SUnitData unitData = new SUnitData(v.Value.intanceID, ObjectUtil.GetObjectId(editor_object_type.BUILDING, v.Value.tempateID), index, BelongType.StaticFacility, isbattle, 0, v.Value.dir,state);
                ArmyUnit unit = HubDataUtil.Create_ArmyUnit(unitData);

                // Links the map entry to the runtime unit through its client id.
                v.Value.ClientID = unit.GetAttribute<ComAttribute>().clientID;               
            }
        }
        protected void LoadAbBuildings()
        {
            bool isbattle = true;
            foreach (var v in this.buildings)
            {
                int index = WorldUtil.GetIndex(v.Key);
                if (index == -1)
                {
                    continue;
                }

                SEState state = SEState.SES_Normal;
                if (this.IsBattlePvp() && battleData.pvp_objs.Constructing_buildings.Contains(v.Value.intanceID))
                {   // 因为要播放 建造战斗中的表现
                    state = SEState.SES_Building;
                }

                SUnitData unitData = new SUnitData(v.Value.intanceID, ObjectUtil.GetObjectId(editor_object_type.BUILDING, v.Value.tempateID), index, BelongType.StaticFacility, isbattle, 0, v.Value.dir, state);
                ArmyUnit unit = HubDataUtil.Create_ArmyUnit(unitData);
            }
        }
        protected void LoadArmys()
        {
            foreach (var v in this.armytemps)
            {
                int index = WorldUtil.GetIndex(v.Key);
                if (index == -1)
                {
                    continue;
                }

                SEState state = SEState.SES_Normal;
                // Armies are matched against the same Constructing_buildings list, by their
                // instance_id.
                if (this.IsBattlePvp() && battleData.pvp_objs.Constructing_buildings.Contains(v.Value.instance_id))
                {   // 因为要播放 建造战斗中的表现
                    state = SEState.SES_Building;
                }

                // Armies start with instance id 0 and BelongType.Unknown; the sixth argument comes
                // from n_id.
                SUnitData unitData = new SUnitData(0, v.Value.o_id,index, BelongType.Unknown, true, v.Value.n_id, v.Value.dir, state);  
                HubDataUtil.Create_ArmyUnit(unitData);
            }
        }

        protected void LoadPowerKegs()
        {
            foreach (var v in this.powerKegs)
            {
                int index = WorldUtil.GetIndex(v.Key);
                if (index == -1)
                {
                    continue;
                }

                // Powder kegs become traps of type EvtObj_Type_Bure with a final flag of false,
                // while chests below use EvtObj_Type_Jijiubao with true.
                FacilityFactory.CreateTrap(v.Value.intanceID, v.Value.objID, EvtObjectType.EvtObj_Type_Bure, index, v.Value.dir, false);
            }
        }

        protected void LoadChests()
        {
            foreach (var v in this.chests)
            {
                int index = WorldUtil.GetIndex(v.Key);
                if (index == -1)
                {
                    continue;
                }

                FacilityFactory.CreateTrap(v.Value.intanceID, v.Value.objID, EvtObjectType.EvtObj_Type_Jijiubao, index, v.Value.dir, true);
            }
        }

        protected void LoadClientSpawns()
        {
            foreach (var v in this.armySuporttemps)
            {
                int index = WorldUtil.GetIndex(v.Key);
                if (index == -1)
                {
                    continue;
                }
                // Support templates are created as Succor with instance id 0.
                SUnitData unitData = new SUnitData(0, v.Value.o_id, index,
                    BelongType.Succor, false, v.Value.n_id);
           
                HubDataUtil.Create_ArmyUnit(unitData);
            }
        }

        protected void LoadServerSpawns()
        {
            // When forces is null, no server units are created.
            attacker_forces own_forces = this.battleData.forces;

            //客户端取服务器数据
            if (own_forces != null)
            {
                foreach (var force in own_forces.Own_forces)
                {
                    // The server sends two coordinates; the third cube coordinate is −x−y, so
                    // x+y+z = 0. For example, (2, −1) becomes (2, −1, −1).
                    int index = WorldUtil.GetIndex(new Vector3i(force.Grid_x, force.Grid_y,-force.Grid_x-force.Grid_y));
                    if (index == -1)
                    {
                        continue;
                    }

                    // Own forces become Mine units with instance id 0; Anger_id goes into the
                    // sixth argument.
                    SUnitData unitData = new SUnitData(0,force.Army_object_id,index, 
                        BelongType.Mine,false,force.Anger_id);
                    unitData.SetCampID(force.Camp_id);

                    HubDataUtil.Create_ArmyUnit(unitData);                
                }

                // The support list is optional and is skipped when null.
                if (own_forces.Support != null)
                {
                    foreach (var force in own_forces.Support)
                    {
                        int index = WorldUtil.GetIndex(new Vector3i(force.Grid_x, force.Grid_y,-force.Grid_x-force.Grid_y));
                        if (index == -1)
                        {
                            continue;
                        }
                        // Support forces keep the server's Ext_id as their instance id and are
                        // created as Succor.
                        SUnitData unitData = new SUnitData(force.Ext_id, force.Army_object_id, index, 
                            BelongType.Succor, false, force.Anger_id);
                        unitData.SetCampID(force.Camp_id);
                        HubDataUtil.Create_ArmyUnit(unitData);  
                    }
                }
            }

        }
    }
}
