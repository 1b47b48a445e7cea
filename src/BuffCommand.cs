/*
 * Base for commands that carry buffs per unit, kept as a map from client ID to buff list.
 * SerializeBuff and DeserializeBuff turn that map into a JSON array and back. Subclasses store the
 * array under db, which the JSON constructor reads right after the base constructors run.
 */
using System;
using System.Collections.Generic;

public class BuffCommand : ZentafenCommand
{
    /// <summary>
    /// Field initializers run before the base constructor, so the map already exists when the JSON
    /// constructor fills it.
    /// </summary>
    protected Dictionary<int, List<AtomicBuff>> _dictBuffs = new Dictionary<int, List<AtomicBuff>>();

    protected BuffCommand(int executorID):base(executorID)
    {

    }
    protected BuffCommand(LitJson.JsonData data):base(data)
    {
        DeserializeBuff(data["db"]);
    }

    public Dictionary<int, List<AtomicBuff>> dictBuffs
    {
        get
        {
            return _dictBuffs;
        }
        set
        {
            _dictBuffs = value;
        }
    }
 

    /// <summary>
    /// Returns null, not an empty list, when the ID has no entry.
    /// </summary>
    public List<AtomicBuff> GetBuffs(int clientID)
    {
        if (_dictBuffs.ContainsKey(clientID))
        {
            return _dictBuffs[clientID];
        }
        return null;
    }   

    /// <summary>
    /// Each entry becomes an object with k set to the client ID and v set to pairs of buff id and
    /// round counter. For example, ID 7 holding buff 3 at counter 2 gives [{"k":7,"v":[[3,2]]}]. A
    /// null buff list is written as an empty v array.
    /// </summary>
    protected LitJson.JsonData SerializeBuff()
    {
        LitJson.JsonData buffsData = new LitJson.JsonData();
        buffsData.SetJsonType(LitJson.JsonType.Array);

        var enumerator = dictBuffs.GetEnumerator();

        while (enumerator.MoveNext())
        {
            LitJson.JsonData keyValueData = new LitJson.JsonData();
            keyValueData["k"] = enumerator.Current.Key;
            LitJson.JsonData buffsListData = new LitJson.JsonData();
            buffsListData.SetJsonType(LitJson.JsonType.Array);

            int idx = 0;
            while (enumerator.Current.Value != null && idx < enumerator.Current.Value.Count)
            {
                AtomicBuff buff = enumerator.Current.Value[idx];
                LitJson.JsonData buffData = new LitJson.JsonData();
                buffData.SetJsonType(LitJson.JsonType.Array);
                buffData.Add(buff.id);
                buffData.Add(buff.roundCounter);
                buffsListData.Add(buffData);
                idx++;
            }
            keyValueData["v"] = buffsListData;
            buffsData.Add(keyValueData);
        }
        return buffsData;
    }

    /// <summary>
    /// A null argument leaves the map unchanged. Each entry replaces any list already held for its
    /// key, and an empty v reads back as an empty list rather than null.
    /// </summary>
    protected void DeserializeBuff(LitJson.JsonData data)
    {
        if (data == null)
        {
            return;
        }

        for (int idx = 0; idx < data.Count; idx++)
        {
            LitJson.JsonData keyValueData = data[idx];
            int iKey = int.Parse(keyValueData["k"].ToString());
            List<AtomicBuff> lstBuff = new List<AtomicBuff>();
            LitJson.JsonData buffsListData = keyValueData["v"];

            for (int i = 0; i < buffsListData.Count; i++)
            {
                LitJson.JsonData buffData = buffsListData[i];
                int iBuffID = int.Parse(buffData[0].ToString());
                int iBuffRoundCounter = int.Parse(buffData[1].ToString());
                lstBuff.Add(new AtomicBuff(iBuffID, iBuffRoundCounter));
            }
            dictBuffs[iKey] = lstBuff;
        }
    }
}
