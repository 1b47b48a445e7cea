/*
 * Keeps a two-level registry of battle map objects, grouped first by event object type and then by
 * instance ID, and reveals traps and chests on hex nodes. The Show methods look up the keg or
 * chest on a node and get a BattleObject from FacilityFactory.CreateTrap. They make it visible
 * with AdapterActive(true) when it has no scene object yet, or with SetActive(true) otherwise.
 * Kegs can be revealed for a single node or for every index that WorldRegionUtil.GetRegionLos
 * returns around a position and range. Clear and Remove destroy the Unity GameObjects behind
 * registered objects.
 */
#region

using System.Collections.Generic;
using PlaneHexMap;
using UnityEngine;

#endregion

public class BattleEventment
{
	/// <summary>
	/// Outer key is the object type and inner key is the instance ID, so an instance ID only has to
	/// be unique within its type.
	/// </summary>
	private Dictionary<EvtObjectType, Dictionary<int, BattleObject>> mDictObj = new Dictionary<EvtObjectType, Dictionary<int, BattleObject>>();

	#region public

	public BattleEventment()
	{
	}


	/// <summary>
	/// Destroys each registered object's GameObject immediately and then empties the registry; null
	/// entries and entries without a scene object are skipped.
	/// </summary>
	public void Clear()
	{
		//EvtObjectType, Dictionary<int, BattleObject>
		Dictionary<EvtObjectType, Dictionary<int, BattleObject>>.Enumerator enumtorObjects = this.mDictObj.GetEnumerator();
		while (enumtorObjects.MoveNext())
		{
			//tuple:  id(int)--BattleObject
			Dictionary<int, BattleObject>.Enumerator enumtorTp = enumtorObjects.Current.Value.GetEnumerator();
			while (enumtorTp.MoveNext())
			{
				if (enumtorTp.Current.Value!=null)
				{
					if(enumtorTp.Current.Value.obj != null)
						UnityEngine.Object.DestroyImmediate(enumtorTp.Current.Value.obj.gameObject);
				}
			}
		}
		this.mDictObj.Clear();
	}

	/// <summary>
	/// Returns true only when the object was stored. It returns false for null or for an ID already
	/// present under the same type, and in that case the existing entry is kept.
	/// </summary>
	public bool AddObj(BattleObject obj)
	{
		if (null != obj)
		{
			if(this.mDictObj.ContainsKey(obj.type))
			{
				if (!this.mDictObj[obj.type].ContainsKey(obj.mID))
				{
					this.mDictObj[obj.type].Add(obj.mID, obj);
					return true;
				}
			}
			else
			{
				Dictionary<int, BattleObject> dictObj = new Dictionary<int, BattleObject>();
				dictObj.Add(obj.mID, obj);
				this.mDictObj.Add(obj.type, dictObj);
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// Does nothing when the type or ID is absent; with bDestroy false the entry is dropped but its
	/// GameObject is left in the scene.
	/// </summary>
	public void Remove(int instanceID,EvtObjectType type, bool bDestroy = true)
	{
		if (this.mDictObj.ContainsKey(type))
		{
			if (this.mDictObj[type].ContainsKey(instanceID))
			{
				BattleObject obj = this.mDictObj[type][instanceID];
				if (null != obj.obj && bDestroy)
				{
					UnityEngine.Object.DestroyImmediate(obj.obj.gameObject);
				}
				this.mDictObj[type].Remove(instanceID);
			}
		}
	}

	public bool Contains(int instanceID,EvtObjectType type)
	{
        if (this.mDictObj.ContainsKey(type))
        {
            if (this.mDictObj[type].ContainsKey(instanceID))
            {
                return true;
            }
        }
		return false;
	}

	public BattleObject Object(int insID,EvtObjectType type)
	{
        if (this.mDictObj.ContainsKey(type))
        {
            if (this.mDictObj[type].ContainsKey(insID))
            {
                return this.mDictObj[type][insID];

            }
        }
		return null;
	}

	/// <summary>
	/// Returns the registry dictionary itself, not a copy, so changes the caller makes alter the
	/// registry.
	/// </summary>
	public Dictionary<EvtObjectType, Dictionary<int, BattleObject>> GetObjects()
	{
		return this.mDictObj;
	}

	/// <summary>
	/// Returns null, not an empty dictionary, when nothing of that type has been added.
	/// </summary>
	public Dictionary<int, BattleObject> GetObjects(EvtObjectType type)
	{
		if (this.mDictObj.ContainsKey(type))
		{
			return this.mDictObj[type];
		}
		return null;
	}

	/// <summary>
	/// Calls AdapterActive(true) again on each registered object whose isActived is set; inactive
	/// and null entries are left alone.
	/// </summary>
	public void AdapterUpdate()
	{
		Dictionary<EvtObjectType,Dictionary<int,BattleObject>>.Enumerator objiter = this.mDictObj.GetEnumerator();
		while (objiter.MoveNext())
		{
			Dictionary<int,BattleObject>.Enumerator enumtor = objiter.Current.Value.GetEnumerator();
			while(enumtor.MoveNext())
			{
				if(enumtor.Current.Value != null)
				{
					if(enumtor.Current.Value.isActived)
					{
						enumtor.Current.Value.AdapterActive(enumtor.Current.Value.isActived);
					}
				}  
			}
		}
	}

	/// <summary>
	/// Only the keg type (EvtObj_Type_Bure) has an initial reveal; other types do nothing here.
	/// </summary>
	public void ShowInitObjects(EvtObjectType type)
	{
        switch (type)
        {
            case EvtObjectType.EvtObj_Type_Bure:
                ShowInitBoombs();
                break;   
        }
	}

    /// <summary>
    /// A keg is shown only when objIdx lies inside the region GetRegionLos returns for iArmyIdx and
    /// iLimit, while a chest is shown at objIdx with no range check.
    /// </summary>
    public void ShowObject(int iArmyIdx,int objIdx, int iLimit, EvtObjectType type)
    {
        switch (type)
        {
            case EvtObjectType.EvtObj_Type_Bure:
                ShowObjectBure(iArmyIdx, objIdx, iLimit);
                break; 
            case EvtObjectType.EvtObj_Type_Jijiubao:
                ShowObjectJijiubao(objIdx);
                break; 
        }
    }

    /// <summary>
    /// For kegs this reveals every keg in the region within iLimit of idx; for chests iLimit is
    /// ignored and only idx is shown.
    /// </summary>
    public void ShowObjects(int idx, int iLimit, EvtObjectType type)
    {
        switch (type)
        {
            case EvtObjectType.EvtObj_Type_Bure:
                ShowObjectBures(idx, iLimit);
                break;   
            case EvtObjectType.EvtObj_Type_Jijiubao:
                ShowObjectJijiubao(idx);
                break;   
        }
    }

    public void ShowObjects(List<HexNode> lst, EvtObjectType type)
    {
        switch (type)
        {
            case EvtObjectType.EvtObj_Type_Bure:
                // The null check in the loop condition means a null list reveals no kegs.
                for (int i = 0; null != lst && i < lst.Count; ++i)
                {
                    ShowObjectBures(lst[i].Index());
                }
                break;   
            case EvtObjectType.EvtObj_Type_Jijiubao:
                ShowObjectJijiubaos(lst);
                break;   
        }
    }

    public void ShowObjectBures(int idx)
    {
        HexNode node = WorldUtil.GetHexNode(idx);
        WorldPowerKeg hexKeg = WorldPowerKegUtil.GetPowerKeg(node);
        if (null != hexKeg)
        {
            BattleObject objKeg = FacilityFactory.CreateTrap(hexKeg.intanceID, hexKeg.objID, EvtObjectType.EvtObj_Type_Bure, node.Index(), hexKeg.dir, true);
            // bfs records whether the object reported itself inactive before being shown, so the
            // BureBufShow effect plays only in that case.
            bool bfs = !objKeg.isActived;
            // Without a scene object, AdapterActive(true) is used; otherwise the existing object
            // is just enabled.
            if (null == objKeg.obj)
            {
                objKeg.AdapterActive(true);
            }
            else
            {
                objKeg.SetActive(true);
            }
            if (bfs)
            {
                objKeg.obj.gameObject.GetComponentInChildren<BureBufShow>().Show();
            }
        }
    }

    #endregion

    #region private

    private void ShowObjectBure(int iArmyIdx,int objIdx, int iLimit)
    {
        // The keg is revealed only when objIdx falls in the region computed around the army
        // position; this path plays no BureBufShow effect.
        List<int> lstIdx = WorldRegionUtil.GetRegionLos(iArmyIdx, iLimit);
        if (lstIdx.Contains(objIdx))
        {
            HexNode node = WorldUtil.GetHexNode(objIdx);
            WorldPowerKeg keg = WorldPowerKegUtil.GetPowerKeg(node);
            if (null != keg)
            {
                BattleObject obj = FacilityFactory.CreateTrap(keg.intanceID, keg.objID, EvtObjectType.EvtObj_Type_Bure, objIdx, keg.dir, true);
                if (null == obj.obj)
                {
                    obj.AdapterActive(true);
                }
                else
                {
                    obj.SetActive(true);
                }
            }
        }
    }

    private void ShowObjectBures(int idx, int iLimit)
    {
        // Each index in the region is checked, and nodes without a power keg are skipped. For
        // example, if three indices come back and only one holds a keg, only that keg is created
        // and shown.
        List<int> lstRegions = WorldRegionUtil.GetRegionLos(idx, iLimit);
        for (int i = 0; i < lstRegions.Count; i++)
        {
            int index = lstRegions[i];
            HexNode node = WorldUtil.GetHexNode(index);
            WorldPowerKeg hexKeg = WorldPowerKegUtil.GetPowerKeg(node);
            if (null != hexKeg)
            {
                BattleObject objKeg = FacilityFactory.CreateTrap(hexKeg.intanceID, hexKeg.objID, EvtObjectType.EvtObj_Type_Bure, index, hexKeg.dir, true);
                bool bfs = !objKeg.isActived;
                if (null == objKeg.obj)
                {
                    objKeg.AdapterActive(true);
                }
                else
                {
                    objKeg.SetActive(true);
                }

                if (bfs)
                {
                    objKeg.obj.GetComponentInChildren<BureBufShow>().Show();
                }
            }
        }

    }

    private void ShowObjectJijiubao(int idx)
    {
        HexNode node = WorldUtil.GetHexNode(idx);
        WorldChest chest = WorldChestUtil.GetChest(node);
        if (null != chest)
        {
            BattleObject objKeg = FacilityFactory.CreateTrap(chest.intanceID, chest.objID, EvtObjectType.EvtObj_Type_Jijiubao, idx, chest.dir, true);
            if (null == objKeg.obj)
            {
                objKeg.AdapterActive(true);
            }
            else
            {
                objKeg.SetActive(true);
            }
        }
    }

    private void ShowObjectJijiubaos(List<HexNode> lst)
    {
        for (int i = 0; i < lst.Count; ++i)
        {
            HexNode node = lst[i];
            WorldChest chest = WorldChestUtil.GetChest(node);
            if (null != chest)
            {
                BattleObject objKeg = FacilityFactory.CreateTrap(chest.intanceID, chest.objID, EvtObjectType.EvtObj_Type_Jijiubao, node.Index(), chest.dir, true);
                if (null == objKeg.obj)
                {
                    objKeg.AdapterActive(true);
                }
                else
                {
                    objKeg.SetActive(true);
                }
            }
        }
    }

    private void ShowInitBoombs()
    {
        // isai is true outside normal mode and selects which side's army units are read and
        // matched against com.isAI.
        bool isai = IBtInitializer.IsNormal() ? false : true;
        Dictionary<int, ArmyUnit> dictAU = HubDataUtil.Get_DictArmyUnits(isai);
        Dictionary<int, ArmyUnit>.Enumerator itera = dictAU.GetEnumerator();
        while (itera.MoveNext())
        {
            if (!itera.Current.Value.IsDestroied())
            {
                ComAttribute com = itera.Current.Value.behavior.GetAttribute<ComAttribute>();
                FightAttribute fight = itera.Current.Value.behavior.GetAttribute<FightAttribute>();
                // Only live Zhenchabing units of the selected side reveal kegs, each within its
                // curVision range around curPosIdx, and nothing is revealed while investigation or
                // visited mode is on.
                if (com.isAI == isai &&
                    fight.armyType == CArmyType.Zhenchabing && 
                    !IBtInitializer.IsInvesigation() &&
                    !IBtInitializer.IsVisited())
                {
                    ShowObjects(com.curPosIdx, fight.curVision, EvtObjectType.EvtObj_Type_Bure);
                }
            }
        }
    }

    #endregion
}
