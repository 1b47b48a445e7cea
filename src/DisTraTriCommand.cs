/*
 * Carries an actor, an action value and a list of BTriData records, and names only the actor as a
 * relation.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

//触发冲撞的数据
public class DisTraTriCommand : ZentafenCommand
{
    protected float _actionVal;
    protected List<BTriData> _lstTridatas;

    public DisTraTriCommand(int actorID, float actionVal, List<BTriData> lst) : base(actorID)
    {
        // Stores the caller's list without copying it.
        _lstTridatas = lst;
        _actionVal = actionVal;
        _type = CommandType.DisTratri_Command;
    }
    public DisTraTriCommand(LitJson.JsonData data)
        : base(data)
    {
    }

    public List<BTriData> lstTridatas
    {
        get { return _lstTridatas; }
    }

    public float actionVal
    {
        get { return _actionVal; }
    }

    public override LitJson.JsonData Serialize()
    {
        LitJson.JsonData data = base.Serialize();
        data["c"] = (double)actionVal;
        // Always written as an array, so an empty list becomes [] and reads back as an empty list.
        LitJson.JsonData jsondata = new JsonData();
        jsondata.SetJsonType(LitJson.JsonType.Array);
        for (int idx = 0; idx < _lstTridatas.Count; idx++)
        {
            jsondata.Add(_lstTridatas[idx].Serialize());
        }
        data["l"] = jsondata;
        return data;
    }

    public override void Deserialize(LitJson.JsonData data)
    {
        base.Deserialize(data);
        _actionVal = float.Parse(data["c"].ToString());
        // c and l must be present. The list is rebuilt from scratch, one BTriData per element, in
        // array order.
        LitJson.JsonData jsondata = data["l"];
        _lstTridatas = new List<BTriData>();
        for (int idx = 0; idx < jsondata.Count; idx++)
        {
            _lstTridatas.Add(new BTriData(jsondata[idx]));
        }
    }

    public override List<int> GetRelations()
    {
        _relations.Clear();
        _relations.Add(actorID);
        return _relations;
    }
}
