/*
 * Holds the settings of one battle simulation, turns them to and from LitJson, and starts a PVE
 * run from them. BattleSimData carries the attacker armies, their hex birthplaces, the assist
 * army, tactics for both sides, AI settings and hp or damage bonuses. SimulatorInitializer owns
 * one BattleSimData and reads or writes it through ToJson and ToData. BattleSimulator is a scene
 * singleton whose DoSimulator builds battle arguments with PVEInitializer, hands them to
 * BattleSceneHandler and then calls Run. The static BattleSimulator.simulatorType is shared state:
 * ReadData sets it from loaded data, DoSimulator_InspectorEditor sets it to PVE, and ToJson reads
 * it to decide what to write.
 */
using Planet;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HoneyComb
{
    /// <summary>
    /// Settings of one simulation; its array fields start as empty arrays, so loops over them need
    /// no null check.
    /// </summary>
    public class BattleSimData
    {
        /// <summary>
        /// Castle and tower hp bonuses for the defender, copied unchanged into defender_addition by
        /// GeneralDefencerAdditional.
        /// </summary>
        public int Castle_hp;
        /// <summary>
        /// Attacker's building damage bonus as a float; GeneralAttackerAdditional multiplies it by
        /// 100 and truncates it, so 0.5 becomes 50.
        /// </summary>
        public float Construction_damage;
        public int Tower_hp;

        //AI信息
        public int ai_Attack = 1;

        public int ai_Defence;
        public int ai_Retrate;
        public int aiType = 1;
        public bool _setRetreatPosMode;
        /// <summary>
        /// The assist army is stored apart from lstArmys: an army_type of Unknown means there is no
        /// assist, and its birthplace has its own field rather than a dictionary entry.
        /// </summary>
        public SimulatorArmyData assistArmyData = new SimulatorArmyData();
        public HoneyComb.Vector2i birthPlaceOfAssistArmy = HoneyComb.Vector2i.zero;

        //怪点出兵信息
        public SimulatorArmyData[] lstArmys = new SimulatorArmyData[0];

        //增益效果
        public SimulatorTacticsData[] lstAtkTactics = new SimulatorTacticsData[0];
        public SimulatorTacticsData[] lstDefTactics = new SimulatorTacticsData[0];

        //每个出战部队对应的出兵点位信息
        public Dictionary<int, HoneyComb.Vector2i> dictBirthPlaceOfArmys = new Dictionary<int, Vector2i>();
        /// <summary>
        /// Vector3i.up is also the value ToVector3 returns for a null JSON node.
        /// </summary>
        public HoneyComb.Vector3i vector3iRetreatTargetPos = Vector3i.up;
        public bool isTeamPassThrough = true;

        public string levelName = string.Empty;
        public string levelNotice = string.Empty;
        public long level_ex_isLandID = 3000L;

        public SimulatorType simulatorType = SimulatorType.Simulator_Unknown;

        /// <summary>
        /// Resets the type, armies, birthplaces, tactics and bonuses; AI settings, retreat target,
        /// pass-through flag and the level name, notice and id keep their values, as does the
        /// assist army's angerLevel.
        /// </summary>
        public void Clear()
        {
            simulatorType = SimulatorType.Simulator_Unknown;
            assistArmyData.Clear();
            dictBirthPlaceOfArmys.Clear();
            birthPlaceOfAssistArmy = Vector2i.zero;

            Construction_damage = 0;
            Castle_hp = 0;
            Tower_hp = 0;
            lstArmys = new SimulatorArmyData[0];
            lstAtkTactics = new SimulatorTacticsData[0];
            lstDefTactics = new SimulatorTacticsData[0];
        }

        //--------------json转换----------------------
        public string ToJson()
        {
            // The branch taken depends on the static BattleSimulator.simulatorType, not on this
            // object's simulatorType; when it is Unknown, only the "simulator" key is written, and
            // ToData then reads nothing else.
            LitJson.JsonData json = new LitJson.JsonData();
            json["simulator"] = (int)BattleSimulator.simulatorType;
            if (BattleSimulator.simulatorType != SimulatorType.Simulator_Unknown)
            {
                json["assist"] = assistArmyData.ToJsonData();
                json["assist_birth"] = Vector2iToJsonData(birthPlaceOfAssistArmy);
                // These helpers return null for an empty collection; the matching readers in
                // ToData turn a null node back into an empty collection.
                json["lst_armys"] = ListAmrysToJsonData();
                json["dict_armys_birth"] = DictArmysBirthPlaceToJsonData();
                json["attacker_tactics"] = ListTacticsToJsonData(lstAtkTactics);
                // Numeric settings are stored as strings; ToData parses each one back with
                // int.Parse or float.Parse, which throw on a malformed value.
                json["construction_damage"] = Construction_damage.ToString();
                json["ai_attack"] = ai_Attack.ToString();
                json["ai_retrate"] = ai_Retrate.ToString();
                json["ai_defence"] = ai_Defence.ToString();
                json["ai_type"] = aiType.ToString();
                json["ai_retreat_pos"] = V3ToJsonData(vector3iRetreatTargetPos);
                json["is_team_passthrough"] = isTeamPassThrough;
                json["defencer_tactics"] = ListTacticsToJsonData(lstDefTactics);
                json["castle_hp"] = Castle_hp.ToString();
                json["tower_hp"] = Tower_hp.ToString();
                // The retreat target is written under both ai_retreat_pos and runTargetPos; ToData
                // assigns the field from each in turn, so the value from runTargetPos, read later,
                // is the one kept.
                json["runTargetPos"] = V3ToJsonData(vector3iRetreatTargetPos);
                // bool.ToString gives "True" or "False", which bool.Parse in ToData accepts.
                json["set_retreate_mode"] = _setRetreatPosMode.ToString();
                json["level_name"] = levelName;
                json["level_notice"] = levelNotice;
                json["level_id"] = level_ex_isLandID;
            }
            return json.ToJson();
        }

        public LitJson.JsonData V3ToJsonData(Vector3i v3){
            LitJson.JsonData json = new LitJson.JsonData();
            json["x"] = v3.x;
            json["y"] = v3.y;
            json["z"] = v3.z;
            return json;
        }

        public void ToData(LitJson.JsonData data){
            // "simulator" is parsed first; an Unknown value skips every other key and leaves the
            // remaining fields as they were.
            simulatorType = (SimulatorType)int.Parse(data["simulator"].ToString());
            if (simulatorType != SimulatorType.Simulator_Unknown){
                assistArmyData.ToData(data["assist"]);
                birthPlaceOfAssistArmy = JsonToVector2i(data["assist_birth"]);
                lstArmys = JsonToListArmys(data["lst_armys"]);
                // JsonToDictBirthPlaceOfArmys clears and refills the existing dictionary and
                // returns that same instance.
                dictBirthPlaceOfArmys = JsonToDictBirthPlaceOfArmys(data["dict_armys_birth"]);
                lstAtkTactics = JsonToListTactics(data["attacker_tactics"]);
                Construction_damage = float.Parse(data["construction_damage"].ToString());
                ai_Attack = int.Parse(data["ai_attack"].ToString());
                ai_Retrate = int.Parse(data["ai_retrate"].ToString());
                ai_Defence = int.Parse(data["ai_defence"].ToString());
                aiType = int.Parse(data["ai_type"].ToString());
                vector3iRetreatTargetPos = ToVector3(data["ai_retreat_pos"]);
                isTeamPassThrough = bool.Parse(data["is_team_passthrough"].ToString());
                lstDefTactics = JsonToListTactics(data["defencer_tactics"]);
                Castle_hp = int.Parse(data["castle_hp"].ToString());
                Tower_hp = int.Parse(data["tower_hp"].ToString());
                vector3iRetreatTargetPos = ToVector3(data["runTargetPos"]);
                _setRetreatPosMode = bool.Parse(data["set_retreate_mode"].ToString());
                levelName = data["level_name"].ToString();
                levelNotice = data["level_notice"].ToString();
                level_ex_isLandID = long.Parse(data["level_id"].ToString());
            }
        }

        /// <summary>
        /// A null node gives Vector3i.up, the value the retreat field starts with.
        /// </summary>
        public HoneyComb.Vector3i ToVector3(LitJson.JsonData data){
            if (data != null)
            {
                int x = int.Parse(data["x"].ToString());
                int y = int.Parse(data["y"].ToString());
                int z = int.Parse(data["z"].ToString());
                return new Vector3i(x, y, z);
            }
            return Vector3i.up;
        }

        /// <summary>
        /// Collects birthplaces in lstArmys order, but only for armies with a known type that have
        /// an entry, and then appends the assist birthplace last if there is an assist. For
        /// example, armies [A, Unknown, B] with entries for 0 and 2, plus an assist, give [place0,
        /// place2, assistPlace].
        /// </summary>
        public List<Vector2i> GetListBirthPlace(){
            List<Vector2i> outVector2is = new List<Vector2i>();
            for (int index = 0; index < lstArmys.Length; ++index) {
                SimulatorArmyData armyData = lstArmys[index];
                if (armyData.army_type != CArmyType.Unknown &&
                    dictBirthPlaceOfArmys.ContainsKey(index)) {
                        outVector2is.Add(dictBirthPlaceOfArmys[index]);
                }
            }
            if (assistArmyData.army_type != CArmyType.Unknown) {
                outVector2is.Add(birthPlaceOfAssistArmy);
            }
            return outVector2is;
        }

        /// <summary>
        /// Skips null slots and slots with tacticsType -1. The sbyte cast keeps only the low byte,
        /// so types above 127 wrap. The value comes from TacticsUtil using the type and level, not
        /// from tacticsValue.
        /// </summary>
        public static List<tactics_data> GetTacticsData(SimulatorTacticsData[] lstSimulatorTactics)
        {
            List<tactics_data> outTactics = new List<tactics_data>();
            for (int i = 0; i < lstSimulatorTactics.Length; ++i)
            {
                SimulatorTacticsData sTactics = lstSimulatorTactics[i];
                if (sTactics != null && sTactics.tacticsType != -1)
                {
                    tactics_data data = new tactics_data();
                    data.Tactics_type = (sbyte)sTactics.tacticsType;
                    data.Tactics_value = TacticsUtil.GetTacticsEffectValue(sTactics.tacticsType, sTactics.tacticsLevel);
                    outTactics.Add(data);
                }
            }
            return outTactics;
        }

        /// <summary>
        /// True as soon as one non-null army with a known type is found; an empty array or an array
        /// of only Unknown slots gives false.
        /// </summary>
        public bool IsForceArmyValid()
        {
            if (lstArmys.Length == 0)
                return false;
            bool hasValid = false;
            for (int i = 0; i < lstArmys.Length; ++i)
                if (lstArmys[i] != null && lstArmys[i].army_type != CArmyType.Unknown)
                {
                    hasValid = true;
                    break;
                }
            return hasValid;
        }

        /// <summary>
        /// Logs the attacker's assist army, armies, tactics and damage bonus, then the defender's
        /// tactics and hp bonuses, to the Unity console.
        /// </summary>
        public void DebugInfo()
        {
            // needEmpty puts two spaces between entries but none before the first; it is reset
            // before each list.
            bool needEmpty = false;
            Debug.Log("--进攻方信息: ");
            Debug.Log("援军: " + assistArmyData.GetTemplateID() + ", " + birthPlaceOfAssistArmy);
            List<HoneyComb.Vector2i> lstPlace = GetListBirthPlace();
            string debugInfo = "出战部队:\n[";
            int index = 0;
            int birhPlaceIndex = 0;
            for (; index < lstArmys.Length; ++index)
            {
                SimulatorArmyData armyData = lstArmys[index];
                if (armyData.army_type != CArmyType.Unknown)
                {
                    if (needEmpty)
                    {
                        debugInfo += "  ";
                    }
                    needEmpty = true;

                    // lstPlace holds the birthplaces of valid armies in the same order, so
                    // birhPlaceIndex advances only on valid armies, pairing each army with its own
                    // place.
                    debugInfo += "(" + armyData.GetTemplateID() + ", " + lstPlace[birhPlaceIndex] + ")";
                    birhPlaceIndex++;
                }
            }
            debugInfo += "]\n";
            Debug.Log(debugInfo);
            needEmpty = false;

            List<tactics_data> lstTactics = GetTacticsData(lstAtkTactics);
            string debugInfo1 = "战术信息： \n[";
            for (int i = 0; i < lstTactics.Count; ++i)
            {
                if (needEmpty)
                {
                    debugInfo1 += "  ";
                }
                needEmpty = true;
                debugInfo1 += "(" + lstTactics[i].Tactics_type + ", " + lstTactics[i].Tactics_value + ")";
            }
            debugInfo1 += "]";
            Debug.Log(debugInfo1);
            Debug.Log("进攻方建筑伤害加成：" + Construction_damage);

            Debug.Log("--防守方信息: ");
            debugInfo1 = "战术信息： \n[";
            lstTactics = GetTacticsData(lstDefTactics);
            needEmpty = false;
            for (int i = 0; i < lstTactics.Count; ++i)
            {
                if (needEmpty)
                {
                    debugInfo1 += "  ";
                }
                needEmpty = true;
                debugInfo1 += "(" + lstTactics[i].Tactics_type + ", " + lstTactics[i].Tactics_value + ")";
            }
            debugInfo1 += "]";
            Debug.Log(debugInfo1);

            Debug.Log("城堡血量加成：" + Castle_hp);
            Debug.Log("箭塔炮塔血量加成：" + Tower_hp);
        }

        #region private method
        private LitJson.JsonData Vector2iToJsonData(HoneyComb.Vector2i v)
        {
            LitJson.JsonData json = new LitJson.JsonData();
            json["x"] = v.x;
            json["y"] = v.y;
            return json;
        }

        /// <summary>
        /// Unlike ToVector3 there is no null check, so assist_birth must be present whenever the
        /// type is not Unknown.
        /// </summary>
        private HoneyComb.Vector2i JsonToVector2i(LitJson.JsonData data)
        {
            HoneyComb.Vector2i v = Vector2i.zero;
            v.x = int.Parse(data["x"].ToString());
            v.y = int.Parse(data["y"].ToString());
            return v;
        }

        /// <summary>
        /// Every slot is written, Unknown ones included, so array positions stay aligned with the
        /// index keys of dictBirthPlaceOfArmys.
        /// </summary>
        private LitJson.JsonData ListAmrysToJsonData()
        {
            LitJson.JsonData json = null;
            if (lstArmys != null && lstArmys.Length > 0)
            {
                json = new LitJson.JsonData();
                foreach (var army in lstArmys)
                {
                    json.Add(army.ToJsonData());
                }
            }
            return json;
        }

        /// <summary>
        /// Rebuilds the array in node order, so positions again match the keys read from
        /// dict_armys_birth.
        /// </summary>
        private SimulatorArmyData[] JsonToListArmys(LitJson.JsonData data)
        {
            SimulatorArmyData[] armys = new SimulatorArmyData[0];
            if (data != null)
            {
                List<SimulatorArmyData> lists = new List<SimulatorArmyData>();
                for (int i = 0; i < data.Count; ++i)
                {
                    lists.Add(new SimulatorArmyData().ToData(data[i]));
                }
                armys = lists.ToArray();
            }
            return armys;
        }

        /// <summary>
        /// Writes the dictionary as an array of {index, x, y} objects, with the index stored as a
        /// string and parsed back by JsonToDictBirthPlaceOfArmys.
        /// </summary>
        private LitJson.JsonData DictArmysBirthPlaceToJsonData()
        {
            LitJson.JsonData json = null;
            if (dictBirthPlaceOfArmys != null && dictBirthPlaceOfArmys.Count > 0)
            {
                json = new LitJson.JsonData();
                foreach (var pair in dictBirthPlaceOfArmys)
                {
                    LitJson.JsonData js = new LitJson.JsonData();
                    js["index"] = pair.Key.ToString();
                    js["x"] = pair.Value.x;
                    js["y"] = pair.Value.y;
                    json.Add(js);
                }
            }
            return json;
        }

        /// <summary>
        /// Works on the field itself rather than on a new dictionary; Dictionary.Add throws if the
        /// data repeats an index.
        /// </summary>
        private Dictionary<int, HoneyComb.Vector2i> JsonToDictBirthPlaceOfArmys(LitJson.JsonData data)
        {
            dictBirthPlaceOfArmys.Clear();
            if (data != null)
            {
                for (int i = 0; i < data.Count; ++i)
                {
                    int index = int.Parse(data[i]["index"].ToString());
                    int x = int.Parse(data[i]["x"].ToString());
                    int y = int.Parse(data[i]["y"].ToString());
                    dictBirthPlaceOfArmys.Add(index, new Vector2i(x, y));
                }
            }
            return dictBirthPlaceOfArmys;
        }

        private LitJson.JsonData ListTacticsToJsonData(SimulatorTacticsData[] lstTactics)
        {
            LitJson.JsonData json = null;
            if (lstTactics != null && lstTactics.Length > 0)
            {
                json = new LitJson.JsonData();
                foreach (var tactics in lstTactics)
                {
                    json.Add(tactics.ToJsonData());
                }
            }
            return json;
        }

        /// <summary>
        /// Each node is read into a fresh SimulatorTacticsData, whose ToData returns itself for
        /// this one-line use.
        /// </summary>
        private SimulatorTacticsData[] JsonToListTactics(LitJson.JsonData data)
        {
            SimulatorTacticsData[] armys = new SimulatorTacticsData[0];
            if (data != null)
            {
                List<SimulatorTacticsData> lists = new List<SimulatorTacticsData>();
                for (int i = 0; i < data.Count; ++i)
                {
                    lists.Add(new SimulatorTacticsData().ToData(data[i]));
                }
                armys = lists.ToArray();
            }
            return armys;
        }
        #endregion
    }

    /// <summary>
    /// Scene singleton that launches simulated PVE battles; its static fields carry the simulator
    /// state between the editor side and the battle.
    /// </summary>
    public class BattleSimulator : MonoBehaviour
    {
        static bool bInitConf = false;
        /// <summary>
        /// Awake assigns this, so the last BattleSimulator to wake becomes the instance.
        /// </summary>
        private static BattleSimulator instance;

        private SimulatorInitializer initialzier;
        public static bool bSimulatoring = false;
        public static long simulator_level_ex_id = 0;

        public static SimulatorType simulatorType = SimulatorType.Simulator_Unknown;

        /// <summary>
        /// Caches the SimulatorInitializer on the same GameObject, which is null if there is none.
        /// </summary>
        void Awake()
        {
            instance = this;
            this.gameObject.name = "BattleSimulator";
            initialzier = GetComponent<SimulatorInitializer>();
        }

        void Start()
        {
            if (!bInitConf)
            {
                bInitConf = true;
            }
        }

        /// <summary>
        /// Returns the cached instance or builds a new GameObject. AddComponent runs Awake at once,
        /// and on this fresh object GetComponent&lt;SimulatorInitializer&gt;() finds nothing, since
        /// only BattleSimulator was added.
        /// </summary>
        public static BattleSimulator Instance()
        {
            if (instance == null)
            {
                GameObject go = new GameObject();
                go.name = "BattleSimulator";
                instance = go.AddComponent<BattleSimulator>();
            }
            return instance;
        }

        public SimulatorInitializer Initialzier()
        {
            return initialzier;
        }

        /// <summary>
        /// 实际战斗 快捷模式
        /// </summary>
        public static void DoSimulator(Construction.TemplateTerrain tt)
        {
            // bSimulatoring records whether the battle was actually launched.
            bSimulatoring = Instance().DoSimulator_InspectorEditor(tt);
        }

        /// <summary>
        /// PVE and PVP both count as active; only Simulator_Unknown is inactive.
        /// </summary>
        public static bool IsSimulatorActive()
        {
            return simulatorType != SimulatorType.Simulator_Unknown;
        }

        /// <summary>
        /// Sets the static type to PVE before building arguments, so it stays PVE even when false
        /// is returned. GetComponent is called again here rather than using the cached initialzier.
        /// BattleSceneHandler receives the arguments plus the level-ex data for
        /// simulator_level_ex_id, and Run is called only when DoInitializer produced arguments.
        /// </summary>
        public bool DoSimulator_InspectorEditor(Construction.TemplateTerrain tt)
        {
            simulatorType = SimulatorType.Simulator_PVE;

            SimulatorInitializer sInitializer = GetComponent<SimulatorInitializer>();
            PVEInitializer iInitializer = new PVEInitializer();
            BSHandlerArgs bsArgs = iInitializer.DoInitializer(sInitializer, tt);
            if (bsArgs != null)
            {
                BattleSceneHandler.SetArgs(bsArgs, LevelExUtil.GetArgs2(simulator_level_ex_id));
                BattleSceneHandler.Run();
                return true;
            }
            return false;
        }
    }

    /// <summary>
    /// Turns a SimulatorInitializer into battle arguments for a PVE fight against creeps.
    /// </summary>
    public class PVEInitializer
    {
        /// <summary>
        /// Logs an error and returns null when there is no initializer or no valid attacking army,
        /// so at least one army must be placed first. Otherwise it builds a PVE island with a fixed
        /// level player id and creep enemies, then bundles the terrain, that island and
        /// GetFightForces() into BSHandlerArgs together with the initializer.
        /// </summary>
        public BSHandlerArgs DoInitializer(SimulatorInitializer initializer, Construction.TemplateTerrain tt)
        {
            if (initializer == null || !initializer.IsForceArmyValid())
            {
                Debug.LogError("必须要先出兵！");
                return null;
            }

            WorldIslandData data = new WorldIslandData();
            data.data = new island_data();
            data.type = BattleType.PVE;
            data.data.Level_player_id = 2000;
            data.data.Enemy_type = enemy_type.Creeps;

            return new BSHandlerArgs(
                new global::PlaneHexMap.BattleSimulatorData(tt, null, 1, data, initializer.GetFightForces())
                , initializer);
        }

        /// <summary>
        /// Fills only the attacker's tactics and attacker_addition from the initializer's data.
        /// </summary>
        public pve_battle_data GetBattle_Data(SimulatorInitializer snitialzier){
            return new pve_battle_data()
            {
                Attacker_tactics = snitialzier.GetTacticsData(snitialzier.battleSimData.lstAtkTactics),
                Attacker_addition = snitialzier.GeneralAttackerAdditional()
            };
        }
    }

    public class PVPInitializer
    {
        /// <summary>
        /// Uses a defender editor-object list with a fixed player id and no objects, and takes
        /// tactics and additions for both sides from battleSimData.
        /// </summary>
        public pvp_battle_data Getpvp_battle_data(SimulatorInitializer snitialzier){
            pvp_battle_data battleData = new pvp_battle_data();
            battleData.Defender_editor_objects = new player_editor_objects();
            battleData.Defender_editor_objects.Player_id = 10001;
            battleData.Defender_editor_objects.Objects = null;
            battleData.Attacker_tactics = snitialzier.GetTacticsData(snitialzier.battleSimData.lstAtkTactics);
            battleData.Attacker_addition = snitialzier.GeneralAttackerAdditional();
            battleData.Defender_tactics = snitialzier.GetTacticsData(snitialzier.battleSimData.lstDefTactics);
            battleData.Defender_addition = snitialzier.GeneralDefencerAdditional();
            return battleData;
        }

        /// <summary>
        /// Overload that carries the given editor objects and leaves all tactics and additions
        /// null.
        /// </summary>
        pvp_battle_data Getpvp_battle_data(List<editor_object> _objects){
            pvp_battle_data battleData = new pvp_battle_data();
            battleData.Defender_editor_objects = new player_editor_objects();
            battleData.Defender_editor_objects.Player_id = 10001;
            battleData.Defender_editor_objects.Objects = _objects;
            battleData.Attacker_tactics = null;
            battleData.Attacker_addition = null;
            battleData.Defender_tactics = null;
            battleData.Defender_addition = null;
            return battleData;
        }

        public attacker_forces GetAttackerForces(){
            return null;
        }


    }
}
