/*
 * Facility and turret units extending FightUnitBehavior. On Init and on Destroy, outside abnormal
 * mode and when BuildingFactory.NeedBaseType for the template is positive, they mark or unmark the
 * hex node under them via BaseType and UnBaseType. Destroy also plays the army type's death sound
 * when actionPlay is set. DoSelect forwards real selection changes to the adapter. In visited or
 * investigation mode it adds a splash highlight, and it plays or stops the shared pitch sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime;

/// <summary>
/// 描述：炮塔设施基类控制
/// </summary>
public class BaseFacityBehavior : FightUnitBehavior
{   
    public override void Init(Dictionary<Type, ObjAttribute> dictAttr, Director2D director2D, Director3D director3D)
    {
        base.Init(dictAttr, director2D, director3D);

        ComAttribute com = GetAttribute<ComAttribute>();
        if (!IBtInitializer.IsAmbormal()
			&& Construction.BuildingFactory.NeedBaseType(com.tempID) > 0) {
            PlaneHexMap.HexNode node = WorldUtil.GetHexNode(com.curPosIdx);
            // The node is not null-checked, so curPosIdx must resolve to a hex node.
            node.BaseType();
        }
    }

    public override void Destroy(bool actionPlay, float delaytime, bool notifyEvt)
    {
        base.Destroy(actionPlay, delaytime, notifyEvt);

        ComAttribute com = GetAttribute<ComAttribute>();
        if (!IBtInitializer.IsAmbormal()
			&& Construction.BuildingFactory.NeedBaseType(com.tempID) > 0) {
            PlaneHexMap.HexNode node = WorldUtil.GetHexNode(com.curPosIdx);
            node.UnBaseType();
        }

        if (actionPlay) {
            this.PlaySound( ArmyUtil.GetDeathSound(GetAttribute<FightAttribute>().armyType),0);
        }
    }

    public override void DoSelect(bool bSelected, bool pitchSound , bool forceSound = false)
    {
        // With no change in state the adapter is not called. forceSound only replays the select
        // sound when selecting.
        if (bSelected == _bSelected)
        {
            if ( forceSound && bSelected)
            {
                PlayPitchSound("choose_building");
            }

            return;
        }
        
        _bSelected = bSelected;
        mAdapter.DoSelect(_bSelected);

        if (bSelected && pitchSound)
        {
            if (IBtInitializer.IsVisited() || IBtInitializer.IsInvesigation())
            {
                // Selecting uses splash speed 6 and deselecting resets with 50; no duration is
                // passed, so nothing schedules a timed reset.
                Splash(true, 6);
            }

            PlayPitchSound("choose_building");
        }
        else if (!bSelected || !pitchSound)
        {
            // Reached when deselecting, or when selecting without pitchSound. In the second case
            // splash is cleared and the pitch sound stopped even though the unit is now selected.
            if (IBtInitializer.IsVisited() || IBtInitializer.IsInvesigation())
            {
                Splash(false, 50);
            }

            StopPitchSound();
        }
    }
}
