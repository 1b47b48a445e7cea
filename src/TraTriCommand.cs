/*
 * Records an actor triggering an object described by a TriData, with an action cost. Serialize
 * stores the data's subtype under "t" so that Deserialize can rebuild the matching TriData class
 * from "r". The relations are the actor plus whatever the data reports.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
public class TraTriCommand : ZentafenCommand
{
    public TriData _data;
    protected float _actionVal;

	public TraTriCommand(int actorID, TriData data, float acVal):base(actorID)
    {
        _data = data;
        _actionVal = acVal;
        _type = CommandType.TraTri_Command;
    }

    public TraTriCommand(JsonData data):base(data)
    {
        
    }

    public TriData data
    {
        get { return _data; }
    }

    public float actionVal
    {
        get {
            return _actionVal;
        }
    }

    public override JsonData Serialize()
    {
        JsonData data = base.Serialize();
        data["t"] = _data.mStype;
        data["ac"] = _actionVal;
        data["dis"] = this._dismantle;
        data["r"] = _data.Serialize();
        return data;
    }

    public override void Deserialize(JsonData data)
    {
        base.Deserialize(data);
        // The type is read first because it decides which class parses "r": ChestTriData for a
        // chest, BureTriData for either powder type, and plain TriData otherwise.
        TrapType t = (TrapType)(int.Parse(data["t"].ToString()));
        // Data without "ac" leaves the action value at 0.
        if (((IDictionary)data).Contains("ac"))
        {
            _actionVal = float.Parse(data["ac"].ToString());
        }
        if (t == TrapType.Chest)
        {
            _data = new ChestTriData(data["r"]);
        }
        else if (t == TrapType.HugePowderKey || t == TrapType.PowderKeg)
        {
            _data = new BureTriData(data["r"]);
        }
        else
        {
            _data = new TriData(data["r"]);
        }
   
    }

    public override string DumpString()
    {
        JsonData data = new JsonData();
        data["e"] = (int)this.type;
        data["a"] = this.actorID;
        data["i"] = _data.mIdx;
        // The dump derives a trap type from the object id instead of using the stored subtype.
        data["tt"] = (int)TrapUtil.GetType(ObjectUtil.Object2TrapTempID((_data).mObjID));
        return data.ToJson();
    }

    public override List<int> GetRelations()
    {
        _relations.Clear();
        _relations.Add(_actorID);
        // The data's relations are appended after the actor, and a null result adds nothing.
        if (_data.GetRelations() != null)
        {
            _relations.AddRange(_data.GetRelations());
        }
        return _relations;
    }
}
