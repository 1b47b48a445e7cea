/// <summary>
/// Contract for turning one SUnitData into an ArmyUnit.
/// </summary>
public interface IUnitFactory
{
    ArmyUnit Create(SUnitData sudata);
}
