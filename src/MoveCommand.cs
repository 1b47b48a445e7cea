/*
 * Describes an actor moving along a path of node indices, with an optional PathNode point, a
 * target index, an action cost and an easy flag. Its relation is the actor, and its relation node
 * is the last entry of the path; both feed ICommand's dependency search. Only the cost, the
 * dismantle flag and the path go into Serialize.
 */
using System.Collections.Generic;
using LitJson;

public class MoveCommand : ZentafenCommand
{
    protected bool _easy;
    protected float mActionCost;
    protected PathNode mZooidPathNode;
    protected int mTargetIdx = -1;
    protected List<int> mLstPathNode = new List<int>();
    public MoveCommand(int actorID, int targetIdx,List<int> lstPath, PathNode zooidPathNode, float actionCost, bool easy)
        : base(actorID)
    {
        _type = CommandType.Move_Command;
        mZooidPathNode = zooidPathNode;
        mActionCost = actionCost;
        mTargetIdx = targetIdx;
        _easy = easy;
        if (lstPath != null)
        {
            // Copies the caller's list so later changes to it do not alter this command.
            mLstPathNode = new List<int>(lstPath.ToArray());
        }
    }

    public MoveCommand(JsonData data) : base(data)
    {
    }

    public override List<int> GetRelations()
    {
        _relations.Clear();
        _relations.Add(_actorID);

        return _relations;
    }

    public override List<int> GetRelationsNodes()
    {
        _relationNodes.Clear();
        if (lstPathNode != null && lstPathNode.Count > 0)
        {
            // Only the destination counts: path [4, 9, 13] gives [13], and an empty path gives an
            // empty list.
            _relationNodes.Add(lstPathNode[lstPathNode.Count - 1]);
        }
        return _relationNodes;
    }

    public override bool IsToInNext()
    {
        return true;
    }

    public  PathNode zooidPathNode
    {
        get
        {
            return mZooidPathNode;
        }
    }

    public  List<int> lstPathNode
    {
        get
        {
            return mLstPathNode;
        }
    }

    public  float actionValue
    {
        get
        {
            return mActionCost;
        }
    }

    public override bool IsValid()
    {
        // Deserialize does not restore the PathNode point, so after a JSON round trip, validity
        // rests on a non-empty path.
        return base.IsValid() && ((mLstPathNode!= null && mLstPathNode.Count > 0) || mZooidPathNode != null);
    }

    public override bool IsCanBackTrack()
    {
        return !this._dismantle;
    }

    public override JsonData Serialize()
    {
        JsonData data = base.Serialize();
        data["c"] = mActionCost;
        data["dis"] = this._dismantle;
        data["p"] = SerializeUtil.ListToJsonData(lstPathNode);
        return data;
    }

    public override void Deserialize(JsonData data)
    {
        base.Deserialize(data);
        mActionCost = float.Parse(data["c"].ToString());
        // An empty path was written as null, and ToList turns that back into an empty list.
        mLstPathNode = SerializeUtil.ToList(data["p"]);
    }

    public override string DumpString()
    {
        JsonData data = new JsonData();
        data["e"] = (int)this.type;
        data["a"] = this.actorID;
        data["p"] = this.mTargetIdx;
        data["y"] = this._easy;
        return data.ToJson();
    }
}
