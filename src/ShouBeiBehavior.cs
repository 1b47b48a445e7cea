/*
 * Destroys this facility with no death action whatever the caller passes, then checks whether the
 * battle ended.
 */
using UnityEngine;

public class ShouBeiBehavior : BaseFacityBehavior
{
    #region  AI拓展
    public override void Destroy(bool actionPlay, float delaytime, bool notifyEvt)
    {
        base.Destroy(false, delaytime, notifyEvt);
        this.DoCheckBattleFinished();
    }
    #endregion
}
