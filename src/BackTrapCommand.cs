/*
 * Wraps one back-step record. It is either a move built from an actor, a position and a cost, or a
 * swap built from two actors and their values. Relations, relation nodes, subtype and serialized
 * fields all come from that record.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;
public class BackTrapCommand : ZentafenCommand
{
    protected BackStepData _data;
    public BackTrapCommand(int id, int npos, float aCost) : base(id)
    {
        _data = new MoveBackStepData(id, npos, aCost);
        _type = CommandType.BackTrap_Command;
    }

    public BackTrapCommand(int actorID, int swapID, int t0, int t1, float a0, float a1)
        : base(actorID)
    {
        _type = CommandType.BackTrap_Command;
        _data = new SwapBackStepData(actorID, swapID, t0, t1, a0, a1);
    }
    public BackTrapCommand(JsonData data)
        : base(data)
    {
    }

    public BackStepData data
    {
        get { return _data; }
    }

    public override List<int> GetRelations()
    {
        return _data.GetRelationActors();
    }

    public override List<int> GetRelationsNodes()
    {
        return _data.GetRelationNodes();
    }
    public CommandType subType
    {
        get
        {
            return _data.subType;
        }
    }
    public override JsonData Serialize()
    {
        JsonData data = base.Serialize();
        // The record adds its keys to the same object the base wrote, so they share one key space.
        _data.Serialize(ref data);
        return data;
    }

    /// <summary>
    /// Chooses the record type from the subtype under key s. For any subtype other than move or
    /// swap, _data keeps its previous value, which is null on a fresh instance.
    /// </summary>
    public override void Deserialize(JsonData data)
    {
        base.Deserialize(data);
        CommandType type = (CommandType)int.Parse(data["s"].ToString());
        if (type == CommandType.Move_Command)
        {
            _data = new MoveBackStepData(data);
        }
        else if (type == CommandType.Swap_Command)
        {
            _data = new SwapBackStepData(data);
        }
    }

    public override string DumpString()
    {
        JsonData data = new JsonData();
        data["e"] = (int)type;
        _data.DumpString(ref data);
        return data.ToJson();
    }
}
