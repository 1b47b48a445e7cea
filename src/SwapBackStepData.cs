/*
 * Keeps what is needed to step back a swap between an actor and a partner: both target indices and
 * both action values. Both units are reported as related actors and both indices as related nodes.
 * Serialize adds the partner under "si" and the other values under "c0", "c1", "t0" and "t1".
 */
using LitJson;
using System.Collections.Generic;

public class SwapBackStepData : BackStepData
{
    protected int _swapID;
    protected int _actorID;
    protected float _actionVal0;
    protected float _actionVal1;
    protected int _targetIdx0;
    protected int _targetIdx1;
    public SwapBackStepData(int actorID,int swapId,int t0,int t1,float ac0,float ac1) : base(CommandType.Swap_Command)
    {
        _actorID = actorID;
        _swapID = swapId;
        _targetIdx0 = t0;
        _targetIdx1 = t1;
        _actionVal0 = ac0;
        _actionVal1 = ac1;
    }

    public SwapBackStepData(JsonData data):base(data)
    {

    }
    
    public int actorID
    {
        get { return _actorID; }
    }

    public int swapID
    {
        get { return _swapID; }
    }

    public float actionVal0
    {
        get { return _actionVal0; }
    }

    public float actionVal1
    {
        get { return _actionVal1; }
    }

    public int targetIdx0
    {
        get { return _targetIdx0; }
    }

    public int targetIdx1
    {
        get { return _targetIdx1; }
    }

    public override List<int> GetRelationActors()
    {
        // Returns a new two-element list on each call, with the actor first and the partner
        // second.
        return new List<int>() { _actorID ,_swapID};
    }

    public override List<int> GetRelationNodes()
    {
        return new List<int>() { targetIdx0 , targetIdx1 };
    }

    public override void Serialize(ref JsonData data)
    {
        base.Serialize(ref data);
        data["si"] = _swapID;
        // The action values are floats stored as JSON numbers and read back with float.Parse.
        data["c0"] = this._actionVal0;
        data["c1"] = this._actionVal1;
        data["t0"] = this._targetIdx0;
        data["t1"] = this._targetIdx1;
    }

    public override void Deserialzie(JsonData data)
    {
        base.Deserialzie(data);
        // As with the move step data, "a" is not written by this Serialize and must already be
        // present in the data.
        this._actorID = int.Parse(data["a"].ToString());
        _swapID = int.Parse(data["si"].ToString());
        _actionVal0 = float.Parse(data["c0"].ToString());
        _actionVal1 = float.Parse(data["c1"].ToString());
        _targetIdx0 = int.Parse(data["t0"].ToString());
        _targetIdx1 = int.Parse(data["t1"].ToString());
    }

    /// <summary>
    /// The dump repeats the Serialize keys and also writes "a".
    /// </summary>
    public override void DumpString(ref JsonData data)
    {
        base.DumpString(ref data);
        data["a"] = this.actorID;
        data["si"] = this.swapID;
        data["c0"] = this._actionVal0;
        data["c1"] = this._actionVal1;
        data["t0"] = this._targetIdx0;
        data["t1"] = this._targetIdx1;
    }
}
