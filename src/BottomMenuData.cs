/*
 * Keeps a static, per-battle list of the units shown in the bottom bar. Init builds it once:
 * living, non-building units sorted by fightOrder, with a Succor unit added last. Destroy clears
 * the cache only once BattleController is no longer active. SetMergedData links two entries to
 * each other, and GetData and isMerged look entries up by id.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Entries sort by ascending fightOrder. Comparing with any other type throws.
/// </summary>
public class UIFightforceData : ObjData, IComparable
{
    public int fightOrder;
    public BelongType mType = BelongType.Unknown;
    public ObjData mergedArmy;

    public UIFightforceData(int ID, int objID, BelongType type, int order)
        :base (ID, objID)
    {
        this.mType = type;
        this.fightOrder = order;
    }

    public int CompareTo(object obj)
    {
        if (obj is UIFightforceData)
        {
            UIFightforceData item = obj as UIFightforceData;
            return fightOrder.CompareTo(item.fightOrder);
        }
        else
        {
            throw new NotImplementedException("obj is not a UIFightforceData!");
        }
    }
}

public class BottomMenuData {
    static bool mbInit = false;
    static List<UIFightforceData> lstDatas = new List<UIFightforceData>();

    public static void Init()
    {
        // mbInit makes repeated calls do nothing until Destroy resets it.
        if (!mbInit)
        {
            mbInit = true;

            ArmyUnit succor_unit = null;
            ComAttribute com_att = null;
            FightAttribute fight_att = null;
            Dictionary<int, ArmyUnit> dictUnits = HubDataUtil.Get_DictArmyUnits(false);
            Dictionary<int, ArmyUnit>.Enumerator dictEmu = dictUnits.GetEnumerator();
            while (dictEmu.MoveNext())
            {
                if (!dictEmu.Current.Value.IsDestroied())
                {
                    com_att = dictEmu.Current.Value.behavior.GetAttribute<ComAttribute>();
                    // Buildings are never listed.
                    if (com_att.isBuiling) continue;

                    fight_att = dictEmu.Current.Value.behavior.GetAttribute<FightAttribute>();
                    // Only one Succor unit is kept; if several are enumerated, the last one wins.
                    if (fight_att.belongType == BelongType.Succor)
                    {//支援单位后放
                        succor_unit = dictEmu.Current.Value;
                    }
                    else
                    {
                        lstDatas.Add(new UIFightforceData(com_att.clientID, com_att.objID, fight_att.belongType, fight_att.fightOrder));
                    }
                }
            }
            // List.Sort orders by CompareTo, so by fightOrder. The Succor unit is added after
            // sorting, so it always ends up last.
            lstDatas.Sort();

            //支援单位后放
            if (succor_unit != null)
            {
                com_att = succor_unit.GetAttribute<ComAttribute>();
                fight_att = succor_unit.GetAttribute<FightAttribute>();
                lstDatas.Add(new UIFightforceData(com_att.clientID, com_att.objID, fight_att.belongType, fight_att.fightOrder));
            }
        }
    }

    public static void Destroy()
    {
		// While the battle controller is still active, the list and init flag are kept for reuse.
		bool isArmyMapAlive = BattleController.Instance().isActive;
		if(!isArmyMapAlive)
        {
            mbInit = false;
            lstDatas.Clear();
        }
    }

    public static void SetMergedData(int unitID, ObjData data)
    {
        // Both entries end up pointing at each other: the parent gets the child's data and the
        // child gets the parent's id and template. GetData returns null for an id not in the list.
        UIFightforceData pdata = GetData(unitID);
        pdata.mergedArmy = data;
        UIFightforceData cdata = GetData(data.mID);
        cdata.mergedArmy = new ObjData(pdata.mID, pdata.mTempID);
    }

    /// <summary>
    /// Linear search returning the first entry whose mID matches, or null if none does.
    /// </summary>
    public static UIFightforceData GetData(int unitID)
    {
        UIFightforceData data = null;
        for (int i = 0; i < lstDatas.Count; i++)
        {
            UIFightforceData item = lstDatas[i];
            if (item.mID == unitID)
            {
                data = item;
                break;
            }
        }
        return data;
    }

    public static List<UIFightforceData> GetListDatas()
    {
        return lstDatas;
    }

    /// <summary>
    /// True only for an id that is listed and has merge data.
    /// </summary>
    public static bool isMerged(int unitID)
    {
        UIFightforceData data = GetData(unitID);
        return data != null && data.mergedArmy != null;
    }
}
