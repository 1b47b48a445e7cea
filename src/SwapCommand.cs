/*
 * Describes an actor swapping with another unit, each moving to its own target index at its own
 * action cost. Both units are its relations and both indices are its relation nodes, so ICommand's
 * dependency search links it to earlier commands touching either unit or either index.
 */
using System.Collections.Generic;
using LitJson;
public class SwapCommand : ZentafenCommand
{
    protected int _swapID;
    protected float _actionVal0;
    protected float _actionVal1;
    protected int _targetIdx0;
    protected int _targetIdx1;
    public SwapCommand(int actorID, int swapID, int targetIdx0, int targetIDx1, float acVal0, float acVal1) : base(actorID)
    {
        _type = CommandType.Swap_Command;
        _swapID = swapID;
        _actionVal0 = acVal0;
        _actionVal1 = acVal1;
       _targetIdx0 = targetIdx0;
       _targetIdx1 = targetIDx1;
    }

    public SwapCommand(JsonData data):base(data)
    {
    }

    public override bool IsCanBackTrack()
    {
        // Always allows backtracking, unlike MoveCommand, which refuses once dismantled.
        return true;
    }

    public override List<int> GetRelations()
    {
        _relations.Clear();
        _relations.Add(actorID);
        // The shared list is cleared and refilled on each call, with the actor first and the
        // partner second.
        _relations.Add(_swapID);
        return _relations;
    }

    public override List<int> GetRelationsNodes()
    {
        _relationNodes.Clear();
        _relationNodes.Add(_targetIdx0);
        // Reads the same value as _targetIdx1, through the property.
        _relationNodes.Add(targetIdx1);
        return _relationNodes;
    }

    public int swapID
    {
        get
        {
            return _swapID;
        }
    }

    public float actionVal0
    {
        get
        {
            return _actionVal0;
        }
    }

    public float actionVal1
    {
        get
        {
            return _actionVal1;
        }
    }

    public int targetIdx0
    {
        get
        {
            return _targetIdx0;
        }
    }

    public int targetIdx1
    {
        get
        {
            return _targetIdx1;
        }
    }
    public override JsonData Serialize()
    {
        JsonData data = base.Serialize();
        // The partner id is stored under "s" here, while SwapBackStepData uses "si".
        data["s"] = _swapID;
        data["c0"] = _actionVal0;
        data["c1"] = _actionVal1;
        data["t0"] = _targetIdx0;
        data["t1"] = _targetIdx1;
        return data;
    }

    public override void Deserialize(JsonData data)
    {
        base.Deserialize(data);
        _swapID = int.Parse(data["s"].ToString());
        _actionVal0 = float.Parse(data["c0"].ToString());
        _actionVal1 = float.Parse(data["c1"].ToString());
        _targetIdx0 = int.Parse(data["t0"].ToString());
        _targetIdx1 = int.Parse(data["t1"].ToString());
    }

    public override string DumpString()
    {
        JsonData data = new JsonData();
        // Only the type, actor and partner go into the dump; the indices and costs stay out.
        data["e"] = (int)this.type;
        data["a"] = this.actorID;
        data["s"] = this.swapID;
        return data.ToJson();

    }
}
