/*
 * Common base for these commands. It holds the actor ID, a dismantle flag and the relation lists
 * that subclasses rebuild, and it adds the actor under key a to the data from ICommand.
 */
using System;
using System.Collections.Generic;
using LitJson;

public class ZentafenCommand : ICommand
{
    protected int _actorID;
    protected bool _dismantle;
    protected List<int> _relations = new List<int>();
    protected List<int> _relationNodes = new List<int>();


    public ZentafenCommand(int actorID)
    {
        _actorID = actorID;
    }
    public ZentafenCommand(LitJson.JsonData data) : base(data)
    {

    }
    public override void Deserialize(LitJson.JsonData data)
    {
        base.Deserialize(data);
        // a and dis are optional, and a missing key leaves its field as it was. Serialize writes
        // only a, not dis.
        if (data.Contains("a"))
        {
            _actorID = int.Parse(data["a"].ToString());
        }
        if (data.Contains("dis"))
        {
            _dismantle = bool.Parse(data["dis"].ToString());
        }
    }

    public override LitJson.JsonData Serialize()
    {
        LitJson.JsonData data = base.Serialize();
        data["a"] = actorID;
        return data;
    }

    public int actorID
    {
        get { return _actorID; }
    }
    /// <summary>
    /// 在退栈里 有该人 但是退栈之后 该人将消失 将设置为true
    /// </summary>
    /// <param name="val"></param>
    public void SetDimantle(bool val)
    {
        _dismantle = val;
    }

    public bool IsDismantle()
    {
        return _dismantle;
    }

    /// <summary>
    /// Returns the list as held; subclasses clear and refill it.
    /// </summary>
    public override List<int> GetRelations()
    {
        return _relations;
    }

    public virtual bool IsValid()
    {
        // An actor ID of 0 counts as invalid.
        return (_actorID != 0);
    }

    public virtual bool IsToInNext()
    {
        return false;
    }

    public virtual bool IsCanBackTrack()
    {
        return false;
    }
}
