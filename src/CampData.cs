/*
 * Keeps one camp's battle objects. Mobile army units and static buildings sit in two dictionaries
 * keyed by the ComAttribute clientID, next to a list of per-round damage records. Adding never
 * replaces an existing entry, so the first unit registered under a clientID is the one kept. The
 * camp's Zhucheng unit is remembered by its clientID, and Get_CityArmyUnit looks it up in the army
 * dictionary, so it returns null once that unit has been removed. The dictionary getters return
 * the live collections.
 */
using System.Collections.Generic;
using UnityEngine;

public class CampData
{
    protected Dictionary<int, ArmyUnit> dictArmyUnits;
    protected Dictionary<int, ArmyUnit> dictBuildingUnits;
    protected List<RoundHurtInfo> lstRoundInfo;

    private int cityID;

    public CampData()
    {
        dictArmyUnits = new Dictionary<int, ArmyUnit>();
        dictBuildingUnits = new Dictionary<int, ArmyUnit>();
        lstRoundInfo = new List<RoundHurtInfo>();
    }

    public void Remove_Building(int insID)
    {
        if (dictBuildingUnits.ContainsKey(insID))
        {
            dictBuildingUnits.Remove(insID);
        }
    }

    /// <summary>
    /// Calls Destroy(false) on every building behavior that exists, then empties the dictionary.
    /// Buildings without a behavior are simply dropped.
    /// </summary>
    public void Destroy_AllBuildings()
    {
        Dictionary<int, ArmyUnit>.Enumerator itr = dictBuildingUnits.GetEnumerator();
        while (itr.MoveNext())
        {
            if (itr.Current.Value.behavior != null)
            {
                itr.Current.Value.behavior.Destroy(false);
            }
        }

        dictBuildingUnits.Clear();
    }

    public ArmyUnit Get_BuildingUnit(int clientID)
    {
        if (dictBuildingUnits.ContainsKey(clientID))
        {
            return dictBuildingUnits[clientID];
        }

        return null;
    }

    /// <summary>
    /// Finds a building by its current cell index with a linear scan. If several buildings share a
    /// cell, the one reached first in dictionary order is returned.
    /// </summary>
    public ArmyUnit Get_BuildingByIdx(int idx)
    {
        Dictionary<int, ArmyUnit>.Enumerator itr = dictBuildingUnits.GetEnumerator();
        while (itr.MoveNext())
        {
            if (itr.Current.Value.GetAttribute<ComAttribute>().curPosIdx == idx)
            {
                return itr.Current.Value;
            }
        }

        return null;
    }

    /// <summary>
    /// The first record for a round is stored as the same object that was passed in. Later records
    /// for that round add their damage into it.
    /// </summary>
    public void Update_RoundInfo(RoundHurtInfo info)
    {
        RoundHurtInfo hurtInfo = Get_RoundHurtInfo(info.roundIndex);
        if (hurtInfo == null)
        {
            lstRoundInfo.Add(info);
        }
        else
        {
            hurtInfo.UpdateRoundHurtInfo(info);
        }
    }

    public RoundHurtInfo Get_RoundHurtInfo(int iRoundIndex)
    {
        for (int i = 0; i < lstRoundInfo.Count; i++)
        {
            RoundHurtInfo info = lstRoundInfo[i];
            if (info.roundIndex == iRoundIndex)
            {
                return info;
            }
        }

        return null;
    }

    public void Clear_RoundInfos()
    {
        lstRoundInfo.Clear();
    }

    /// <summary>
    /// bStaticBuilding decides which dictionary receives the unit. If more than one Zhucheng unit
    /// is added, the last one added becomes the city.
    /// </summary>
    public void Add_ArmyUnit(ArmyUnit armyUnit,bool bStaticBuilding = false)
    {
        if (armyUnit != null)
        {
            int clientID = armyUnit.GetAttribute<ComAttribute>().clientID;

            if (bStaticBuilding)
            {
                if (!dictBuildingUnits.ContainsKey(clientID))
                {
                    dictBuildingUnits[clientID] = armyUnit;
                }
            }
            else
            {
                if (!dictArmyUnits.ContainsKey(clientID))
                {
                    dictArmyUnits[clientID] = armyUnit;

                    if (armyUnit.GetAttribute<FightAttribute>().armyType == CArmyType.Zhucheng)
                    {
                        cityID = clientID;
                    }
                }
            }
        }
    }

    public ArmyUnit Get_ArmyUnit(int armyUnitID)
    {
        if (Contains_ArmyUnit(armyUnitID))
        {
            return dictArmyUnits[armyUnitID];
        }

        return null;
    }

    public void Remove_ArmyUnit(int armyUnitID)
    {
        if (Contains_ArmyUnit(armyUnitID))
        {
            dictArmyUnits.Remove(armyUnitID);
        }
    }

    public ArmyUnit Get_CityArmyUnit()
    {
        return Get_ArmyUnit(cityID);
    }

    /// <summary>
    /// clientID 0 counts as absent even if a unit was stored under it. Because cityID starts at 0,
    /// Get_CityArmyUnit returns null until a Zhucheng unit has been added.
    /// </summary>
    public bool Contains_ArmyUnit(int armyUnitID)
    {
        if (armyUnitID == 0 || !dictArmyUnits.ContainsKey(armyUnitID))
        {
            return false;
        }

        return true;
    }


    public Dictionary<int, ArmyUnit> Get_DictArmyUnits()
    {
        return dictArmyUnits;
    }

    public Dictionary<int, ArmyUnit> Get_DictBuildingUnits()
    {
        return dictBuildingUnits;
    }


    public void Clear_ArmyUnits()
    {
        dictArmyUnits.Clear();
    }
}
