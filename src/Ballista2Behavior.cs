/*
 * Controls a second ballista variant through a Ballista2 component fetched with
 * GetChildAtIndex(-1) on the director. That component is given the owner's clientID and min/max
 * attack range from FightAttribute, and DoMerge repeats this setup after the base merge.
 * DoReadyforAttack hands touch input to the Ballista2 and switches the UI camera mask to "GUI".
 * DoStartAttack then passes a command's direction, lock flag and atom targets to it. The outline
 * and deplete overrides apply per-soldier effects across the live soldiers of director3D.
 */
using System.Collections.Generic;
using UnityEngine;

public class Ballista2Behavior : BaseSoldierBehavior
{
    protected Ballista2 ballisa;

    public override void DoAdapter()
    {
        base.DoAdapter();

        ballisa = ( director.GetChildAtIndex(-1) ).GetComponent<Ballista2>();
        ballisa.SetBelongUnit(GetAttribute<ComAttribute>().clientID);
        ballisa.SetAttackRange(GetAttribute<FightAttribute>().minAttackRan, GetAttribute<FightAttribute>().maxAttackRan);
    }

    public override void DoMerge(int iMergedCount, int addLifeValue)
    {
        base.DoMerge(iMergedCount, addLifeValue);

        FightAttribute fght = GetAttribute<FightAttribute>();
        // The component is looked up again after the base merge and not reused, and it gets the
        // range from the attributes as they stand after merging.
        ballisa = ( director.GetChildAtIndex(-1) ).GetComponent<Ballista2>();
        ballisa.SetBelongUnit(GetAttribute<ComAttribute>().clientID);
        ballisa.SetAttackRange(fght.minAttackRan, fght.maxAttackRan);
    }

    public Ballista2 GetBallisa()
    {
        return ballisa;
    }

    public bool IsPlayingAttack()
    {
        // Both status queries return false when no Ballista2 is bound.
        return ballisa != null 
            && ballisa.isPlayingAttack == true;
    }

    public bool IsDoing()
    {
        return ballisa != null
            && ballisa.isDoing == true;
    }

    public void DoReadyforAttack()
    {
        if (ballisa != null) {
            ballisa.DoLoadReadyStatus();
            this.HideMoveRange();
            this.ShowAttackRange(false);
            // Subsequent touches are routed to the Ballista2, and the "GUI" mask changes which
            // layers the UI camera handles events for.
            TouchManager.Instance.SetTouchHandle(ballisa);
            TouchManager.Instance.SetUICameraEventMask("GUI");
        }
    }

    public void DoStartAttack(Ballista2AttackCommand command, bool bStrikeAttack)
    {
        if (ballisa != null && command != null) {
            this.HideAttackRange();
            // Nothing happens if either the component or the command is null.
            ballisa.DoStartingAttack(command.direction, command.lockAttackDir, command.lstAtomTarget, bStrikeAttack);
        }
    }

    public override bool ShowOutline()
    {
        PlaneHexMap.HexNode node = WorldUtil.GetHexNode(GetAttribute<ComAttribute>().curPosIdx);
        // Outlines are only drawn on forest tiles. Unlike the base version, this reads
        // ComAttribute without a null check.
        if (node != null && terrain_type.FOREST == node.terrainType())
        {
            List<Soldier> lstLive = director3D.lstLiveSoldiers;

            for (int i = 0; i < lstLive.Count; i++ ) {
                Soldier soldier = lstLive[i];
                // Each soldier must have a child named "nc"; for a soldier without one, reading
                // gameObject fails.
                GameObject obj = soldier.trans.FindChild("nc").gameObject;
                SpectrumController spec = obj.GetComponent<SpectrumController>();
                // The SpectrumController is added on first use and then reused on later calls.
                if (spec == null) spec = obj.AddComponent<SpectrumController>();
                // AI units get an orange outline with RGB 255, 105, 38 over 255. Other units get
                // cyan: red 0, green 1, blue 1.
                spec.OutlineColor = soldier.parent.GetAttribute<ComAttribute>().isAI ?
                                        new Color(255.0f/255.0f, 105.0f/255.0f, 38.0f/255.0f) : new Color(0, 255.0f/255.0f, 1.0f, 1.0f);
                spec.ConstantOnImmediate();
            }

            return true;
        }

        return false;
    }

    public override bool HideOutline()
    {
        // A destroyed unit returns false and leaves any outline untouched.
        if (!IsDestroied())
        {
            List<Soldier> lstLive = director3D.lstLiveSoldiers;

            for (int i = 0; i < lstLive.Count; i++ ) {
                Soldier soldier = lstLive[i];
                GameObject obj = soldier.trans.FindChild("nc").gameObject;
                SpectrumController spec = obj.GetComponent<SpectrumController>();
                // Hiding never adds a controller; soldiers that were never outlined are skipped.
                if (spec != null) spec.ConstantOffImmediate();
            }
            return true;
        }
        return false;
    }

    public override bool DoDeplete(bool force = false, bool deplete = false)
    {
        // Animation speed is only touched when the base check allows depletion.
        if (base.DoDeplete(force, deplete))
        {
            List<Soldier> lstSoldiers = director3D.lstLiveSoldiers;
            for (int i = 0; i < lstSoldiers.Count; i++)
            {
                Soldier soldier = lstSoldiers[i];
                // A depleted unit freezes its soldiers' animation with speed 0. Otherwise each
                // soldier's normalAnimSpeed is restored.
                var speed = IsDeplete() ? 0 : soldier.actionFSM.normalAnimSpeed;
                soldier.actionFSM.SetAnimSpeed(speed);
            }
            return true;
        }
        return false;
    }
}
