/*
 * City wall facility that plays no destroy action, checks whether the battle has finished when it
 * is destroyed, and shows its life bar only while damaged.
 */
using UnityEngine;

using PlaneHexMap;

public class CityWallBehavior : BaseFacityBehavior
{
    public override void Destroy(bool actionPlay, float delaytime, bool notifyEvt)
    {
        base.Destroy(false, delaytime, notifyEvt);
        DoCheckBattleFinished();
    }

    public void Update()
    {

        if (adapter != null && adapter.GetArmyMounter() != null)
        {
            // Checked every frame: the bar is hidden at full life and shown otherwise.
            bool bActived = !(GetAttribute<ComAttribute>().lifeValue == GetAttribute<ComAttribute>().maxLifeValue);
            adapter.GetArmyMounter().SetLifeBarActive(bActived);
        }
    }
}
