/*
 * Converts battle setup objects into compact LitJson trees with short keys, covering the world
 * island, PVP data and attacker or defender forces. Most numeric and enum fields are cast to long
 * before assignment, so they are stored as JSON longs. The public entry points build nested
 * objects through the private helpers. Force and tactics lists always come out as arrays, which
 * are empty when the input list is null.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class TransSerializeUtil
{
    public static JsonData SerializeToWorldIsland(Planet.WorldIslandData island)
    {
        JsonData jd = new JsonData();
        // The double cast turns the enum into its int value and then into a long.
        jd["b"] = (long)(int)island.type;
        jd["i"] = SerialzieIslandData(island.data);
        return jd;
    }

    public static JsonData SerializeToPVP(pvp_battle_data pvp)
    {
        // A null pvp yields null rather than an empty object.
        JsonData jd = null;
        if(pvp != null)
        {
            jd = new JsonData();
            jd["es"] = SerializeEditorObjects(pvp.Defender_editor_objects);
            jd["df"] = SerializeToDefencerForce(pvp.Defender_forces);
            jd["at"] = SerializeTacticsList(pvp.Attacker_tactics);
            jd["dt"] = SerializeTacticsList(pvp.Defender_tactics);
            jd["aa"] = SerializeAttackerAddition(pvp.Attacker_addition);
            jd["da"] = SerialzieDefenderAddition(pvp.Defender_addition);
            jd["afl"] = (long)pvp.Auto_fight_level;
            jd["dlv"] = (long)pvp.Defender_level;
            jd["dpk"] = (long)pvp.Defender_pk;
            jd["rpk"] = (long)pvp.Reward_pk;
            jd["rra"] = (long)pvp.Reward_resource_addition;
            jd["cb"] = SerializeUtil.ListToJsonData(pvp.Constructing_buildings);
        }
        return jd;
    }

    private static JsonData SerializeEditorObjects(player_editor_objects objs)
    {
        // A null objs still returns a new JsonData with no keys set.
        JsonData jd = new JsonData();

        if(objs != null)
        {
            jd["p"] = objs.Player_id;
            jd["os"] = ToListEditorObjects(objs.Objects);
        }
        return jd;
    }

    private static JsonData ToListEditorObjects(List<editor_object> lstObj)
    {
        // Returns null for a null or empty list, unlike ToForcesList, which returns an empty
        // array.
        JsonData jd = null;
        if(lstObj != null && lstObj.Count > 0)
        {
            jd = new JsonData();
            for(int i=0; i<lstObj.Count; i++)
            {
                editor_object oj = lstObj[i];
                JsonData jdo = new JsonData();
                jdo["oi"] = (long)oj.Object_id;
                jdo["ii"] = (long)oj.Instance_id;
                jdo["x"] = (long)oj.Grid_x;
                jdo["y"] = (long)oj.Grid_y;
                jdo["f"] = (long)oj.Facade_id;
                jdo["d"] = (long)oj.Direction;
                jd.Add(jdo);
            }
        }
        return jd;
    }

    private static JsonData SerialzieIslandData(island_data isData)
    {
        JsonData jd = new JsonData();
        jd["i"] = (long)isData.Island_id;
        jd["e"] = (long)isData.Enemy_type;
        jd["d"] = isData.Level_player_id;
        jd["ei"] = (long)isData.Ext_id;
        jd["v"] = (long)isData.Level;
        jd["n"] = isData.Name;
        return jd;
    }

    /// <summary>
    /// Unlike the PVP entry point, df is read without a null check, so callers must pass a non-null
    /// value.
    /// </summary>
    public static JsonData SerializeToDefencerForce(defender_forces df)
    {
        JsonData jd = new JsonData();
        jd["of"] = ToForcesList(df.Own_forces);
        jd["gf"] = ToForcesList(df.Garrison_forces);
        return jd;
    }

    public static JsonData SerializeToAttackerForce(attacker_forces af)
    {
        JsonData jd = new JsonData();
        jd["of"] = ToForcesList(af.Own_forces);
        jd["mf"] = ToForcesList(af.Mercenaries);
        jd["sf"] = ToForcesList(af.Support);
        return jd;
    }

    private static JsonData ToForcesList(List<force> lst)
    {
        JsonData jd = new JsonData();
        // Setting the array type first means a null or empty list still yields an array.
        jd.SetJsonType(JsonType.Array);
        if(lst != null)
        {
            for(int i=0; i<lst.Count; i++)
            {
                jd.Add(ToForce(lst[i]));
            }
        }
        
        return jd;
    }

    private static JsonData ToForce(force f)
    {
        JsonData jd = new JsonData();
        // Keys: oid object id, aid anger id, x and y grid, fc force class, iid ext id, ci camp id.
        jd["oid"] = (long)f.Army_object_id;
        jd["aid"] = (long)f.Anger_id;
        jd["x"] = (long)f.Grid_x;
        jd["y"] = (long)f.Grid_y;
        jd["fc"] = (long)f.Force_class;
        jd["iid"] = (long)f.Ext_id;
        jd["ci"] = (long)f.Camp_id;
        return jd;
    }

    public static JsonData SerializeTacticsList(List<tactics_data> lst)
    {
        JsonData jd = new JsonData();
        jd.SetJsonType(JsonType.Array);
        if (lst != null)
        {
            for (int i = 0; i < lst.Count; i++)
            {
                tactics_data td = lst[i];
                JsonData jdo = new JsonData();
                jdo["t"] = (long)td.Tactics_type;
                jdo["v"] = (long)td.Tactics_value;

                jd.Add(jdo);
            }
        }
        return jd;
    }

    public static JsonData SerializeAttackerAddition(attacker_addition aad)
    {
        JsonData jd = new JsonData();
        // Unlike SerialzieDefenderAddition, aad has no null fallback, so it must be non-null.
        jd["d"] = (long)(aad.Construction_damage != 0 ? aad.Construction_damage : 0);
        return jd;
    }

    public static JsonData SerialzieDefenderAddition(defender_addition dda)
    {
        JsonData jd = new JsonData();
        // A null dda writes 0 for both the castle and the tower hp.
        jd["c"] = (long)(dda != null ? dda.Castle_hp : 0);
        jd["t"] = (long)(dda != null ? dda.Tower_hp : 0);
        return jd;
    }
}
