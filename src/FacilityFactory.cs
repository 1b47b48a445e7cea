/*
 * Creates trap battle objects, reusing any object the battle controller's event registry already
 * holds for the same instance id and type.
 */
using System;

public class FacilityFactory
{
	static FacilityFactory instance = null;
	public static FacilityFactory Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new FacilityFactory();
			}
			return instance;
		}
	}
	
	public static BattleObject CreateTrap(int insID, int objID,EvtObjectType type, int gridIdx, int dir,bool active=false)
	{
		BattleObject obj = null;
		BattleEventment evm = BattleController.Instance().battleEventment;
		if (!evm.Contains(insID, type))
		{
			obj = new BattleObject(insID, objID, type, gridIdx, dir,active);
			evm.AddObj(obj);			
			if (active)
			{
				obj.AdapterActive(active);
			}
			return obj;
		}
		else
		{
			// On reuse, objID, gridIdx, dir and active are ignored and the existing registered
			// object is returned.
			obj = evm.Object(insID, type);
		}	
		
		return obj;
	}
}
