/*
 * Declares an ArmyUnit subclass that adds only an empty public constructor.
 */
using UnityEngine;

public class RoboUnit : ArmyUnit
{
    public RoboUnit()
    {
    }
}
