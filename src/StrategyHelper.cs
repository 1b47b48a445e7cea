/*
 * Answers battle questions from the hex map around an army unit. It finds which same-side
 * melee-type units flank a defender for a siege, which same-side units stand next to a unit, and
 * whether one unit's type counters another's. Each neighbor query looks up the army on every
 * neighbor hex, skips empty or destroyed ones, and filters by the isAI flag and clientID. The list
 * methods return null rather than an empty list when nothing qualifies, so callers must check for
 * null.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using PlaneHexMap;

public class StrategyHelper
{
    public StrategyHelper() { }
    
    /// <summary>
    /// Counts the units that GetSiegeAttackers finds. It returns 0 when either unit is null or that
    /// method returns null.
    /// </summary>
    public static int GetSiegeAttackMemberCount(ArmyUnit attacker, ArmyUnit defencer)
    {
        if (defencer != null && attacker != null)
        {
            List<ArmyUnit> othAttackers = GetSiegeAttackers(attacker, defencer);
            if (othAttackers != null)
            {
                return othAttackers.Count;
            }
        }

        return 0;
    }

    /// <summary>
    /// Uses the same search and filters as GetSiegeAttackers, but collects the helpers' clientIDs
    /// instead of the units.
    /// </summary>
    public static List<int> GetSiegeAssistAttackers(ArmyUnit attacker, ArmyUnit defencer)
    {
        if(!BattlePrevData.ContainsTactics(1, !attacker.GetAttribute<ComAttribute>().isAI))
            return null;

        List<int> assistAttackers = null;

        if (defencer != null && attacker != null && !attacker.IsDestroied() && !defencer.IsDestroied())
        {
            ComAttribute com = attacker.GetAttribute<ComAttribute>();
            FightAttribute fight = attacker.GetAttribute<FightAttribute>();

            ComAttribute comDef = defencer.GetAttribute<ComAttribute>();
            HexNode defNode = WorldUtil.GetHexNode(comDef.curPosIdx);
            List<HexNode> neighborNodes = WorldUtil.GetNeighborNodes(defNode.Index());
            
            for (int i = 0; i < neighborNodes.Count; i++)
            {
                HexNode n = neighborNodes[i];
                ArmyUnit armyUnit = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(n));
                if (armyUnit == null)
                    continue;

                if(armyUnit.IsDestroied())
                    continue;

                ComAttribute comCell = armyUnit.GetAttribute<ComAttribute>();
                FightAttribute fightCell = armyUnit.GetAttribute<FightAttribute>();

                if(comCell.isAI != com.isAI)
                    continue;

                // This tests the attacker rather than the neighbor, so an attacker that is not
                // melee, scout or spearman yields null.
                if(!fight.isMeleeUnit && !fight.isScoutUnit && !fight.isSpearmanUnit) //not melee
                    continue;

                if(!fightCell.isMeleeUnit && !fightCell.isScoutUnit && !fightCell.isSpearmanUnit) //not melee
                    continue;

                // Excludes the attacker itself, which may also stand next to the defender.
                if(comCell.clientID == com.clientID)
                    continue;

                if (assistAttackers == null)
                    assistAttackers = new List<int>();

                assistAttackers.Add(comCell.clientID);
            }
        }

        return assistAttackers;
    }

    /// <summary>
    /// Lists same-side melee-type units next to the defender. Example: the attacker and two allied
    /// melee units beside the defender give a list of the two allies, while an enemy neighbor or a
    /// unit with none of the three flags is skipped.
    /// </summary>
    public static List<ArmyUnit> GetSiegeAttackers(ArmyUnit attacker, ArmyUnit defencer)
    {
        List<ArmyUnit> assistAttackers = null;

        // The result is null unless BattlePrevData.ContainsTactics(1, ...) holds when given the
        // negation of the attacker's isAI flag.
        if(!BattlePrevData.ContainsTactics(1, !attacker.GetAttribute<ComAttribute>().isAI))
            return null;

        if (defencer != null && attacker != null && !attacker.IsDestroied() && !defencer.IsDestroied())
        {
            ComAttribute com = attacker.GetAttribute<ComAttribute>();
            FightAttribute fight = attacker.GetAttribute<FightAttribute>();

            ComAttribute comDef = defencer.GetAttribute<ComAttribute>();
            HexNode defNode = WorldUtil.GetHexNode(comDef.curPosIdx);
            List<HexNode> neighborNodes = WorldUtil.GetNeighborNodes(defNode.Index());
            
            for (int i = 0; i < neighborNodes.Count; i++)
            {
                HexNode n = neighborNodes[i];
                ArmyUnit armyUnit = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(n));
                if (armyUnit == null)
                    continue;

                if(armyUnit.IsDestroied())
                    continue;

                ComAttribute comCell = armyUnit.GetAttribute<ComAttribute>();
                FightAttribute fightCell = armyUnit.GetAttribute<FightAttribute>();

                if(comCell.isAI != com.isAI)
                    continue;

                if(!fight.isMeleeUnit && !fight.isScoutUnit && !fight.isSpearmanUnit) //not melee
                    continue;

                if(!fightCell.isMeleeUnit && !fightCell.isScoutUnit && !fightCell.isSpearmanUnit) //not melee
                    continue;

                if(comCell.clientID == com.clientID)
                    continue;

                if (assistAttackers == null)
                    assistAttackers = new List<ArmyUnit>();

                assistAttackers.Add(armyUnit);
            }
        }

        return assistAttackers;
    }

    /// <summary>
    /// Collects living units on the hexes next to the given unit that share its isAI flag,
    /// excluding the unit itself by clientID. Unit type is not considered.
    /// </summary>
    public static List<ArmyUnit> GetSameCampArmyList(ArmyUnit unit)
    {
        List<ArmyUnit> list = null;

        ComAttribute com = unit.GetAttribute<ComAttribute>();
        HexNode n = WorldUtil.GetHexNode(com.curPosIdx);
        List<HexNode> neighborNodes = WorldUtil.GetNeighborNodes(n.Index());

        for(int i = 0; i < neighborNodes.Count; i ++)
        {
            HexNode n1 = neighborNodes[i];
            ArmyUnit armyUnit = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(n1));
            if (armyUnit == null)
                continue;

            if(armyUnit.IsDestroied())
                continue;
            
            ComAttribute comCell = armyUnit.GetAttribute<ComAttribute>();
            
            if(comCell.isAI != com.isAI)
                continue;

            if(com.clientID == comCell.clientID)
                continue;
                        
            if (list == null)
                list = new List<ArmyUnit>();

            list.Add(armyUnit);
        }

        return list;
    }

    /// <summary>
    /// True when GetSameCampArmyList finds no neighbor on the same side.
    /// </summary>
    public static bool IsAroundSingle(ArmyUnit unit)
    {
        List<ArmyUnit> list = GetSameCampArmyList(unit);
        return list == null || list.Count == 0;
    }

    /// <summary>
    /// Each rule runs one way only. For example, spearman against cavalry is true, but cavalry
    /// against spearman is false unless another rule matches. A null attribute on either side gives
    /// false.
    /// </summary>
    public static bool IsRestrain(FightAttribute afa, FightAttribute dfa)
    {
        bool ret = false;

        if(afa != null && dfa != null)
            ret = (afa.isSpearmanUnit && dfa.isCavalryUnit)  || //枪兵克骑兵
                  (afa.isCavalryUnit  && dfa.isMeleeUnit)    || //骑兵克刀兵
                  (afa.isMeleeUnit    && dfa.isSpearmanUnit) || //刀兵克枪兵
                  (afa.armyType == CArmyType.Nujianta && dfa.armyType == CArmyType.Qibing);        //弩箭塔克骑兵

        return ret;
    }
}
