/*
 * Lets a player scout reveal powder kegs. IsDiscoverTra checks the unit's kind and whether any
 * registered, undiscovered keg lies in the sight region around a hex. Build repeats that scan,
 * charges the action value and marks each such keg as discovered. The marked kegs go into a
 * DisTraTriCommand together with the base class's dismantle flag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using PlaneHexMap;

public class DiscoverTraBuilder : IBuildHandler, ICmdBuilder {

    private int _actorID;
    private float _acVal;
    private int _idx = -1;

    public DiscoverTraBuilder() { }

    public void Set(int actorID, int idx, float acVal) {
        _idx = idx;
        _acVal = acVal;
        _actorID = actorID;
    }

    public ICommand Build() {
        DisTraTriCommand cmd = null;

        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(_actorID);
        if (unit == null || unit.IsDestroied()) {
            return cmd;
        }
       
        ComAttribute cp = unit.GetAttribute<ComAttribute>();
        FightAttribute fa = unit.GetAttribute<FightAttribute>();
        // Returns null without charging action when nothing can be discovered.
        if (!IsDiscoverTra(cp, fa, _idx)) {
            return cmd;
        }

        unit.UpdateActionValue(-_acVal);

        BattleEventment be = BattleController.Instance().battleEventment;
        // The region comes from the target hex and the unit's current vision, as in IsDiscoverTra,
        // so both see the same kegs.
        List<int> losR = WorldRegionUtil.GetRegionLos(_idx, fa.curVision);
        List<BTriData> trs = new List<BTriData>();

        for (int i = 0; i < losR.Count; i++) {
            int idx = losR[i];
            PlaneHexMap.HexNode hNode = WorldUtil.GetHexNode(idx);
            PlaneHexMap.WorldPowerKeg bure = PlaneHexMap.WorldPowerKegUtil.GetPowerKeg(hNode);

            if (bure == null) {
                continue;
            }

            // Only kegs not yet discovered are added to the list, so it holds no tiles found
            // earlier.
            if (be.Contains(bure.intanceID, EvtObjectType.EvtObj_Type_Bure) &&
                !be.Object(bure.intanceID, EvtObjectType.EvtObj_Type_Bure).isDiscovered) {
                be.Object(bure.intanceID, EvtObjectType.EvtObj_Type_Bure).isDiscovered = true;
                trs.Add(new BTriData(bure.objID, idx, 5, 1));
            }
        }

        cmd = new DisTraTriCommand(cp.clientID, _acVal, trs);
        cmd.SetDimantle(_dismantle);
        cmd.CaculateDependID();

        OnBuildSuccess(cmd);

        return cmd;
    }

    public void Clear() {
        _actorID = 0;
        _idx = -1;
        _acVal = 0.0f; 
    }

    /// <summary>
    /// False for AI units, succor units, non-scout units or idx -1. Otherwise it is true as soon as
    /// one keg in range is registered and not yet discovered.
    /// </summary>
    public static bool IsDiscoverTra(ComAttribute ca, FightAttribute fa, int idx) {
        if (ca.isAI || fa.isSuccorUnit || idx == -1 || !fa.isScoutUnit) {
            return false;
        }

        BattleEventment be = BattleController.Instance().battleEventment;
        List<int> losR = WorldRegionUtil.GetRegionLos(idx, fa.curVision);

        for (int i = 0; i < losR.Count; i++) {
            int bureIdx = losR[i];
            PlaneHexMap.HexNode hNode = WorldUtil.GetHexNode(bureIdx);
            PlaneHexMap.WorldPowerKeg bure = PlaneHexMap.WorldPowerKegUtil.GetPowerKeg(hNode);
            
            if (bure == null) {
                continue;
            }

            if (be.Contains(bure.intanceID, EvtObjectType.EvtObj_Type_Bure) &&
                !be.Object(bure.intanceID, EvtObjectType.EvtObj_Type_Bure).isDiscovered) {
                return true;
            }
        }

        return false;
    }
}
