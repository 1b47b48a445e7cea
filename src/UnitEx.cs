using System;

// Definition of the UnitEx class
public class UnitEx : IComparable
{
    public ArmyUnit unit;
    public float actionWeight;

    // Implementation of the IComparable interface
    public int CompareTo(Object obj)
    {
        if (obj is UnitEx)
        {
            UnitEx temp = obj as UnitEx;
            return actionWeight.CompareTo(temp.actionWeight);
        }
        // Comparing with a non-UnitEx object, null included, throws instead of ordering.
        throw new NotImplementedException("obj is not a unitEx");
    }
}
