/*
 * Builds a fighting ArmyUnit from SUnitData. Create may flip the unit's AI side, builds the common
 * and fight attributes and may set an areaSwap value. It then adds a building attribute (and
 * registers the unit with CamGeController) or an anger skill, marks the hex node and may reveal
 * vision for a scout. Finally it records the unit in BattleReport, adds it to a camp and runs the
 * behaviour initiator set in the constructor. CreateComAttribute takes life from the unit template
 * and scales current life by a percentage from scene arguments or level data.
 */
using HoneyComb;

public class FighttingUnitFactory : BaseUnitFactory, IUnitFactory
{
	public FighttingUnitFactory()
        :base()
    {
        // Create relies on this initiator, so any subclass constructor must keep it non-null.
        behaviorInitiator = new FightUnitBehaviorInitiator();
    }

    public ArmyUnit Create(SUnitData sudata)
    {
        ArmyUnit army = new ArmyUnit();
        //装入数据
        sudata.isAI = this.ChangeAvatarRoleCamp(sudata.objID,sudata.isAI);
        ComAttribute comAtt = CreateComAttribute(sudata);
        FightAttribute fightAtt = CreateFightAttribute(sudata, new ZentafenUnitData());
        // Outside a report, this holds for AI units while exRoleAICamp is false; in a report, it
        // holds for non-AI units.
        if ((!IBtInitializer.IsReport() && comAtt.isAI && !IBtInitializer.exRoleAICamp) ||    //不是再挑战 && (左右AI = true) &&(没有exRoleAICamp = true ) 
            (IBtInitializer.IsReport() && !comAtt.isAI))//是再挑战 && 左右AI = false
        {
            // Among those, only non-buildings and Gongjianta get areaSwap. The value is the
            // island's area in PvE and 0 otherwise.
            if(comAtt.isBuiling == false ||fightAtt.armyType == CArmyType.Gongjianta)
            {
                int areaid = (PlaneHexMap.WorldBattle.GetInstance().IsBattlePve() == true)?(World_Map_Template.GetArea(PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Island_id)):(0);
                fightAtt.areaSwap = areaid;
            }            
        }
        army.AddAttribute<ComAttribute>(comAtt);
        army.AddAttribute<FightAttribute>(fightAtt);

        // The object type is taken from objID, so a building's behaviour is decided by its id and
        // not by sudata.type.
        if (ObjectUtil.ObejctId2Type(sudata.objID) == editor_object_type.BUILDING)
        {
            army.AddAttribute<BuildingAttribute>(CreateBuildAttribute(sudata.objID, sudata.idx));
            CamGeController.Instance().Add(army);
        }
        else
        {
            army.nuQiSkill = new NativeNuQiSkill(army, sudata.angerID);
        }        
        HubDataUtil.SetArmyUnitInHexNode(sudata.clientID, sudata.idx);        

        // Only in normal or abnormal mode, and only for a non-AI scout, vision is revealed around
        // its current hex using curVision.
        if ((IBtInitializer.IsNormal() || IBtInitializer.IsAmbormal())
            && comAtt.isAI == false && fightAtt.isScoutUnit == true)
        {
            TraTriBuilder.SetPowerVisible(WorldUtil.GetHexNode(comAtt.curPosIdx),fightAtt.curVision,true);
        }
        
        //为再挑战 数据做 记录
        BattleReport.Instance().AddInitforceData(army);
              
        // isAI here is the possibly flipped value, so a flipped unit lands in the other camp.
        CampData camp = (sudata.isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp);
        camp.Add_ArmyUnit(army, false);
        //构建行为树
        behaviorInitiator.Initializer(army);
        return army;
    }
    
    /// <summary>
    /// exRoleAICamp flips every unit. Otherwise only buildings flip, and only on levels that
    /// IsLevelExAIBuilding lists.
    /// </summary>
    private bool ChangeAvatarRoleCamp(int objID,bool isAI)
    {
        bool cAI = isAI;
        if (IBtInitializer.exRoleAICamp)
        {
            cAI = !isAI;
        }
        else if ((ObjectUtil.ObejctId2Type(objID) == editor_object_type.BUILDING) &&     //建筑物  AICamp对
           (NewbiewLevelUtil.IsLevelExAIBuilding(PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id)))
        {
            cAI = !isAI;
        }
        return cAI;
    }    

    public override ComAttribute CreateComAttribute(SUnitData sudata)
    {
        ComAttribute comAtt = base.CreateComAttribute(sudata);
        // Max, limit and current life all start at the template HP, and only current life is
        // scaled below, so a unit can start below its maximum.
        comAtt.maxLifeValue = comAtt.limitLifeValue = comAtt.lifeValue = ZentafenUnitTemUtil.GetArmyUnitHP(sudata.objID);
        // Scene arguments with an extension table take precedence. Level data is read only when
        // there is no such table and the level is not the newbie level.
        if (BattleSceneHandler.args2 != null && BattleSceneHandler.args2.dictEnemyExtension != null)	
        {
            foreach (var kv in BattleSceneHandler.args2.dictEnemyExtension)
            {
                // Each key is turned into a hex index and compared with the unit's idx; the first
                // match wins and ends the loop.
                int index = WorldUtil.GetIndex(kv.Key.ToVector3i());
                if (index == sudata.idx)
                {
                    // The value is a percentage. For example, template HP 200 with value 75 gives
                    // RoundToInt(200 * 75 / 100) = 150.
                    comAtt.lifeValue = UnityEngine.Mathf.RoundToInt((float)comAtt.lifeValue * (float)kv.Value / 100f);
                    break;
                }
            }
        }
        else if (!NewbiewLevelUtil.CurrentLevelIsNewbiewLevel())
        {
            // An active simulator supplies its own level id instead of the island's level.
            long levelId = BattleSimulator.IsSimulatorActive() ? BattleSimulator.simulator_level_ex_id : PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id;
            E_AInfo enemyInfo = LevelExUtil.GetEnemyInfo(levelId, sudata.idx);
            if (enemyInfo != null)
            {
                // The same percentage formula uses plife; a null enemy info leaves life at the
                // template value.
                comAtt.lifeValue = UnityEngine.Mathf.RoundToInt((float)comAtt.lifeValue * (float)enemyInfo.plife / 100f);
            }
        }

        return comAtt;
    }
}
