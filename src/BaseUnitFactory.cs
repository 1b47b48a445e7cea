using HoneyComb;

/// <summary>
/// Shared part of the unit factories: fills a unit's attributes from its object's templates. The
/// factories add the behaviour through their initiator.
/// </summary>
public class BaseUnitFactory
{
    protected IBehaviorInitiator behaviorInitiator;

    public BaseUnitFactory()
    {
    }

    public virtual ComAttribute CreateComAttribute(SUnitData sudata)
    {
        ComAttribute comAtt = new ComAttribute();
        comAtt.objID = sudata.objID;
        comAtt.tempID = ObjectUtil.ObjectId2TemplateId(sudata.objID);
        comAtt.clientID = sudata.clientID;
        comAtt.serverID = sudata.insID;
        comAtt.isAI = sudata.isAI;
        comAtt.isBuiling = ObjectUtil.ObejctId2Type(sudata.objID) == editor_object_type.BUILDING;
        // A building without a fight row is scenery to capture, not a defender.
        comAtt.isStaticBuilding = comAtt.isBuiling && !ZentafenUnitTemUtil.IsHasFightAttributeArmyUnit(sudata.objID);
        comAtt.level = ZentafenUnitTemUtil.GetArmyUnitLevel(sudata.objID);
        comAtt.szName = ZentafenUnitTemUtil.GetArmyUnitName(sudata.objID);
        comAtt.curPosIdx = comAtt.originalPosIdx = comAtt.lastPosIdx = sudata.idx;
        comAtt.direction = sudata.direction;
        comAtt.state = sudata.state;
        // The player's units are always shown; an AI unit only where the fog is already open.
        comAtt.initVisible = !sudata.isAI || WorldFogUtil.IsVisible(sudata.idx);
        return comAtt;
    }

    public virtual FightAttribute CreateFightAttribute(SUnitData sudata, ZentafenUnitData data)
    {
        int objID = sudata.objID;
        FightAttribute fightAtt = new FightAttribute();
        fightAtt.fightID = data.GetFightID(objID);
        fightAtt.armyType = data.GetArmyType(objID);
        fightAtt.forceType = data.GetForceType(objID);
        fightAtt.belongType = sudata.type;
        fightAtt.attackType = data.GetAttackType(objID);
        fightAtt.minAttackVal = data.GetAttackMinVal(objID);
        fightAtt.maxAttackVal = data.GetAttackMaxVal(objID);
        fightAtt.maxAttackRan = fightAtt.limitAttackRan = data.GetAttackRangeVal(objID);
        fightAtt.minAttackRan = data.GetMinAttackRangeVal(objID);
        // The limit is set first, since the current value is clamped to it.
        fightAtt.limitActionVal = data.GetActionVal(objID);
        fightAtt.curActionVal = fightAtt.limitActionVal;
        fightAtt.curVision = fightAtt.limitVision = data.GetVision(objID);
        fightAtt.disarmLimit = data.GetDisarmLimit(objID);
        fightAtt.limitRoundAttackCD = data.GetRoundsCDforAttack(objID);
        fightAtt.limitRoundMoveCD = data.GetRoundsCDforMove(objID);
        fightAtt.guard_range = data.GetGuardRange(objID);
        fightAtt.campID = sudata.campID;
        fightAtt.state = sudata.state;

        // The order in which the camp's units were placed; the bottom menu walks units by it.
        CampData camp = sudata.isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp;
        fightAtt.fightOrder = camp.Get_DictArmyUnits().Count;

        BSHandlerArgs2 args2 = BattleSceneHandler.args2;
        if (args2 != null)
        {
            fightAtt.isTeamPassThrough = args2.teamPassThrough;
            if (sudata.isAI)
            {
                fightAtt.runAwayTargetIdx = WorldUtil.GetIndex(args2.runAwaryTargetIdx);
            }
        }
        return fightAtt;
    }

    public virtual BuildingAttribute CreateBuildAttribute(int objID, int idx)
    {
        BuildingAttribute buildAtt = new BuildingAttribute();
        buildAtt.buildType = Construction.BuildingConfig.BuildingId2Type(ObjectUtil.ObjectId2TemplateId(objID));
        buildAtt.curPosIdx = idx;
        return buildAtt;
    }
}
