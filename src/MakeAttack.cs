/*
 * Issues an attack command for this unit against the attack target that earlier tasks cached,
 * together with the random value cached beside it. Both values are read once in OnStart, and
 * OnUpdate sends at most one command. The command depends on the army type: Nuche gets a ballista
 * command with a filtered list of cells, Toushiche gets a catapult command aimed at the target's
 * cell, and every other type gets a plain auto-attack. OnUpdate returns Success on every path.
 */
using UnityEngine;
using BehaviorDesigner.Runtime;
using BehaviorDesigner.Runtime.Tasks;
using System.Collections.Generic;

public class MakeAttack : Action
{
    /// <summary>
    /// 0 means no target, and OnUpdate then issues nothing.
    /// </summary>
    private int targetID = 0;
    private float randomValue = 0;

    public override void OnStart()
    {
        base.OnStart();

            // Read only at task start, so a change to the cache while this task is running is not
            // seen.
            targetID = AIGlobalCache.GetGlobalAttackTargetVal();
        
        randomValue = AIGlobalCache.GetGlobalAttackRandomVal();
    }

    public override TaskStatus OnUpdate()
    {
        base.OnUpdate();
        if (targetID != 0)
        {
            ArmyUnit city = HubDataUtil.Get_CityArmyUnit();
            // If the city unit exists and is destroyed, the task ends without attacking.
            if (city != null && city.IsDestroied())
            {
                return TaskStatus.Success; ;
            }

            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(this.transform.GetComponent<UnitController>().unitID);
            if (unit != null && !unit.IsDestroied())
            {
                // The search is run for the unit before any command is built; its result is not
                // kept here.
                AIController.Instance().AlgorithmSearch(unit);
                FightAttribute fightAtt = unit.GetAttribute<FightAttribute>();

                if (fightAtt.armyType == CArmyType.Nuche)
                {
                    MakeBallista2Attack(unit);            
                }
                else if (fightAtt.armyType == CArmyType.Toushiche)
                {
                    MakeCatapultErectAttack(unit);
                }
                else
                {
                    MakeCommonAttack(unit);
                }
            }
        }
        // Success is also returned when no command was sent, so the status does not show whether
        // an attack happened.
        return TaskStatus.Success;
    }

    void MakeCommonAttack(ArmyUnit attacker)
    {
        ComAttribute attAtt = attacker.GetAttribute<ComAttribute>();
        // The random value cached with the target travels with the command.
        XCommandBuilder.Instance().MakeAutoAttack(attAtt.clientID, targetID, randomValue);
    }

    void MakeBallista2Attack (ArmyUnit attacker)
    {


        // The cached ID is resolved again here; if it no longer maps to a unit, no command is
        // sent.
        ArmyUnit targetUnit = HubDataUtil.Get_ArmyUnit(targetID);


        if (targetUnit == null)
        {
            return;
        }

        //1、计算攻击弩车的角度
        Vector3 targetDir = targetUnit.behavior.transform.position - attacker.behavior.transform.position;
        // The vector is normalized, so only the direction from attacker to target feeds the angle
        // correction and the command.
        targetDir.Normalize();       
        Vector3 attackEuler = BallistaCalUtil.AmendEuler(targetDir);

        FightAttribute fightAtt = attacker.GetAttribute<FightAttribute>();
        ComAttribute attAtt = attacker.GetAttribute<ComAttribute>();

        //2、此攻击角度，能攻击到的所有格子
        List<int> enableAttacks = BallistaCalUtil.GetBallista2AttackableTargetIdx(attAtt.curPosIdx, 
            attackEuler, fightAtt.maxAttackRan, fightAtt.maxAttackRan, fightAtt.minAttackRan);


        List<int> enableAttacksFilter = BallistaCalUtil.FilterMoreBallista2AttackableTargetIdx(enableAttacks);
      
        XCommandBuilder.Instance().MakeBallista2Attack(attAtt.clientID, targetDir, attackEuler, enableAttacksFilter);
    }

    void MakeBallisaErectAttack(ArmyUnit attacker)
    {
        float attackY = attacker.behavior.transform.position.y;


        ComAttribute attAtt = attacker.GetAttribute<ComAttribute>();
        PlaneHexMap.HexNode  attNode = WorldUtil.GetHexNode(attAtt.curPosIdx);
        Vector3 attackPos = new Vector3(attNode.GetWorldPos().x, attackY, attNode.GetWorldPos().y);

        ArmyUnit targetUnit = HubDataUtil.Get_ArmyUnit(targetID);
        ComAttribute targetAtt = targetUnit.GetAttribute<ComAttribute>();
        PlaneHexMap.HexNode targetNode = WorldUtil.GetHexNode(targetAtt.curPosIdx);
        Vector3 targetPos = new Vector3(targetNode.GetWorldPos().x, attackY, targetNode.GetWorldPos().y);

        
        Vector3 attPosToTargetPosDir = targetPos - attackPos;

        Vector3 euler = Ballista.AmendEuler(Ballista.GetEulerByDir(attPosToTargetPosDir));

        List<Vector3> newdirections = new List<Vector3>();
        newdirections.Add(euler);
        newdirections.Add(euler);
        newdirections.Add(euler);

        BallisaBehavior behv = (attacker.behavior as BallisaBehavior);
        behv.ConfirmErectAttackDirectonByVector(attacker, newdirections);
    }

    void MakeCatapultErectAttack (ArmyUnit attacker)
    {
        // If the target can no longer be resolved, nothing is sent.
        ArmyUnit targetUnit = HubDataUtil.Get_ArmyUnit(targetID);
        
        if (targetUnit != null)
        {
            ComAttribute attAtt = attacker.GetAttribute<ComAttribute>();

            ComAttribute targetAtt = targetUnit.GetAttribute<ComAttribute>();
            PlaneHexMap.HexNode targetNode = WorldUtil.GetHexNode(targetAtt.curPosIdx);

            // Hex world positions are 2D, so their y becomes z on a ground plane at height 0; both
            // ends use the same mapping, which keeps GetShotPos working in that plane.
            Vector3 targetPos = new Vector3(targetNode.GetWorldPos().x, 0, targetNode.GetWorldPos().y);

            PlaneHexMap.HexNode attNode = WorldUtil.GetHexNode(attAtt.curPosIdx);
            Vector3 civilConstPos = new Vector3(attNode.GetWorldPos().x, 0, attNode.GetWorldPos().y);

            Vector3 shotPos =  Catapult.GetShotPos(civilConstPos, targetPos);
            // The catapult is aimed at the target's cell index and the computed shot position, not
            // at the unit ID.
            XCommandBuilder.Instance().MakeCatapultAttack(attAtt.clientID, targetAtt.curPosIdx, shotPos, randomValue, true);
        }
    }
}
