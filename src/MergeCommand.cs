/*
 * Records one unit merging into another: the constructor's first id becomes the command's actor,
 * and the second is kept as the source, along with a life bonus and an action cost. Listing both
 * units as relations makes ICommand's dependency search tie the command to the newest earlier
 * command touching either one.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MergeCommand : BuffCommand
{
    protected int _unitOrgID;
    protected int _additionalLife;
    protected float _actionVal;

    public MergeCommand(int toUnitID, int srcUnitID, int additionalLife, float actionCost)
        : base(toUnitID)
    {
        _type = CommandType.Merge_Command;
        _unitOrgID = srcUnitID;
        _additionalLife = additionalLife;
        _actionVal = actionCost;
    }

    public MergeCommand(JsonData data):base(data)
    {
    }

    public override List<int> GetRelations()
    {
        _relations.Clear();
        // Rebuilt on each call, with the source first and the receiving actor second.
        _relations.Add(srcUnitID);
        _relations.Add(_actorID);
        return _relations;
    }

    public override bool IsToInNext()
    {
        return true;
    }

    public int srcUnitID
    {
        get
        {
            return _unitOrgID ;
        }
    }
    public int additionalLife
    {
        get
        {
            return _additionalLife;
        }
        set
        {
            _additionalLife = value;
        }
    }

    public float actionCost
    {
        get
        {
            return _actionVal;
        }
    }

    public override JsonData Serialize()
    {
        JsonData data = base.Serialize();
        data["s"] = _unitOrgID;
        // The float action cost goes in as a JSON number and is read back with float.Parse.
        data["c"] =_actionVal;
        data["l"] = _additionalLife;
        data["db"] = this.SerializeBuff();
        return data;
    }

    public override void Deserialize(JsonData data)
    {
        base.Deserialize(data);
        _unitOrgID = int.Parse(data["s"].ToString());
        _actionVal = float.Parse(data["c"].ToString());
        _additionalLife = int.Parse(data["l"].ToString());
    }

    /// <summary>
    /// The dump carries only the type, the receiving actor and the source; the life bonus and cost
    /// stay out.
    /// </summary>
    public override string DumpString()
    {
        JsonData data = new JsonData();
        data["e"] = (int)this.type;
        data["a"] = this.actorID;
        data["i"] = this.srcUnitID;
        return data.ToJson();
    }
}
