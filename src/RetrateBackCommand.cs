/*
 * A marker command with no fields of its own. ICommand's actor-based backward dependency search
 * stops at the newest one it meets and depends on it.
 */
using LitJson;

public class RetrateBackCommand : ZentafenCommand
{
    public RetrateBackCommand(int actorID):base(actorID)
    {
        _type = CommandType.RetrateBack_Command;
    }

    public RetrateBackCommand(JsonData data):base(data)
    {

    }

    public override JsonData Serialize()
    {
        JsonData data = base.Serialize();
  
        return data;
    }


    public override void Deserialize(JsonData data)
    {
        base.Deserialize(data);

    }

    public override string DumpString()
    {
        JsonData data = new JsonData();
        data["e"] = (int)this.type;
        return data.ToJson();
    }
}
