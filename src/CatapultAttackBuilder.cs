/*
 * Builds a catapult strike. Build checks that the attacker is alive and may attack, creates the
 * command, then fills its atom list by hitting the target hex and then neighbouring hexes,
 * applying damage and rage as it goes. Afterwards it charges the attacker one attack and its
 * action cost, and fires the rage skill when rage was at least 1 before the strike. Finally it
 * snapshots buffs into cmd.dictBuffs by client ID and passes the command to the base class.
 */
using UnityEngine;

using System;
using System.Collections.Generic;

public class CatapultAttackBuilder : IBuildHandler, ICmdBuilder
{
    protected int _attackerID;      ///< 控制攻击的将领ID
    protected float _randomVal = -1;     ///< 随机性
    /// <summary>
    /// -1 means no target; CalCataputeAtomAttacks then emits a single empty atom.
    /// </summary>
    protected int _targetIdx = -1;         ///< 攻击目标
    protected Vector3 _shotPos = Vector3.zero;

    public CatapultAttackBuilder() { }

    public void Set(int atkID, int targetIdx, float randomVal, Vector3 sp)
    {
        _attackerID = atkID;
        _targetIdx = targetIdx;
        _randomVal = randomVal;
        _shotPos = sp;
    }

    public ICommand Build()
    {
        CatapultAttackCommand cmd = null;

        // valid
        ArmyUnit attacker = HubDataUtil.Get_ArmyUnit(_attackerID);
        if (attacker == null || attacker.IsDestroied())
        {
            Clear();
            return cmd;
        }

        FightAttribute atkerFatt = attacker.GetAttribute<FightAttribute>();
        if(!atkerFatt.IsAttackEnabled())
        {
            Clear();
            return cmd;
        }

        // Read before the strike because each hit below raises the attacker's rage.
        float originalForce = atkerFatt.nuqiVal;

        float outforce = Caculator.CalAttackAction(attacker);
        attacker.GeneralPrevBuffs();
        cmd = new CatapultAttackCommand(_attackerID, outforce, _shotPos, null);

        CalCataputeAtomAttacks(_attackerID, _targetIdx, _randomVal, ref cmd);

        attacker.UpdateAttackCount(1);
        attacker.UpdateActionValue(-(outforce));

        if (originalForce >= 1f)
            attacker.nuQiSkill.RunOnce();

        // Written after the targets and after the skill ran, so the attacker's entry holds its
        // latest buffs.
        cmd.dictBuffs[_attackerID] = attacker.nuQiSkill.GetBuffs();

        attacker.state = atkerFatt.curActionVal > 0f ? State.Idle : State.Attacked;
        cmd.CaculateDependID();
        OnBuildSuccess(cmd);
        Clear();

        return cmd;
    }

    public void Clear()
    {
        _attackerID = 0;
        _targetIdx = -1;
        _randomVal = 0f;
        _shotPos = Vector3.zero;
    }

    /// <summary>
    /// The first hit is the target hex itself; the rest come from its neighbours.
    /// </summary>
    private void CalCataputeAtomAttacks(int attackerID, int targetIdx, float randomValue, ref CatapultAttackCommand command)
    {
        List<AtomAttack> lsAtomAttack = new List<AtomAttack>();
        if (targetIdx != -1)
        {
            ArmyUnit attacker = HubDataUtil.Get_ArmyUnit(attackerID);
            bool bActiveBuff = attacker.nuQiSkill.IsRunningTypeOfBuff(7);
            float originalNuqiVal = attacker.GetAttribute<FightAttribute>().nuqiVal;
            PlaneHexMap.HexNode node = WorldUtil.GetHexNode(targetIdx);

            CaculateValidAtomAttack(attacker, randomValue, node, true, originalNuqiVal, true, bActiveBuff, ref lsAtomAttack, ref command);

            List<PlaneHexMap.HexNode> hexNodes = WorldUtil.GetNeighborNodes(node.Index());
            if (hexNodes.Count > 0)
            {
                // With buff type 7 the strike reaches every neighbour in order: count = neighbours
                // + 1, so 6 neighbours give 7 atoms. Otherwise neighbours are drawn at random
                // until the list holds 3 atoms or none are left.
                int count = bActiveBuff ? hexNodes.Count + 1 : 3;
                while(lsAtomAttack.Count < count && hexNodes.Count != 0)
                {
                    int val = 0;
                    if (!bActiveBuff)
                    {
                        val = UnityEngine.Random.Range(0, hexNodes.Count);

                        node = hexNodes[val];
                        hexNodes.Remove(node);

                        // A neighbour equal to the target is skipped so the target is not hit
                        // twice.
                        if (node.Index() == targetIdx)
                            continue;
                    }
                    else
                    {
                        node = hexNodes[val];
                        hexNodes.RemoveAt(0);
                    }

                    CaculateValidAtomAttack(attacker, randomValue, node, false, originalNuqiVal, false, bActiveBuff, ref lsAtomAttack, ref command);
                }
            }
            else
            {
                // With no neighbours, a placeholder atom of type NONE is appended.
                lsAtomAttack.Add(new AtomAttack(0, 0, 0, 0, editor_object_type.NONE, 0, 0.0f, 0.0f));
            }
        }
        else
        {
            lsAtomAttack.Add(new AtomAttack(0, 0, 0, 0, editor_object_type.NONE, 0, 0.0f, 0.0f));
        }

        command.lstAtomAttack = lsAtomAttack;
    }

    /// <summary>
    /// Appends one atom for a non-null node. Only non-AI attackers look for buildings; others look
    /// up the army on the hex. A missing or dead target gives a NONE atom, and the attacker's rage
    /// is applied. A target on the attacker's own side (same isAI) also gives a NONE atom, but the
    /// rage is only recorded. An enemy target takes damage and rage.
    /// </summary>
    void CaculateValidAtomAttack(ArmyUnit attacker, float randomVal, PlaneHexMap.HexNode hNode, bool bZooz, float originalNuqiVal, bool bNewStart, bool bActiveBuff, ref List<AtomAttack> lsAtomAttack, ref CatapultAttackCommand command)
    {
        if (hNode != null)
        {
            ArmyUnit attacked = null;
            bool isBuildUnit = false;

            ComAttribute atkerComAtt = attacker.GetAttribute<ComAttribute>();

            if (!atkerComAtt.isAI)
            {
                if (PlaneHexMap.WorldBuildingUtil.HasBuilding(hNode))
                {
                    attacked = HubDataUtil.Get_BuildingUnit(hNode.Index());
                    isBuildUnit = true;
                }
            }

            if (!isBuildUnit)
                attacked = HubDataUtil.Get_ArmyUnit(PlaneHexMap.WorldArmyUtil.GetArmyID(hNode));

            if (attacked == null || attacked.IsDestroied())
            {
                //由于攻击无目标，而导致气不会增加，所以手动添加一下
                float atkerNuqiVal = Caculator.CaculateAttackerNuqiValOnEachHitTarget(attacker, attacked, bNewStart);
                attacker.UpdateNuqiVal(atkerNuqiVal);
                lsAtomAttack.Add(new AtomAttack(0, 0, hNode.Index(), 0, editor_object_type.NONE, 0, 0.0f, atkerNuqiVal));
            }
            else
            {
                ComAttribute bcommAttr = attacked.GetAttribute<ComAttribute>();
                if (bcommAttr.isAI != atkerComAtt.isAI)
                {
                    float atkerNuqiVal = Caculator.CaculateAttackerNuqiValOnEachHitTarget(attacker, attacked, bNewStart);
                    float defencerNuqiVal = Caculator.CaculateDefencerNuqiValOnHittedByCatapult(attacker, attacked);
                    // Negated so that UpdateLifeValue subtracts it and the atom stores a negative
                    // value.
                    int hurtVal = -Caculator.CaculateHurtValOnEachTargettedByCatapult(attacker, attacked, randomVal, bZooz, originalNuqiVal, bActiveBuff);

                    attacker.UpdateNuqiVal(atkerNuqiVal);
                    attacked.UpdateLifeValue(hurtVal);

                    // Buildings take no rage; a destroyed one is removed from the map.
                    if (isBuildUnit)
                    {
                        if (attacked.IsDestroied())
                        {
                            PlaneHexMap.WorldBuildingUtil.RemoveBuilding(hNode);
                        }
                    }
                    else
                    {
                        attacked.UpdateNuqiVal(defencerNuqiVal);
                        if (attacked.IsDestroied())
                        {
                            BattleReport.Instance().AddDeathforceData(attacked);
                            HubDataUtil.SetArmyUnitInHexNode(0, attacked.GetAttribute<ComAttribute>().curPosIdx);
                        }
                    }

                    // For buildings the second ID is the army ID registered on the hex; for armies
                    // it repeats the client ID.
                    int uId = isBuildUnit ? PlaneHexMap.WorldArmyUtil.GetArmyID(hNode) : bcommAttr.clientID;
                    editor_object_type atomType = isBuildUnit ? editor_object_type.BUILDING : editor_object_type.ARMY;
                    lsAtomAttack.Add(new AtomAttack(bcommAttr.clientID, uId, hNode.Index(), 0,
                                                        atomType, hurtVal, defencerNuqiVal, atkerNuqiVal));
                    command.dictBuffs[bcommAttr.clientID] = attacked.nuQiSkill.GetBuffs();
                }
                else
                {
                    float atkerNuqiVal = Caculator.CaculateAttackerNuqiValOnEachHitTarget(attacker, attacked, bNewStart);
                    lsAtomAttack.Add(new AtomAttack(0, 0, hNode.Index(), 0, editor_object_type.NONE, 0, 0.0f, atkerNuqiVal));
                }
            }
        }
    }
}
