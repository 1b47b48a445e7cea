using LitJson;

/// <summary>
/// One command line of a battle dump, kept as read until it is turned back into a command.
/// </summary>
public class DumpNodeInfo
{
    public JsonData data;

    public DumpNodeInfo(JsonData data)
    {
        this.data = data;
    }
}
