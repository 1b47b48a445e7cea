/*
 * Marks the start of a round with actor 0 and carries two maps from integer keys to RoundAtomic
 * entries, one for non-AI and one for AI; both are serialized as arrays of key/value pairs. The
 * nuqi and city hurt increments appear only in DumpString, so a deserialized instance keeps the
 * field defaults.
 */
using System;
using System.Collections.Generic;
using LitJson;
public class RoundReadyCommand : ZentafenCommand
{
    /// <summary>
    /// Both maps start empty and are replaced wholesale by the setters or by Deserialize.
    /// </summary>
    protected Dictionary<int,RoundAtomic> _dictNoAIAtoms = new Dictionary<int, RoundAtomic>();
    protected Dictionary<int, RoundAtomic> _dictAIAtoms = new Dictionary<int, RoundAtomic>();
    protected float _increaseNuqiVal = 0.1f;
    protected float _cityIncreaseHurtVal = 0.01f;
    public RoundReadyCommand(float iNuqiVal, float iCityHurtVal)
        : base(0)
    {
        _type = CommandType.RoundReady_Command;
        _increaseNuqiVal = iNuqiVal;
        _cityIncreaseHurtVal = iCityHurtVal;
    }

    public RoundReadyCommand(JsonData data)
        : base(data)
    {

    }

    public Dictionary<int, RoundAtomic> dictNoAIAtoms
    {
        get { return _dictNoAIAtoms; }
        set { _dictNoAIAtoms = value; }
    }

    public Dictionary<int, RoundAtomic> dictAIAtoms
    {
        get { return _dictAIAtoms; }
        set { _dictAIAtoms = value; }
    }

    public override JsonData Serialize()
    {
        JsonData data = base.Serialize();
        data["d1"] = this.SerialzieReadyAtomic(this._dictNoAIAtoms);
        data["d2"] = this.SerialzieReadyAtomic(this._dictAIAtoms);
        return data;
    }


    public override void Deserialize(JsonData data)
    {
        base.Deserialize(data);
        _dictNoAIAtoms = DeserializeNoAIReadyAtomic(data["d1"]);
        // Both maps use the same reader; an empty array gives an empty map.
        _dictAIAtoms = DeserializeNoAIReadyAtomic(data["d2"]);
    }

    public override string DumpString()
    {
        JsonData data = new JsonData();
        data["e"] = (int)this.type;
        data["nv"] = this._increaseNuqiVal;
        data["hp"] = this._cityIncreaseHurtVal;
        return data.ToJson();
    }


    private JsonData SerialzieReadyAtomic(Dictionary<int, RoundAtomic> dic)
    {
        JsonData data = new JsonData();
        // The result is always an array, even for a null or empty map, so the reader's Count loop
        // sees zero entries instead of failing.
        data.SetJsonType(JsonType.Array);
        if (dic != null)
        {
            var em = dic.GetEnumerator();
            while (em.MoveNext())
            {
                JsonData sd = new JsonData();
                // For example, a map {3: a} becomes [{"k":3,"v":a serialized}].
                sd["k"] = em.Current.Key;
                sd["v"] = em.Current.Value.Serialize();
                data.Add(sd);
            }
        }
        return data;
    }


    private Dictionary<int, RoundAtomic> DeserializeNoAIReadyAtomic(JsonData data)
    {
        Dictionary<int, RoundAtomic> dictNoAIAtoms = new Dictionary<int, RoundAtomic>();
        if (data != null)
        {
            for(int i = 0; i < data.Count; i++)
            {
                if (dictNoAIAtoms == null)
                {
                    dictNoAIAtoms = new Dictionary<int, RoundAtomic>();
                }
                JsonData down = data[i];
                int key = int.Parse(down["k"].ToString());
                // A repeated key overwrites the earlier entry.
                dictNoAIAtoms[key] = new RoundAtomic(down["v"]);
            }
        }
        return dictNoAIAtoms;
    }

    public override void CaculateDependID()
    {
        // With the force flag set, the lookup returns 0, which AddDependID drops, so no dependency
        // is recorded here.
        AddDependID(GetDependCmdID(0, _id, true));
    }

}
