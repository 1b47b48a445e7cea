/// <summary>
/// Works out what a trap on a hex does to the unit that steps on it; null when the hex holds
/// none of its traps.
/// </summary>
public interface ITriDataGenerator
{
    TriData GeneTriData(ArmyUnit unit, PlaneHexMap.HexNode hNode);
}
