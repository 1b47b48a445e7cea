/// <summary>
/// Gives a logic unit its scene object and behaviour.
/// </summary>
public interface IBehaviorInitiator
{
    void Initializer(ArmyUnit unit);
}
