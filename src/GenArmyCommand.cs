/*
 * Describes spawning a unit for an actor: it stores the new unit's id, an object id, a slot index,
 * an AI flag and one further id, and round-trips them through LitJson on top of the base command
 * fields. The new unit's id is its only relation, so ICommand's dependency search ties this
 * command to the newest earlier command whose relations include that unit.
 */
using System.Collections.Generic;
using LitJson;

public class GenArmyCommand : ZentafenCommand
{
    protected int _newClientID;
    protected int _objID;
    protected int _idx;
    protected bool _bAI;
    protected int _angerID;
    public GenArmyCommand(int actorID, int gUnitID,int objID,int angerID,int idx, bool bAI):base(actorID)
    {
        _newClientID = gUnitID;
        _objID = objID;
        _bAI = bAI;
        _angerID = angerID;
        _idx = idx;
        _relations.Add(gUnitID);
        _type = CommandType.GenArmy_Command;
    }

    public GenArmyCommand(JsonData data):base(data)
    {
        _relations.Add(this.newClientID); 
    }

    public int newClientID
    {
        get { return _newClientID; }
        set { _newClientID = value; }
    }

    public int objID
    {
        get { return _objID; }
        set { _objID = value; }
    }

    public bool isAI
    {
        get { return _bAI; }
        set { _bAI = value; }
    }

    public int angerID
    {
        get { return _angerID; }
        set { _angerID = value; }
    }

    public int idx
    {
        get { return _idx; }
        set { _idx = value; }
    }

    public override JsonData Serialize()
    {
        JsonData data = base.Serialize();
        data["g"] = this.newClientID;
        data["o"] = this.objID;
        data["i"] = this.isAI;
        data["p"] = this.idx;
        data["n"] = this.angerID;
        return data;
    }


    public override void Deserialize(JsonData data)
    {
        base.Deserialize(data);
        _newClientID = int.Parse(data["g"].ToString());
        _objID = int.Parse(data["o"].ToString());
        // The AI flag is stored as a JSON boolean and read back by parsing its text with
        // bool.Parse.
        _bAI = bool.Parse(data["i"].ToString());
        _angerID = int.Parse(data["n"].ToString());
        _idx = int.Parse(data["p"].ToString());
    }

    public override string DumpString()
    {
        JsonData data = new JsonData();
        data["e"] = (int)this.type;
        data["a"] = this.actorID;
        data["g"] = this.newClientID;
        data["o"] = this.objID;
        data["i"] = this.isAI;
        data["n"] = this.angerID;
        data["p"] = this.idx;
        return data.ToJson();
    }

    /// <summary>
    /// Clears and refills the shared _relations list on every call, so it holds just the current
    /// new-unit id, and callers get the same list instance each time.
    /// </summary>
    public override List<int> GetRelations()
    {
        _relations.Clear();
        _relations.Add(_newClientID);
        return _relations;
    }
}
