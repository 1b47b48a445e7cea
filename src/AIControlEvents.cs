/// <summary>
/// Identifiers for behaviour events: a behaviour finishing its execution and a behaviour failing to
/// start.
/// </summary>
public class AIControlEvents
{
    public enum ID
    {
        Evt_BehaviorExecuteOver = 0,
        Evt_StartBehaviorError,
    }
}
