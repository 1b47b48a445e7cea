/*
 * Soldier unit that also drives a Catapult component, taken from the director's child at index -1
 * and fetched again after a merge. An attack runs in steps. DoReadyforErect hands touch input to
 * the catapult and sets the UI camera mask to GUI. A failed start calls back to restore the move
 * range and the operate panel. DoCatapultAttackPerform fires and sets the mask back to UI.
 */
using UnityEngine;
using System.Collections.Generic;
using PlaneHexMap;
using I2.Loc;

public class CatapultBehavior : BaseSoldierBehavior {

    protected Catapult catapult;

    public override void DoAdapter()
    {
        base.DoAdapter();

        catapult = director.GetChildAtIndex(-1).GetComponent<Catapult>();
        catapult.SetBlongUnitID(GetAttribute<ComAttribute>().clientID);
        catapult.SetAttackRange(GetAttribute<FightAttribute>().minAttackRan, GetAttribute<FightAttribute>().maxAttackRan);
        bool opentemp = true;
        catapult.SetOpenLockTarget(opentemp); 
        catapult.SetOpenAllCurveDraw(opentemp);
    }

    public override void DoMerge(int iMergedCount, int addLifeValue)
    {
        base.DoMerge(iMergedCount, addLifeValue);
        FightAttribute fa = GetAttribute<FightAttribute>();
        // Fetched again after merging and set up the same way as in DoAdapter.
        catapult = director.GetChildAtIndex(-1).GetComponent<Catapult>();
        catapult.SetBlongUnitID(GetAttribute<ComAttribute>().clientID);
        bool opentemp = true;
        catapult.SetOpenLockTarget(opentemp);
        catapult.SetOpenAllCurveDraw(opentemp);
        catapult.SetAttackRange(fa.minAttackRan, fa.maxAttackRan);
    }

    public Catapult GetCatapult()
    {
        return catapult;
    }

    public void DoReadyforErect()
    {
        if (catapult != null)
        {
            catapult.DoReadyforErect();
            catapult.SetCatapultAttackFailtureDelegate(OnStartAttackFailture);
            TouchManager.Instance.SetTouchHandle(catapult);
            TouchManager.Instance.SetUICameraEventMask("GUI");
        }
    }

    public bool isErectforAttack()
    {
        if (catapult != null)
        {
            return catapult.IsErected();
        }

        return false;
    }

    public void DoCatapultAttackPerform(Vector3 shotPos, List<AtomAttack> lstAtomAttack, bool bStrikeAttack)
    {
        TouchManager.Instance.SetUICameraEventMask("UI");

        catapult.DoAttackActPerform(shotPos, lstAtomAttack, bStrikeAttack);
    }

    /// <summary>
    /// Reopens the move range and the operate panel and sets the camera mask back to UI.
    /// </summary>
    protected void OnStartAttackFailture()
    {
        ShowMoveRange();

        ArmyOperatePanel.ShowPanel(this, true);

        TouchManager.Instance.SetUICameraEventMask("UI");
    }

    public override void ShowAttackRange(bool withGrid = false)
    {
        if (catapult != null)
        {
            // Clears any previous range first; the hex grid is shown only when withGrid is set.
            HideAttackRange();
            ComAttribute comatt = GetAttribute<ComAttribute>();
            if (withGrid)
                Singleton<WorldShowHexes>.Instance.Show(comatt.curPosIdx);

            catapult.ShowAttackRange();
        }
    }

    public override void RoundRecover()
    {
        base.RoundRecover();
        if (catapult != null)
        {
            // At every round recovery the catapult leaves its erected state.
            catapult.DoUnReadyforErect();
        }
    }

    public override bool DoDeplete(bool force = false, bool deplete = false)
    {
        if (!base.DoDeplete(force, deplete))
            return false;

        List<Soldier> lssLiveS = director3D.lstLiveSoldiers;
        for (int i = 0; i < lssLiveS.Count; ++i)
        {
            Soldier soldier = lssLiveS[i];
            // Depleted units freeze their soldiers' animation at speed 0; otherwise the soldiers
            // return to their normal animation speed.
            float animfactor = IsDeplete() ? 0.0f : soldier.actionFSM.normalAnimSpeed;
            soldier.actionFSM.SetAnimSpeed(animfactor);
        }

        return true;
    }
}
