/*
 * Base record for a back-step entry: it keeps only the command subtype, writes it under key s in
 * both Serialize and DumpString, and returns null for both relation lists.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
public class BackStepData
{
    protected CommandType _subType;
    public BackStepData(CommandType subtype)
    {
        _subType = subtype;
    }
    public BackStepData(LitJson.JsonData data)
    {
        // Calls the virtual Deserialzie, so a subclass override runs before that subclass's
        // constructor body.
        Deserialzie(data);
    }

    public CommandType subType
    {
        get { return _subType; }
    }

    public virtual List<int> GetRelationActors()
    {
        return null;
    }
    public virtual List<int> GetRelationNodes()
    {
        return null;
    }
    public virtual void Serialize(ref JsonData data)
    {
        data["s"] = (int)subType;
    }

    public virtual void Deserialzie(LitJson.JsonData data)
    {
        _subType = (CommandType)int.Parse(data["s"].ToString());
    }

    public virtual void DumpString(ref JsonData data)
    {
        data["s"] = (int)_subType;
    }
}
