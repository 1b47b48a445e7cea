/*
 * Defines the simulator's data types and the SimulatorInitializer component, which loads, saves
 * and shows a simulation setup in the editor. The cache file sim_logcache.json stores the path of
 * the last data file: Awake reads that path and passes it to ReadData, ReadData writes it back,
 * and SaveCache writes the current BattleSimData to it. ReadData replaces battleSimData, removes
 * every child marker, and places a unit model for each known army at its hex birthplace, tracked
 * in dictTarget by army index, with -1 for the assist army. GetFightForces and the addition
 * methods turn the data into the force and bonus records a battle takes.
 */
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text;
using UnityEngine;
using LitJson;

namespace HoneyComb
{
    /// <summary>
    /// Declaration order sets the int stored under "simulator" in JSON: PVE is 0, PVP is 1 and
    /// Unknown is 2.
    /// </summary>
    public enum SimulatorType
    {
        Simulator_PVE,
        Simulator_PVP,
        Simulator_Unknown,
    }

    /// <summary>
    /// army_type Unknown marks an empty slot; armyLevel and angerLevel combine with the type into
    /// the ids below.
    /// </summary>
    public class SimulatorArmyData
    {
        public CArmyType army_type = CArmyType.Unknown;
        public int armyLevel = 0;
        public int angerLevel = 1;

        public SimulatorArmyData()
        { 
        }

        public SimulatorArmyData(CArmyType aType, int level, int aLevel)
        {
            army_type = aType;
            armyLevel = level;
            angerLevel = aLevel;
        }

        /// <summary>
        /// Type times 100 plus level, so type 3 at level 2 gives 302; an empty slot gives -1.
        /// Levels must stay under 100 to keep the ids of different types apart.
        /// </summary>
        public int GetTemplateID()
        {
            int outValue = -1;
            if (army_type != CArmyType.Unknown)
            {
                outValue = (int)army_type * 100 + armyLevel;
            }
            return outValue;
        }

        /// <summary>
        /// Passes -1 through unchanged; otherwise it maps the template id to an object id through
        /// ObjectUtil.
        /// </summary>
        public int GetObjID()
        {
            int outValue = GetTemplateID();
            if (outValue != -1) {
                outValue = ObjectUtil.GetObjectId(editor_object_type.ARMY, outValue);
            }
            return outValue;
        }

        /// <summary>
        /// Same scheme as GetTemplateID but with angerLevel, and without the Unknown check.
        /// </summary>
        public int GetAngerID()
        {
            return (int)army_type * 100 + angerLevel;
        }

        /// <summary>
        /// angerLevel is left as it was.
        /// </summary>
        public void Clear()
        {
            army_type = CArmyType.Unknown;
            armyLevel = 0;
        }

        public LitJson.JsonData ToJsonData()
        {
            LitJson.JsonData json = new LitJson.JsonData();
            json["army_type"] = (int)army_type;
            json["level"] = armyLevel;
            json["anger"] = angerLevel;
            return json;
        }

        public SimulatorArmyData ToData(LitJson.JsonData data)
        {
            army_type = (CArmyType)int.Parse(data["army_type"].ToString());
            armyLevel = int.Parse(data["level"].ToString());
            angerLevel = int.Parse(data["anger"].ToString());
            return this;
        }
    }

    /// <summary>
    /// tacticsType -1 marks an empty slot that GetTacticsData skips; tacticsValue is saved and
    /// loaded, but GetTacticsData computes the effect from type and level instead.
    /// </summary>
    public class SimulatorTacticsData
    {
        public int tacticsType = -1;
        public int tacticsLevel = 1;
        public int tacticsValue = 0;

        public SimulatorTacticsData()
        { 
        }

        public SimulatorTacticsData(int aType, int level, int value){
            tacticsType = aType;
            tacticsLevel = level;
            tacticsValue = value;
        }

        public LitJson.JsonData ToJsonData()
        {
            LitJson.JsonData json = new LitJson.JsonData();
            json["tactic_type"] = tacticsType;
            json["level"] = tacticsLevel;
            json["value"] = tacticsValue;
            return json;
        }

        public SimulatorTacticsData ToData(LitJson.JsonData data)
        {
            tacticsType = int.Parse(data["tactic_type"].ToString());
            tacticsLevel = int.Parse(data["level"].ToString());
            tacticsValue = int.Parse(data["value"].ToString());
            return this;
        }
    }

    public class SimulatorInitializer : MonoBehaviour
    {
        public BattleSimData battleSimData = new BattleSimData();

        /// <summary>
        /// Marker GameObjects keyed by army index, with -1 for the assist army; each one is also a
        /// child of this transform.
        /// </summary>
        public Dictionary<int, GameObject> dictTarget = new Dictionary<int, GameObject>();

        void Awake()
        {
            LoadCache();
        }

        /// <summary>
        /// Reads only the first line of the cache file, which holds a data file path written by
        /// SaveLogCache, and loads that file; an empty line makes ReadData fall back to
        /// temp_sim.json.
        /// </summary>
        public void LoadCache()
        {
            string path = PathConst.OSPersistDataPath() + "data/sim_logcache.json";
            if (FileHelper.isFileExists(path))
            {
                StreamReader sr = new StreamReader(path);
                string json = sr.ReadLine();
                sr.Dispose();
                sr.Close();
                ReadData(json);
            }
        }

        /// <summary>
        /// FileMode.Create truncates any earlier cache, so the file holds only the latest path; a
        /// null context writes nothing.
        /// </summary>
        public static void SaveLogCache(string context)
        {
            if (context == null)
                return;
            string path = PathConst.OSPersistDataPath() + "data/sim_logcache.json";
            FileHelper.CreateDirectory(PathConst.OSPersistDataPath() + "data/");
            FileStream fs = new FileStream(path, FileMode.Create);
            StreamWriter sw = new StreamWriter(fs);
            StringBuilder json = new StringBuilder(context);
            sw.Write(json);
            sw.Dispose();
            fs.Close();
        }

        public void Clear()
        {
            battleSimData.Clear();
            DestroyAttakcerTargets();
        }

        //自动保存数据
        public void SaveCache()
        {
            // Saves only when a cache file exists and its first line names a path; the current
            // data then overwrites that last loaded file.
            string path = PathConst.OSPersistDataPath() + "data/sim_logcache.json";
            if (!FileHelper.isFileExists(path))
                return;
            StreamReader sr = new StreamReader(path);
            string json = sr.ReadLine();
            if (string.IsNullOrEmpty(json))
            {
                sr.Close();
                return;
            }
            SaveData(json);
            sr.Dispose();
            sr.Close();
        }

        public bool IsForceArmyValid()
        {
            return battleSimData.IsForceArmyValid();
        }

        public List<tactics_data> GetTacticsData(SimulatorTacticsData[] lstSimulatorTactics)
        {
            return BattleSimData.GetTacticsData(lstSimulatorTactics);
        }

        public attacker_addition GeneralAttackerAdditional()
        {
            return new attacker_addition()
            {
                Construction_damage = (int)(battleSimData.Construction_damage * 100)
            };
        }

        /// <summary>
        /// Each known army needs an entry at its index in dictBirthPlaceOfArmys, or the lookup
        /// throws; AllocAttackersTargets fills those entries after loading. Mercenaries stays
        /// empty, and the assist army, if any, is the only Support entry.
        /// </summary>
        public attacker_forces GetFightForces()
        {
            attacker_forces outForces = new attacker_forces();
            outForces.Mercenaries = new List<force>();
            outForces.Own_forces = new List<force>();
            for (int i = 0; i < battleSimData.lstArmys.Length; ++i)
            {
                SimulatorArmyData saData = battleSimData.lstArmys[i];
                if (saData.army_type == CArmyType.Unknown)
                    continue;
                force fo = CovertForces(saData, battleSimData.dictBirthPlaceOfArmys[i]);
                outForces.Own_forces.Add(fo);
            }
            outForces.Support = new List<force>();
            if (battleSimData.assistArmyData.army_type != CArmyType.Unknown)
            {
                force fo = CovertForces(battleSimData.assistArmyData, battleSimData.birthPlaceOfAssistArmy);
                outForces.Support.Add(fo);
            }

            return outForces;
        }

        /// <summary>
        /// Force_class is OWN_FORCE for every force built here, support included, and Ext_id is
        /// always 0.
        /// </summary>
        private force CovertForces(SimulatorArmyData sa, HoneyComb.Vector2i vPos)
        {
            return new force()
            {
                Army_object_id = sa.GetObjID(),
                Anger_id = sa.GetAngerID(),
                Grid_x = vPos.x,
                Grid_y = vPos.y,
                Force_class = force_class.OWN_FORCE,
                Ext_id = 0
            };
        }

        public defender_addition GeneralDefencerAdditional()
        {
            return new defender_addition()
            {
                Castle_hp = battleSimData.Castle_hp,
                Tower_hp = battleSimData.Tower_hp
            };
        }

        public List<HoneyComb.Vector2i> GetListBirthPlace()
        {
            List<HoneyComb.Vector2i> lstPlace = battleSimData.GetListBirthPlace();
            return lstPlace;
        }

        public HoneyComb.Vector2i GetAssistBirthPlace()
        {
            return battleSimData.birthPlaceOfAssistArmy;
        }

        /// <summary>
        /// Creates the file if needed and writes battleSimData.ToJson(), whose content depends on
        /// the static BattleSimulator.simulatorType.
        /// </summary>
        public void SaveData(string path)
        {
            if (!FileHelper.isFileExists(path))
            {
                FileHelper.CreateFile(path, false);
            }
            string json = battleSimData.ToJson();
            FileHelper.WriteStream(path, json);
        }

        public void ReadData(string szpath)
        {
            // An empty argument falls back to data/temp_sim.json.
            string path = string.IsNullOrEmpty(szpath) ? PathConst.OSPersistDataPath() + "data/temp_sim.json" : szpath;
            // The path is cached before the file is checked, so a missing file is still remembered
            // as the last one.
            SaveLogCache(path);
            // A new object replaces battleSimData, so other holders of the old one no longer see
            // changes; if the file is missing, this default data stays.
            battleSimData = new BattleSimData();
            DestroyAttakcerTargets();
            if (!FileHelper.isFileExists(path))
            {
                LogDebug.Log(new object[] { ("Read file from json Error!") });
            }
            else
            {
                JsonData jsonData = JsonMapper.ToObject(FileHelper.ReadStream(path));
                if (jsonData == null)
                {
                    LogDebug.Log(new object[] { ("The json format is error") });
                    return;
                }
                battleSimData.ToData(jsonData);
                // Keeps the static simulator type in step with the loaded data, which ToJson later
                // reads.
                BattleSimulator.simulatorType = battleSimData.simulatorType;
                AllocAttackersTargets();
            }
        }

        /// <summary>
        /// Creates markers only for keys not yet in dictTarget. Null or Unknown slots get a zero
        /// birthplace, and the last loop zeroes keys from lstArmys.Length up to the dictionary
        /// count; for example, three armies and five entries zero keys 3 and 4.
        /// </summary>
        public void AllocAttackersTargets()
        {
            //增援部队
            if (battleSimData.assistArmyData.army_type != CArmyType.Unknown &&
                !dictTarget.ContainsKey(-1))
            {
                Vector3 pos = HoneyComb.HexCoordinates.HexToWorld(battleSimData.birthPlaceOfAssistArmy.ToVector3i()).XZToWorld();
                AllocSignal(-1, battleSimData.assistArmyData.army_type, battleSimData.assistArmyData.armyLevel, pos);
            }
            int index = 0;
            for (; index < battleSimData.lstArmys.Length; ++index)
            {
                SimulatorArmyData data = battleSimData.lstArmys[index];
                if (data != null && data.army_type != CArmyType.Unknown)
                {
                    if (!dictTarget.ContainsKey(index))
                    {
                        // A known army must already have a birthplace entry, or this lookup
                        // throws.
                        Vector3 pos = HoneyComb.HexCoordinates.HexToWorld(battleSimData.dictBirthPlaceOfArmys[index].ToVector3i()).XZToWorld();
                        AllocSignal(index, data.army_type, data.armyLevel, pos);
                    }
                }
                else
                {
                    battleSimData.dictBirthPlaceOfArmys[index] = Vector2i.zero;
                }
            }

            for (int count = battleSimData.dictBirthPlaceOfArmys.Count; index < count; ++index)
            {
                battleSimData.dictBirthPlaceOfArmys[index] = Vector2i.zero;
            }
        }

        #region  方法
        /// <summary>
        /// The object id uses the same type*100+level scheme as GetTemplateID. An existing marker
        /// under the same key is replaced in dictTarget without being destroyed, and it stays a
        /// child of this transform.
        /// </summary>
        public void AllocSignal(int keyIndex, CArmyType aType, int level, Vector3 pos)
        {
            int objid = ObjectUtil.GetObjectId(editor_object_type.ARMY, (int)aType * 100 + level);
            GameObject go = UnitFactory.Instance().CreateByObjID(objid, 1, string.Empty);
            go.transform.parent = this.transform;
            go.transform.position = pos;
            go.GetComponentInChildren<SoldierModelUIControl>().SetOpposeOnEditor(CampBelongType.Camp_Mine);
            dictTarget[keyIndex] = go;
        }

        /// <summary>
        /// DestroyImmediate removes the child at once, so index stays 0 and childCount shrinks
        /// until every child is gone, including any not listed in dictTarget.
        /// </summary>
        public void DestroyAttakcerTargets()
        {
            int index = 0;
            for (; index < transform.childCount; )
                GameObject.DestroyImmediate(transform.GetChild(index).gameObject);
            dictTarget.Clear();
        }

        /// <summary>
        /// Does nothing for a key without a marker; with isAssist, pos is stored as the assist
        /// birthplace instead of under key.
        /// </summary>
        public void RefreshTargetPos(int key, HoneyComb.Vector2i pos, bool isAssist = false)
        {
            if (dictTarget.ContainsKey(key))
            {
                if (isAssist)
                    battleSimData.birthPlaceOfAssistArmy = pos;
                else
                    battleSimData.dictBirthPlaceOfArmys[key] = pos;
                dictTarget[key].transform.position = HoneyComb.HexCoordinates.HexToWorld(pos.ToVector3i()).XZToWorld();
            }
        }

        /// <summary>
        /// Rebuilds the marker only when the type changes or no marker exists, so a change of level
        /// alone keeps the old model. The position comes from the assist birthplace for key -1 when
        /// the assist type is known, otherwise from the army's birthplace entry, else the world
        /// origin. The new model is made before the old one is destroyed.
        /// </summary>
        public void AllocAttackerTarget(int newtype, int newlevel, int oldType, int keyIndex, CampBelongType camp)
        {
            if (newtype != oldType || !dictTarget.ContainsKey(keyIndex))
            {
                Vector3 pos = Vector3.zero;
                if (keyIndex == -1)
                {
                    if (battleSimData.assistArmyData.army_type != CArmyType.Unknown)
                    {
                        pos = HoneyComb.HexCoordinates.HexToWorld(battleSimData.birthPlaceOfAssistArmy.ToVector3i()).XZToWorld();
                    }
                }
                else if (battleSimData.dictBirthPlaceOfArmys.ContainsKey(keyIndex))
                {
                    pos = HoneyComb.HexCoordinates.HexToWorld(battleSimData.dictBirthPlaceOfArmys[keyIndex].ToVector3i()).XZToWorld();
                }
                int objId = ObjectUtil.GetObjectId(editor_object_type.ARMY, newtype * 100 + newlevel);
                GameObject go = UnitFactory.Instance().CreateByObjID(objId, 1, string.Empty);
                go.transform.parent = this.transform;
                go.transform.position = pos;
                go.GetComponentInChildren<SoldierModelUIControl>().SetOpposeOnEditor(camp);
                if (dictTarget.ContainsKey(keyIndex) && dictTarget[keyIndex] != null)
                    GameObject.DestroyImmediate(dictTarget[keyIndex]);
                dictTarget[keyIndex] = go;
            }
        } 
        #endregion

        /// <summary>
        /// Removes the key as well, so AllocAttackersTargets will create a fresh marker for that
        /// index.
        /// </summary>
        public void DestroyTarget(int index)
        {
            if (dictTarget.ContainsKey(index))
            {
                GameObject.DestroyImmediate(dictTarget[index]);
                dictTarget.Remove(index);
            }
        }
    }
}
