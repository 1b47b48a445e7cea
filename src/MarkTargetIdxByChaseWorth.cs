/*
 * Chooses a cell for chasing the enemy with the highest chase worth and writes it to the shared
 * move-target cache, or -1 when there is no unit, it is a FightFacility, it is destroyed, or no
 * target is found. Melee units aim for the nearest cell next to the enemy. Ranged units aim for
 * the closest cell from which they can attack, except for the fog case below. The chosen cell is
 * then cut down along the path to what this turn's action value allows.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using PlaneHexMap;
public class MarkTargetIdxByChaseWorth : Action
{
    //追击
    public override void OnStart()
    {
        base.OnStart();
    }

    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();

        int idx = -1;

        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(this.transform.GetComponent<UnitController>().unitID);

        if (unit != null)
        {
            ComAttribute att = unit.GetAttribute<ComAttribute>();

            FightAttribute fightAtt = unit.GetAttribute<FightAttribute>();

            if (fightAtt.belongType != BelongType.FightFacility)
            {

                if (!unit.IsDestroied())
                {

                    GraphSearch searchList = AIController.Instance().AlgorithmSearch(unit);

                    ArmyUnit targetUnit = AICaculatorHelper.GetHightestChaseWorthValueTarget(unit, searchList);

                    if (targetUnit != null)
                    {
                        ComAttribute targetAtt = targetUnit.GetAttribute<ComAttribute>();


                        // Melee attackers aim for the nearest cell next to the target's clientID.
                        if (fightAtt.GetAttackType() == CAttackType.Melee)
                        {
                            idx = searchList.GetEnemyClosetNearIndex(targetAtt.clientID);
                        }
                        else
                        {
                            //弩车攻击建筑但如果不是电脑，如果目标不可见，尽量靠近可被攻击的地方
                            if (att.isAI == false && fightAtt.isErectUnit == true && WorldFogUtil.IsVisible(targetAtt.curPosIdx) == false)
                            {
                                idx = searchList.GetEnemyClosetNearIndex(targetAtt.clientID);
                            }
                            else //通知找每个格子中心距离目标最近的一个格子
                            {
                                idx = searchList.GetClosetFarIndex(targetAtt.clientID);
                            }
                        }

                        // -1 means no approach cell was found and skips path trimming.
                        if (idx != -1)
                        {
                            float dist = 0f;
                            // The path to the chosen cell and curActionVal go to GetTarget, which
                            // picks the cell actually moved to this turn.
                            idx = WorldPathUtil.GetTarget(searchList.GetPathToTarget(idx, out dist), fightAtt.curActionVal);
                        }
                    }
                }
            }
        }

        // Written even when -1, so a failed chase clears any earlier move target.
        AIGlobalCache.SetGlobalMoveTargetIdxVal(idx);
        
        return TaskStatus.Success;
    }

    
}
