/*
 * Moves this unit toward the cell index that an earlier Mark task placed in the shared move-target
 * cache. The index is read once in OnStart. On update, a move command is sent only if the index is
 * not -1, the city unit is not destroyed, and this unit is alive and not a FightFacility. The task
 * succeeds in every case.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
public class MakeMove : Action

{
    

    private  int targetToIdx = -1;
    public override void OnStart()
    {
        base.OnStart();
        targetToIdx = AIGlobalCache.GetGlobalMoveTargetIdxVal();
    }
    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();
        
        if (targetToIdx != -1)
        {


            ArmyUnit city = HubDataUtil.Get_CityArmyUnit();
            if (city != null && city.IsDestroied())
            {
                return TaskStatus.Success;              
            }

            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(this.transform.GetComponent<UnitController>().unitID);
            if (unit != null && !unit.IsDestroied()) 
            {
                FightAttribute fightAtt = unit.GetAttribute<FightAttribute>();
                if (fightAtt.belongType != BelongType.FightFacility)
                {
                    AIController.Instance().AlgorithmSearch(unit);

                    ComAttribute att = unit.GetAttribute<ComAttribute>();

                    bool isNeedToClear = true;
                    // Clearing is turned off only when the target is the retreat cell and the unit
                    // already stands on it. For example, with retreatTargetIdx 42, curPosIdx 42
                    // and target 42, the call is MakeMove(id, 42, false).
                    if (targetToIdx == fightAtt.retreatTargetIdx && targetToIdx == att.curPosIdx)
                        isNeedToClear = false;
                   
                    XCommandBuilder.Instance().MakeMove(att.clientID, targetToIdx, isNeedToClear);                    
                }
            }
        }        
        return TaskStatus.Success;
    }
}
