/*
 * Serializes a list of buffs, writing each one as an [id, roundCounter] pair. RoundAtomic extends
 * this by placing the buff array under key l, next to per-round values. Because RoundAtomic calls
 * the base methods for the buff part, both classes share the pair layout.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;

public class AtomicReady
{
    public List<AtomicBuff> lstBuff;

    public AtomicReady()
    {
    }

	/// <summary>
	/// Always returns a JSON array, which is empty when lstBuff is null or empty.
	/// </summary>
	public virtual JsonData Serialize()
    {
        JsonData j = new JsonData();
        j.SetJsonType(JsonType.Array);
        if (null != lstBuff)
        {
            for (int i = 0; i < lstBuff.Count; ++i)
            {
                AtomicBuff ab = lstBuff[i];
                JsonData jb = new JsonData();
                jb.SetJsonType(JsonType.Array);
                jb.Add(ab.id);
                jb.Add(ab.roundCounter);
                j.Add(jb);
            }
        }
        return j;
    }

    /// <summary>
    /// Appends to lstBuff, which stays null when data is null or empty; each element must hold the
    /// id at index 0 and the round counter at index 1.
    /// </summary>
    public virtual void Deserialize(JsonData data)
    {
        if (null != data)
        {
            for (int i = 0; i < data.Count; ++i)
            {
                if (null == lstBuff)
                {
                    lstBuff = new List<AtomicBuff>();
                }

                JsonData d = data[i];
                int id = int.Parse(d[0].ToString());
                int roundCounter = int.Parse(d[1].ToString());
                lstBuff.Add(new AtomicBuff(id, roundCounter));
            }
        }
    }
}

public class RoundAtomic : AtomicReady
{ 
    public float nuqiVal;
    public float nuqiVal2;
    public int decCityHP;
    public int buildingID;

    public RoundAtomic()
    {
    }

    public RoundAtomic(JsonData data)
    {
        Deserialize(data);
    }

    public override JsonData Serialize()
    {
        JsonData data = new JsonData();
        data["n"] = nuqiVal;
        data["c"] = decCityHP;
        data["b"] = buildingID;
        data["l"] = base.Serialize();
        // n2 is written only when it is positive, so a zero or negative value is omitted and a
        // freshly built object reading it back keeps 0.
        if (nuqiVal2 > 0f)
        {
            data["n2"] = nuqiVal2;
        }
        return data;
    }

    public override void Deserialize(JsonData data)
    {
        base.Deserialize(data["l"]);
        nuqiVal    = float.Parse(data["n"].ToString());
        decCityHP  = int.Parse(data["c"].ToString());
        buildingID = int.Parse(data["b"].ToString());
        // The IDictionary check lets data without n2 load, while n, c, b and l are always read.
        if (((IDictionary)data).Contains("n2"))
        {
            nuqiVal2    = float.Parse(data["n2"].ToString());
        }
    }
}
