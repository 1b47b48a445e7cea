/// <summary>
/// Builds a building ArmyUnit from SUnitData and may flip its AI side first. It attaches a common
/// attribute whose life is pinned to 1 and a building attribute. It then registers the unit in the
/// defending or attacking camp and runs a BuildingUnitBehaviorInitiator on it.
/// </summary>
public class BuildingUnitFactory : BaseUnitFactory, IUnitFactory
{
    public BuildingUnitFactory():base()
    {

    }

    public ArmyUnit Create(SUnitData sudata)
    {
         ArmyUnit army = new ArmyUnit();
        //计算带不带左右
        sudata.isAI = this.ChangeAvatarRoleCamp(sudata.isAI);
        //装入数据
        army.AddAttribute<ComAttribute>(CreateComAttribute(sudata));
        army.AddAttribute<BuildingAttribute>(CreateBuildAttribute(sudata.objID, sudata.idx));
        CampData camp = (sudata.isAI ? HubDataCenter.Instance().DefCamp : HubDataCenter.Instance().AtkCamp);
        camp.Add_ArmyUnit(army, true);
        //构建行为树
        BuildingUnitBehaviorInitiator init = new BuildingUnitBehaviorInitiator();        
        init.Initializer(army);
        return army;
    }
    private bool ChangeAvatarRoleCamp(bool isAI)
    {
        bool cAI = isAI;
        // The side flips when IsLevelExAIBuilding lists the current level or when
        // IBtInitializer.exRoleAICamp is set; with both true it still flips only once.
        if(NewbiewLevelUtil.IsLevelExAIBuilding(PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Level_player_id) 
            || IBtInitializer.exRoleAICamp)
        {
            cAI = !isAI;
        }
        return cAI;
    }

    public override ComAttribute CreateComAttribute(SUnitData sudata)
    {
        ComAttribute comAtt = base.CreateComAttribute(sudata);
        comAtt.lifeValue = comAtt.limitLifeValue = 1;
        return comAtt;
    }
       
}
