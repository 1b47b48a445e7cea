/*
 * Fire command on one actor. It carries the buff to add, the damage taken and the Nuqi reduction,
 * writes them under b, h and n, and names only the actor as a relation.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class BlazeCommand : ZentafenCommand
{
    protected int _buffID;
    protected int _hurtVal;
    protected float _angerVal;

	/// <summary>
	/// 火焰的命令  
	/// </summary>
	/// <param name="actorID">目标Actor的ID</param>
	/// <param name="buffID">目标Actor添加的Buff的ID</param>
	/// <param name="hurtVal">Actor收到的伤害值</param>
	/// <param name="angerVal">Actor收到的减怒值</param>
    public BlazeCommand(int actorID, int buffID, int hurtVal, float angerVal) :
        base(actorID)
    {
        _buffID = buffID;
        _hurtVal = hurtVal;
        _angerVal = angerVal;
        _type = CommandType.Blaze_Command;
    }
    public BlazeCommand(LitJson.JsonData data)
        : base(data)
    {

    }

    public int buffID
    {
        get
        {
            return _buffID;
        }
    }

    public int hurtVal
    {
        get
        {
            return _hurtVal;
        }
    }

    public float angerVal
    {
        get
        {
            return _angerVal;
        }
    }

    public override LitJson.JsonData Serialize()
    {
        JsonData data = base.Serialize();
        data["b"] = buffID;
        data["h"] = hurtVal;
        // Stored as double because LitJson's JsonData has no float conversion.
        data["n"] = (double)angerVal;
        return data;
    }

    public override void Deserialize(LitJson.JsonData data)
    {
        base.Deserialize(data);
        // b, h and n are read without a Contains check and must be present.
        _buffID = int.Parse(data["b"].ToString());
        _hurtVal = int.Parse(data["h"].ToString());
        _angerVal = float.Parse(data["n"].ToString());
    }

    /// <summary>
    /// Writes the actor, type, buff and Nuqi value, but not the damage.
    /// </summary>
    public override string DumpString()
    {
        LitJson.JsonData data = new JsonData();
        data["a"] = actorID;
        data["e"] = (int)type;
        data["b"] = buffID;
        data["n"] = (double)angerVal;
        return data.ToJson();
    }

    public override List<int> GetRelations()
    {
        _relations.Clear();
        _relations.Add(_actorID);
        return _relations;
    }
}
