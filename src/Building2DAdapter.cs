/*
 * Tags static buildings as 2D; every other hook keeps the base defaults.
 */
using UnityEngine;

public class Building2DAdapter : BaseUnitAdapter
{
    public Building2DAdapter(BaseBehavior behavior) : base(behavior)
    {

    }

    public override BViewMode GetAdapterMode()
    {
        return BViewMode.View_2D;
    }
}
