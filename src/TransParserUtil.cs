/*
 * Static readers that rebuild network data types from the short-keyed JSON used in dumps: PVP
 * data, island data, editor objects and force lists. The nested readers share ParseF, so a change
 * to a force's keys affects own, mercenary, support and garrison lists alike. Null handling
 * varies: some readers return an empty or default object for null input, ParsePVPData returns
 * null, and others index into the input with no null check.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

class TransParserUtil {
    public TransParserUtil() { }
    /// <summary>
    /// Returns an empty list when data is null or not a JSON array, so a missing tactics value
    /// never yields null.
    /// </summary>
    public static List<tactics_data> ParseTacticsData(LitJson.JsonData data) {
        List<tactics_data> retList = new List<tactics_data>();
        if (data != null && data.IsArray) {
            for (int index = 0; index < data.Count; ++index) {
                tactics_data tacData = new tactics_data();
                // In the default unchecked context the int is narrowed to sbyte with wraparound,
                // so values outside -128 to 127 change; for example, 200 becomes -56.
                tacData.Tactics_type = (sbyte)(int.Parse(data[index]["t"].ToString()));
                tacData.Tactics_value = int.Parse(data[index]["v"].ToString());
                retList.Add(tacData);
            }
        }
        return retList;
    }
    public static attacker_addition ParseAttackerAddition(LitJson.JsonData data) {
        attacker_addition retValue = new attacker_addition();
        // A null input yields an object with Construction_damage left at its default.
        if(data != null){
            retValue.Construction_damage = int.Parse(data["d"].ToString());
        }
        return retValue;
    }
    public static defender_addition ParseDefenderAddition(LitJson.JsonData data) {
        defender_addition retValue = new defender_addition();
        if (data != null) {
            retValue.Castle_hp = int.Parse(data["c"].ToString());
            retValue.Tower_hp = int.Parse(data["t"].ToString());
        }
        return retValue;
    }
    public static pvp_battle_data ParsePVPData(LitJson.JsonData data) {
        // Every key from es through cb must be present; only the tactics and addition readers
        // tolerate null values.
        if (data != null) {
            pvp_battle_data retValue = new pvp_battle_data();

            retValue.Defender_editor_objects = TransEditorObjects(data["es"]);
            retValue.Defender_forces = ParseDefenderForce(data["df"]);

            retValue.Attacker_tactics = ParseTacticsData(data["at"]);
            retValue.Defender_tactics = ParseTacticsData(data["dt"]);

            retValue.Attacker_addition = ParseAttackerAddition(data["aa"]);
            retValue.Defender_addition = ParseDefenderAddition(data["da"]);

            retValue.Auto_fight_level = int.Parse(data["afl"].ToString());
            retValue.Defender_level = int.Parse(data["dlv"].ToString());

            retValue.Defender_pk = int.Parse(data["dpk"].ToString());
            retValue.Reward_pk = int.Parse(data["rpk"].ToString());
            retValue.Reward_resource_addition = int.Parse(data["rra"].ToString());
            retValue.Constructing_buildings = SerializeUtil.ToList(data["cb"]);
            return retValue;
        }
        return null;
    }
    /// <summary>
    /// Unlike ParseIslandInfo in DumpDataImporter, this does not read the name n, and it expects
    /// the island fields nested under i of the same object.
    /// </summary>
    public static Planet.WorldIslandData ParseIslandData(LitJson.JsonData data) {
        Planet.WorldIslandData retIslandData = new Planet.WorldIslandData();
        retIslandData.data = new island_data();
        retIslandData.type = (Planet.BattleType)(int.Parse(data["b"].ToString()));
        retIslandData.data.Island_id = int.Parse(data["i"]["i"].ToString());
        retIslandData.data.Enemy_type = (enemy_type)(int.Parse(data["i"]["e"].ToString()));
        retIslandData.data.Level_player_id = long.Parse(data["i"]["d"].ToString());
        retIslandData.data.Level = int.Parse(data["i"]["v"].ToString());
        retIslandData.data.Ext_id = int.Parse(data["i"]["ei"].ToString());
        return retIslandData;
    }
    public static player_editor_objects TransEditorObjects(LitJson.JsonData data) {
        player_editor_objects retPlayer = new player_editor_objects();
        retPlayer.Player_id = long.Parse(data["p"].ToString());
        JsonData eos = data["os"];
        // When os is null, Objects stays unset rather than becoming an empty list.
        if (eos != null) {
            retPlayer.Objects = new List<editor_object>();
            for (int index = 0; index < eos.Count; ++index) {
                editor_object eo = new editor_object();
                eo.Object_id = int.Parse(eos[index]["oi"].ToString());
                eo.Instance_id = int.Parse(eos[index]["ii"].ToString());
                eo.Grid_x = int.Parse(eos[index]["x"].ToString());
                eo.Grid_y = int.Parse(eos[index]["y"].ToString());
                eo.Facade_id = int.Parse(eos[index]["f"].ToString());
                eo.Direction = int.Parse(eos[index]["d"].ToString());
                retPlayer.Objects.Add(eo);
            }
        }
        return retPlayer;
    }
    /// <summary>
    /// Own and garrison lists come from of and gf, and each goes through ParseListForces, so a null
    /// value gives an empty list.
    /// </summary>
    public static defender_forces ParseDefenderForce(LitJson.JsonData data) {
        defender_forces retForces = new defender_forces();
        retForces.Own_forces = ParseListForces(data["of"]);
        retForces.Garrison_forces = ParseListForces(data["gf"]);
        return retForces;
    }
    public static attacker_forces ParseAttackerForce(LitJson.JsonData data) {
        JsonData ofData = data["of"];
        JsonData mfData = data["mf"];
        JsonData sfData = data["sf"];
        attacker_forces forces = new attacker_forces();
        forces.Own_forces = ParseListForces(ofData);
        forces.Mercenaries = ParseListForces(mfData);
        forces.Support = ParseListForces(sfData);
        return forces;
    }
    /// <summary>
    /// Null data gives an empty list; each element is parsed by ParseF in order.
    /// </summary>
    public static List<force> ParseListForces(LitJson.JsonData data) {
        List<force> retForces = new List<force>();
        if (data != null) {
            for (int index = 0; index < data.Count; ++index) {
                retForces.Add(ParseF(data[index]));
            }
        }
        return retForces;
    }

    static force ParseF(LitJson.JsonData data) {
        force retForce = new force();
        retForce.Army_object_id = int.Parse(data["oid"].ToString());
        retForce.Anger_id = int.Parse(data["aid"].ToString());
        retForce.Grid_x = int.Parse(data["x"].ToString());
        retForce.Grid_y = int.Parse(data["y"].ToString());
        retForce.Force_class = (force_class)(int.Parse(data["fc"].ToString()));
        // The iid key fills Ext_id.
        retForce.Ext_id = int.Parse(data["iid"].ToString());
        retForce.Camp_id = int.Parse(data["ci"].ToString());
        return retForce;
    }
}
