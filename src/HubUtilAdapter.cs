/*
 * At battle start, this calls DoAdapter on every army unit of both sides and then on every
 * building unit of both sides. Any unit whose behavior reports it destroyed is skipped. Armies
 * always go before buildings, and within each group the AI side (true) goes first.
 */
using System.Collections.Generic;
using HoneyComb;
using PlaneHexMap;

public class HubUtilAdapter
{

    public static void AdapterInitBattle()
    {
        AdapterArmys();
        AdapterBuildings();
    }

    private static void AdapterBuildings()
    {
        InternalAdapterBuilding(true);
        InternalAdapterBuilding(false);
    }

    private static void AdapterArmys()
    {
        InternalAdapterArmys(true); 
        InternalAdapterArmys(false);     
    }

    private static void InternalAdapterBuilding(bool isAI)
    {
        Dictionary<int, ArmyUnit> army_units = HubDataUtil.Get_DictBuildingUnits(isAI);
        Dictionary<int, ArmyUnit>.Enumerator it = army_units.GetEnumerator();
        // The dictionary is walked with its enumerator directly, so DoAdapter must not add entries
        // to this dictionary, or the next MoveNext throws.
        while (it.MoveNext())
        {
            if (it.Current.Value.behavior.IsDestroied())
            {
                continue;
            }
            it.Current.Value.DoAdapter();
        }
    }

    private static void InternalAdapterArmys(bool isAI)
    {
        Dictionary<int, ArmyUnit> army_units = HubDataUtil.Get_DictArmyUnits(isAI);
        Dictionary<int, ArmyUnit>.Enumerator it = army_units.GetEnumerator();
        while (it.MoveNext())
        {
		  if(it.Current.Value.behavior.IsDestroied())
		  {
		  	continue;
		  }
		  it.Current.Value.DoAdapter();
        }
    }
}
