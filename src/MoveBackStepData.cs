/*
 * Keeps what is needed to step back a move: the moving actor, its new position and the action
 * value spent. It reports the actor as its only related actor and the new position as its only
 * related node, and adds "p" and "c" to the base JSON.
 */
using LitJson;
using System.Collections.Generic;

public class MoveBackStepData: BackStepData
{
    protected int _actorID;
    protected float _actionVal;
    /// <summary>
    /// Stays -1 until a constructor or Deserialzie sets it.
    /// </summary>
    protected int _newPos = -1;
    public MoveBackStepData(int actorID,int pos, float acVal): base(CommandType.Move_Command)
    {
        _actorID = actorID;
        _newPos = pos;
        _actionVal = acVal;
    }

    public MoveBackStepData(JsonData data): base (data)
    {

    }

    public int newPos
    {
        get
        {
            return _newPos;
        }
    }

    public float actionVal
    {
        get
        {
            return _actionVal;
        }
    }

    public int actorID
    {
        get { return _actorID; }
    }

    public override List<int> GetRelationActors()
    {
        return new List<int>() { _actorID };
    }

    /// <summary>
    /// Returns a fresh single-element list on each call, as GetRelationActors does, so callers can
    /// change it without touching this object.
    /// </summary>
    public override List<int> GetRelationNodes()
    {
        return new List<int>() { newPos };
    }

    public override void Serialize(ref JsonData data)
    {
        base.Serialize(ref data);
        data["p"] = this.newPos;
		data["c"] = this._actionVal;
    }

    public override void Deserialzie(JsonData data)
    {
        // "a" comes from the command's base Serialize, since the Serialize override here does
        // not write it.
        base.Deserialzie(data);
        _actorID = int.Parse(data["a"].ToString());
        _newPos = int.Parse(data["p"].ToString());
		_actionVal=float.Parse(data["c"].ToString());
    }

    /// <summary>
    /// The dump writes "a" itself; Serialize leaves it to the command's base.
    /// </summary>
    public override void DumpString(ref JsonData data)
    {
        base.DumpString(ref data);
        data["a"] = this._actorID;
        data["p"] = this.newPos;
		data["c"] = this._actionVal;
	}
}
