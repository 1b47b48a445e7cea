/*
 * A static facade over the two camps held by HubDataCenter, AtkCamp and DefCamp. Almost every
 * method picks the camp from a flag: isAI true means DefCamp and false means AtkCamp. The
 * exception is Add_RoundHurtInfo, which picks by BattleController.isMyOperation. The class covers
 * building lookup and removal, per-round hurt records, creating army units through a factory, and
 * looking up or removing units. It also tracks a static "current unit" id, runs per-round
 * recovery, and checks whether one side is wholly dead or out of actions. Lookups that take no
 * flag search both camps, and the order varies between methods.
 */
using System.Collections.Generic;
using PlaneHexMap;

/// <summary>
/// 本类功能
/// [1] 战斗中你己方/敌方阵营中军队的数据结构表。
/// [2] 构造军队数据体，构建军队的实例（BtGeneral类）。
/// </summary>
public class HubDataUtil
{
    #region 全局数据引用与释放

    static int _curUnitID = 0; //如果没有用Set_CurArmyUnitID设置IDArmyUnit, 只能是默认值0

    /// <summary>
    /// The teardown runs through HubDataCenter.Instance() before HubDataCenter.Destroy(). After
    /// that the current unit id is 0, so Get_CurArmyUnit returns null.
    /// </summary>
    static public void Destroy_All()
    {
        Destroy_AllArmyUnits();
        Destroy_AllBuildUnits();
        Clear_RoundInfos();
        Set_CurArmyUnitID(0);
        HubDataCenter.Destroy();
    }

    #endregion

    #region 建筑 ...

    /// <summary>
    /// Looks up a building by client id, in DefCamp first and then AtkCamp. Get_BuildingUnit2 does
    /// the same lookup in the opposite order, which matters only if an id exists in both camps.
    /// </summary>
    static public ArmyUnit Get_BuildUnit(int clientID)
    {
        var bu_unit = HubDataCenter.Instance().DefCamp.Get_BuildingUnit(clientID);
        if (bu_unit == null)
            bu_unit = HubDataCenter.Instance().AtkCamp.Get_BuildingUnit(clientID);

        return bu_unit;
    }

	//在所有建筑中，查找某一个建筑
    static public ArmyUnit Get_BuildingUnit(int idx)
    {
        var bu_unit = HubDataCenter.Instance().AtkCamp.Get_BuildingByIdx(idx);
        if (bu_unit == null)
            bu_unit = HubDataCenter.Instance().DefCamp.Get_BuildingByIdx(idx);

        return bu_unit;
    }
    static public ArmyUnit Get_BuildingUnit(int idx, bool isAI)
    {
        CampData cd = isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp;
        var bu_unit = cd.Get_BuildingByIdx(idx);
        return bu_unit;
    }

    static public ArmyUnit Get_BuildingUnit2(int clientID)
    {
        var bu_unit = HubDataCenter.Instance().AtkCamp.Get_BuildingUnit(clientID);
        if (bu_unit == null)
            bu_unit = HubDataCenter.Instance().DefCamp.Get_BuildingUnit(clientID);

        return bu_unit;
    }

    //销毁一个建筑
    static public void Destroy_BuildUnit(int insID, float delaytime, bool isAI = true)
    {
        // The camp that isAI picks is only where the entry is removed. The unit itself is found by
        // searching both camps, and insID is expected to name an existing building, because
        // bu_unit is used without a null check.
        CampData cd = isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp;

        ArmyUnit bu_unit = Get_BuildUnit(insID);

        // The building is cleared from its hex node at its current position before its behavior is
        // destroyed and its camp entry is removed.
        WorldBuildingUtil.RemoveBuilding(WorldUtil.GetHexNode(bu_unit.behavior.GetAttribute<ComAttribute>().curPosIdx));
        bu_unit.behavior.Destroy(false, delaytime);
        cd.Remove_Building(insID);

        CamGeController.Instance().Remove(insID);
    }

    //销毁一个建筑
    static public void Destroy_BuildUnit(ArmyUnit buildUnit, float delaytime)
    {
        // Here the camp comes from the unit's own isAI attribute rather than from a parameter.
        ComAttribute comAttr = buildUnit.GetAttribute <ComAttribute>();
        CampData cd = buildUnit.GetAttribute<ComAttribute>().isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp;
        buildUnit.behavior.Destroy(false, delaytime);
        cd.Remove_Building(comAttr.clientID);

        CamGeController.Instance().Remove(comAttr.clientID);
    }

    //销毁所有建筑
    static public void Destroy_AllBuildUnits()
    {
        HubDataCenter.Instance().DefCamp.Destroy_AllBuildings();
        HubDataCenter.Instance().AtkCamp.Destroy_AllBuildings();
    }
    /// <summary>
    /// isAI true returns DefCamp's building map and false returns AtkCamp's.
    /// </summary>
    static public Dictionary<int, ArmyUnit> Get_DictBuildingUnits(bool isAI)
    {
        CampData cd = isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp;
        return cd.Get_DictBuildingUnits();
    }

    #endregion

    #region 每回合加成数据体 ...

    //所有添加操作都只能通过这个接口来实现：因为添加数据会计算出正确的key。
    static public void Add_RoundHurtInfo(int roundIndex, float val)
    {
        // A hurt record made while isMyOperation is true goes to DefCamp, so it is read back with
        // Get_RoundHurtInfo(roundIndex, true).
        RoundHurtInfo roundInfo = new RoundHurtInfo(roundIndex, val);
        if (BattleController.Instance().isMyOperation)
        {
            HubDataCenter.Instance().DefCamp.Update_RoundInfo(roundInfo);
        }
        else
        {
            HubDataCenter.Instance().AtkCamp.Update_RoundInfo(roundInfo);
        }
    }

    static public RoundHurtInfo Get_RoundHurtInfo(int roundIndex, bool isAI)
    {
        if (isAI)
        {
            return HubDataCenter.Instance().DefCamp.Get_RoundHurtInfo(roundIndex);
        }
        return HubDataCenter.Instance().AtkCamp.Get_RoundHurtInfo(roundIndex);
    }

    static public void Clear_RoundInfos()
    {
        HubDataCenter.Instance().DefCamp.Clear_RoundInfos();
        HubDataCenter.Instance().AtkCamp.Clear_RoundInfos();
    }

    #endregion

    #region 军队数据管理 ...

    #region 创建军队

    /// <summary>
    /// Returns null for null or invalid data. In the visited mode, isAI is forced to false before
    /// the client id is assigned. The factory is chosen from objID alone.
    /// </summary>
    static public ArmyUnit Create_ArmyUnit(SUnitData data, int clientID = 0)
    {
        if (data == null || !data.IsValid())
            return null;

		data.isAI =  IBtInitializer.IsVisited() ? false : data.isAI;
		data.GeneralClientID(clientID);

		return GetFactory(data.objID).Create(data);
	}

    /// <summary>
    /// In the visited mode, any object without a fight attribute gets the building factory.
    /// Otherwise only objects whose type is BUILDING get it, and other ids are logged and return
    /// null.
    /// </summary>
    static IUnitFactory GetFactory(int objID) 
    {
        if (IBtInitializer.IsVisited()) {
			if(ZentafenUnitTemUtil.IsHasFightAttributeArmyUnit(objID))
				return new FighttingUnitFactory ();
			else
				return new BuildingUnitFactory ();
        }else{
            if (ZentafenUnitTemUtil.IsHasFightAttributeArmyUnit(objID))
                return new FighttingUnitFactory();
            else if (ObjectUtil.ObejctId2Type(objID) == editor_object_type.BUILDING) {
                return new BuildingUnitFactory();
            } else {
                LogDebug.Log("GetFactory objID： "+objID);
            }

        }
        return null;
    }

    #endregion

    #region 当前军队、军队在HubDataCenter中的增删查接口

    /// <summary>
    /// An id of 0 means no current unit, and the camps are not searched.
    /// </summary>
    static public ArmyUnit Get_CurArmyUnit()
    {
        if (_curUnitID == 0)
        {
            return null;
        }

        return Get_ArmyUnit(_curUnitID);
    }

    static public void Set_CurArmyUnitID(int unitArmyID)
    {
        _curUnitID = unitArmyID;
    }

    static public int Get_CurArmyUnitID()
    {
        return _curUnitID;
    }

    /// <summary>
    /// 根据军队的CLIENTID查找该军队，直接在 HubDataCenter 的 Camp 中查找。
    /// </summary>
    /// <returns></returns>
    static public ArmyUnit Get_ArmyUnit(int armyUnitID)
    {
        ArmyUnit au = HubDataCenter.Instance().AtkCamp.Get_ArmyUnit(armyUnitID);
        if (au == null)
            au = HubDataCenter.Instance().DefCamp.Get_ArmyUnit(armyUnitID);
        return au;
    }

    /// <summary>
    /// A linear scan of one camp for the first unit whose curPosIdx equals idx, in dictionary
    /// enumeration order. Returns null if no unit stands on that index.
    /// </summary>
    static public ArmyUnit Get_ArmyUnitByIdx(int idx, bool bAI)
    {
        ArmyUnit armyUnit = null;
        Dictionary<int, ArmyUnit> dict = null;
        if (!bAI)
        {
            dict = HubDataCenter.Instance().AtkCamp.Get_DictArmyUnits();
        }
        else
        {
            dict = HubDataCenter.Instance().DefCamp.Get_DictArmyUnits();
        }

        var it = dict.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Value.GetAttribute<ComAttribute>().curPosIdx == idx)
            {
                armyUnit = it.Current.Value;
                break;
            }
        }
        return armyUnit;
        
    }

    /// <summary>
    /// 从HubDataCenter中删除某个军队的数据。
    /// </summary>
    /// <param name="armyUnitID"></param>
    static public void Remove_ArmyUnit(int armyUnitID)
    {
        // The unit is removed from the first camp that contains it, with AtkCamp checked first.
        // The CamGeController entry is removed even when neither camp had the id.
        if (HubDataCenter.Instance().AtkCamp.Contains_ArmyUnit(armyUnitID))
        {
            HubDataCenter.Instance().AtkCamp.Remove_ArmyUnit(armyUnitID);
        }
        else if (HubDataCenter.Instance().DefCamp.Contains_ArmyUnit(armyUnitID))
        {
            HubDataCenter.Instance().DefCamp.Remove_ArmyUnit(armyUnitID);
        }
        CamGeController.Instance().Remove(armyUnitID);
    }

    static public ArmyUnit Get_CityArmyUnit()
    {
        ArmyUnit au = null;
        // DefCamp is searched first, so a city unit in DefCamp wins over one in AtkCamp.
        au = HubDataCenter.Instance().DefCamp.Get_CityArmyUnit();
        if (au == null)
        {
            au = HubDataCenter.Instance().AtkCamp.Get_CityArmyUnit();
        }        
        return au;
    }

    #endregion

    static public void SetArmyUnitInHexNode(int armyUnitID, int targetIdx)
    {
        HexNode targetNode = WorldUtil.GetHexNode(targetIdx);
        // A positive id places that army on the node. Zero or a negative id marks the node's unit
        // as leaving.
        if (armyUnitID > 0)
        {
            WorldArmyUtil.SetArmy(targetNode, armyUnitID);   
        }
        else
        {
            WorldArmyUtil.UnitLeave(targetNode);
        }
    }

    /// <summary>
    /// The default isAI=true returns DefCamp's units.
    /// </summary>
    static public Dictionary<int, ArmyUnit> Get_DictArmyUnits(bool isAI = true)
    {
        if (!isAI)
        {
            return HubDataCenter.Instance().AtkCamp.Get_DictArmyUnits();
        }
        else
        {
            return HubDataCenter.Instance().DefCamp.Get_DictArmyUnits();
        }
    }

    /// <summary>
    /// 军队APValue、HpValue等逻辑数据体的恢复。
    /// </summary>
    static private void Recover_ArmyUnitsLogic(bool isAI, bool allRound)
    {
        // Units destroyed on the logic side are skipped. allRound is passed through to
        // RecoverStatus.
        CampData cd = isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp;
        Dictionary<int, ArmyUnit> dict = cd.Get_DictArmyUnits();
        var it = dict.GetEnumerator();
        while (it.MoveNext())
        {
            if (!it.Current.Value.IsDestroied())
            {
                it.Current.Value.RecoverStatus(allRound);
            }
        }
    }

    /// <summary>
    /// 单位细节的恢复。
    /// </summary>
    static private void Recover_ArmyUnitsBehavior(bool isAI, bool AllRound)
    {
        // Checks the behavior's destroyed state, not the logic state. allRound selects a
        // full-round recovery, and otherwise a half-round recovery is run.
        CampData cd = isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp;
        Dictionary<int, ArmyUnit> dict = cd.Get_DictArmyUnits();
        var it = dict.GetEnumerator();
        while (it.MoveNext())
        {
            if (!it.Current.Value.behavior.IsDestroied())
            {
                if (AllRound)
                {
                    it.Current.Value.behavior.RoundRecover();
                }
                else
                {
                    it.Current.Value.behavior.HalfRoundRecover();
                }
            }
        }
    }

    /// <summary>
    /// 销毁两方所有军队。
    /// </summary>
    static private void Destroy_ArmyUnits(bool isAI)
    {
        // Only units with a live behavior and transform get Destroy(0f). Clear_ArmyUnits then
        // empties the camp map anyway, including any units that were skipped.
        CampData cd = isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp;
        Dictionary<int, ArmyUnit> dict = cd.Get_DictArmyUnits();
        var it = dict.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Value.behavior != null)
            {
                if (it.Current.Value.behavior.transform != null)
                {
                    it.Current.Value.Destroy(0f);    
                }
            }
        }

        cd.Clear_ArmyUnits();
    }

    static public void Destroy_AllArmyUnits()
    {
        // AtkCamp units are destroyed before DefCamp units.
        Destroy_ArmyUnits(false);
        Destroy_ArmyUnits(true);
    }

    static public bool Is_AllArmyUnitsDeathOnLogic(bool isAI)
    {
        // Returns true for an empty camp. Returns false as soon as one unit is not destroyed on
        // the logic side.
        Dictionary<int, ArmyUnit> dict = Get_DictArmyUnits(isAI);
        var it = dict.GetEnumerator();
        while (it.MoveNext())
        {
            if (!it.Current.Value.IsDestroied())
            {
                return false;
            }
        }
        return true;
    }

    static public bool Is_AllArmyUnitsDeathOnBehavior(bool isAI)
    {
        // The same check as the logic version, but based on the behavior's destroyed state, so the
        // two can differ while a death is still being shown.
        Dictionary<int, ArmyUnit> dict = Get_DictArmyUnits(isAI);
        var it = dict.GetEnumerator();
        while (it.MoveNext())
        {
            if (!it.Current.Value.behavior.IsDestroied())
            {
                return false;
            }
        }
        return true;
    }

    static public bool Is_AllArmyUnitsActionInvalidOnLogic(bool isAI)
    {
        // Null and destroyed units are ignored. On the non-AI side, facility units never count. A
        // live non-Succor unit with curActionVal > 0 returns false. For example, one Succor unit
        // with 2 actions and one other unit with 0 actions still gives true.
        Dictionary<int, ArmyUnit> dict = Get_DictArmyUnits(isAI);
        var it = dict.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Value != null)
            {
                if (!it.Current.Value.IsDestroied())
                {
                    FightAttribute fa = it.Current.Value.GetAttribute<FightAttribute>();
                    if (!isAI && fa.isFacityUnit)
                        continue;

					if (fa.belongType != BelongType.Succor && fa.curActionVal > 0)
                    {
                        return false;
                    }                    
                }                
            }            
        }
        return true;
    }

    static public bool Is_AllArmyUnitsActionInvalidOnBehavior(bool isAI)
    {
        // Uses the behavior's FightAttribute and ignores scout units instead of facility or Succor
        // units. Units without a behavior are skipped.
        Dictionary<int, ArmyUnit> dict = Get_DictArmyUnits(isAI);
        var it = dict.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Value != null)
            {
                if (it.Current.Value.behavior != null)
                {
                    if (!it.Current.Value.behavior.IsDestroied())
                    {
                        FightAttribute fa = it.Current.Value.behavior.GetAttribute<FightAttribute>();
                        if (!fa.isScoutUnit && fa.curActionVal > 0)
                        {
                            return false;
                        }
                    }                    
                }                
            }            
        }
        return true;
    }
    #endregion

    #region 

    static public GlobalBuffs GetGlobalBuffs()
    {
        return HubDataCenter.Instance().globalBuffs;
    }

    #endregion

    static public void RoundRecoverDatas(bool allRound, bool logic)
    {
        // The logic path recovers AtkCamp before DefCamp, and the global buffs run only on a full
        // round. The behavior path runs only when IBtInitializer.IsNormal() is true.
        if (logic)
        {
            Recover_ArmyUnitsLogic(false, allRound);
            Recover_ArmyUnitsLogic(true, allRound);

            if (allRound)
            {
                GetGlobalBuffs().Run();
            }
        }
        else
        {
            if (IBtInitializer.IsNormal())
            {
                Recover_ArmyUnitsBehavior(false, allRound);
                Recover_ArmyUnitsBehavior(true, allRound);
            }            
        }
    }
}
