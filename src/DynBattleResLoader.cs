/*
 * Collects prefab paths for the army units of a battle and loads them into the scene pool. Two
 * static lists are shared: _armylsit records each army type with a swapped flag so a type is added
 * once per area kind, and _reslist accumulates paths for the bulk load. AssetResAddPool_N walks
 * the world battle's army templates, support templates and attacker forces, then loads everything.
 * AssetAddPool_Sin adds a single unit on its own path list. Clear empties both lists between
 * battles.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// swapped is true when the entry was added with a nonzero area, which is how ContainsArmysList
/// tells area-specific entries from area 0 ones.
/// </summary>
public class SwapPer
{
    public CArmyType armyType;
    public bool swapped;
    public SwapPer(CArmyType at, bool spd)
    {
        armyType = at;
        swapped = spd;
    }
}

public class DynBattleResLoader
{
    private static List<SwapPer> _armylsit = new List<SwapPer>();
    private static List<string> _reslist = new List<string>();

    /// <summary>
    /// Buildings are skipped. A type already recorded for area 0 only runs the callback. Otherwise
    /// its paths go into a fresh local list rather than _reslist and are loaded only when
    /// immediately is true, with the callback after loading; the type is recorded in _armylsit
    /// either way.
    /// </summary>
    public static void AssetAddPool_Sin(int objid, OnVoidHandler callback = null, bool immediately = true)
    {
        bool bbuilding = ObjectUtil.ObejctId2Type(objid) == editor_object_type.BUILDING;
        if (bbuilding)
            return;

        CArmyType at = ZentafenUnitTemUtil.GetArmyType(objid);
        if (!ContainsArmysList(_armylsit, at, 0))
        {
            int tempID = ObjectUtil.ObjectId2TemplateId(objid);
            List<string> reslist = new List<string>();
            AddRes(tempID, at, 0, ref _armylsit, ref reslist);

            if (immediately)
                AddAsset(reslist, callback);
        }
        else
        {
            if (callback != null)
            {
                callback.Invoke();
            }
        }
    }

    public static void AssetResAddPool_N(OnVoidHandler callback)
    {
        int islandID = PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Island_id;
        // Only PVE battles use the island's area for the main templates; support templates and all
        // attacker forces use area 0.
        int area = PlaneHexMap.WorldBattle.GetInstance().IsBattlePve() ? World_Map_Template.GetArea(islandID) : 0;

        if (PlaneHexMap.WorldBattle.GetInstance().armytemps != null)
        {
            foreach (var fd in PlaneHexMap.WorldBattle.GetInstance().armytemps)
            {
                Parse(fd.Value.o_id, area);
            }
        }
        if (PlaneHexMap.WorldBattle.GetInstance().armySuporttemps != null)
        {
            foreach (var fd in PlaneHexMap.WorldBattle.GetInstance().armySuporttemps)
            {
                Parse(fd.Value.o_id, 0);
            }
        }

        attacker_forces af = PlaneHexMap.WorldBattle.GetInstance().battleData.forces;
        if (af != null)
        {
            AddUnitAssetPrefabs(af.Mercenaries, 0, ref _armylsit, ref _reslist);
            AddUnitAssetPrefabs(af.Own_forces, 0, ref _armylsit, ref _reslist);
            AddUnitAssetPrefabs(af.Support, 0, ref _armylsit, ref _reslist);
        }

        InitializeVisitedRes();
        // The callback runs only after every gathered path has loaded and been pooled, and it is
        // invoked directly, so it must be non-null.
        AddAsset(_reslist, () => {
            callback();
        });
    }

    public static void Clear()
    {
        _armylsit.Clear();
        _reslist.Clear();
    }

    static void Parse(int oid, int area)
    {
        bool bbuilding = ObjectUtil.ObejctId2Type(oid) == editor_object_type.BUILDING;
        if (bbuilding)
            return;

        CArmyType at = ZentafenUnitTemUtil.GetArmyType(oid);
        if (!ContainsArmysList(_armylsit, at, area))
        {
            int tempID = ObjectUtil.ObjectId2TemplateId(oid);
            AddRes(tempID, at, area, ref _armylsit, ref _reslist);
        }
    }

    static void AddAsset(List<string> lst, OnVoidHandler callback)
    {
        Asset.Load(lst, () =>
        {
            for (int i=0; i<lst.Count; i++)
            {
                Asset.AddPrefabTo(Scene.GetPool(), Asset.Get<GameObject>(lst[i]), 1);
            }
            if (callback != null)
                callback();
        });
    }

    static void AddUnitAssetPrefabs(List<force> lst, int area, ref List<SwapPer> tempList, ref List<string> resList)
    {
        if(lst != null)
        {
            for(int i=0; i<lst.Count; i++)
            {
                int oid = lst[i].Army_object_id;
                int tempId = ObjectUtil.ObjectId2TemplateId(oid);
                // This path uses ArmyUtil on the template id, while Parse and AssetAddPool_Sin use
                // ZentafenUnitTemUtil on the object id.
                CArmyType at = ArmyUtil.GetArmyType(tempId);
                if (!ContainsArmysList(tempList, at, area))
                {
                    AddRes(tempId, at, area, ref tempList, ref resList);
                }
            }
        }
    }

    private static void AddRes(int tempID, CArmyType armyType, int area, ref List<SwapPer> lst, ref List<string> resList)
    {
        // Example: area 5 records (type, true) and requests the area-5 model, so the same type at
        // area 0 is still added as a separate entry.
        lst.Add(new SwapPer(armyType, (area == 0) ? false : true));
        resList.Add(PathConst.ResModelRoot + "Soldiers/" + ArmyUtil.GetPrefabModleName(tempID, area) + ".prefab");
        // Skill and buff effect prefabs are added only for normal and report battles; other types
        // load just the model. Buff paths already in the list are skipped, while model and skill
        // paths are appended without that check.
        if (IBtInitializer.IsNormal() || IBtInitializer.IsReport())
        {
            resList.Add(PathConst.ResEffectRoot + BattleUtil.GetCommonReleasedSkill(armyType, area) + ".prefab");
            resList.Add(PathConst.ResEffectRoot + BattleUtil.GetStrikeReleaseSkill(armyType, area) + ".prefab");

            List<string> buffPerfs = BattleUtil.GetBuffs(armyType);  //根据兵种获取Buff特效的加成
            for (int i = 0; i < buffPerfs.Count; i++)
            {
                string res = buffPerfs[i];
                if (string.IsNullOrEmpty(res))
                    continue;

                string fileName = PathConst.ResEffectRoot + res + ".prefab";
                if (resList.Contains(fileName))
                    continue;

                resList.Add(fileName); 
            }
        }
    }

    static bool ContainsArmysList(List<SwapPer> list, CArmyType at, int area)
    {
        // Areas are compared only as zero versus nonzero, so two different nonzero areas count as
        // the same entry.
        bool bChange = (area == 0) ? false : true;
        for(int i=0; i<list.Count; i++)
        {
            SwapPer sp = list[i];
            if(sp.armyType == at && sp.swapped == bChange)
            {
                return true;
            }
        }

        return false;
    }

    static void InitializeVisitedRes()
    {
        string fileName = string.Empty;
        // Visited battles need one extra effect resource, and InsertRes adds it only once.
        if (IBtInitializer.IsVisited())
        {
            fileName = PathConst.ResEffectRoot + "xuanzhongjianzhu";
            InsertRes(fileName);
        }
    }

    static void InsertRes(string res)
    {
        if (_reslist.Contains(res))
            return;
        _reslist.Add(res);
    }
}
