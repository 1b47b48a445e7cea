/*
 * Turns a ballista strike into a BallisaAttackCommand. A caller fills the builder through one of
 * two Set overloads and then calls Build. Build checks the attacker and applies damage and rage to
 * each target at once. It then updates the attacker's attack count, action and rage, and passes
 * the command to the base class for logging, reporting and queuing. The list form damages atoms by
 * their type; the dictionary form first prunes hidden army targets and keeps only atoms whose unit
 * was found. Every Build path ends in Clear, so each Set feeds one Build.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class BallistaAttackBuilder : IBuildHandler, ICmdBuilder
{
    /// <summary>
    /// Chooses the Build path; it is set by whichever Set overload ran last.
    /// </summary>
    protected bool _withDict;
    protected int _attackerID;
    protected List<AtomAttack> _lstAtomTarget; //< 攻击目标队列

    protected List<Vector3> _lstDirs;    //　攻击方向
    /// <summary>
    /// Targets grouped under int keys, read only in dictionary mode. FilterAttackableRule may
    /// remove entries from these lists, which belong to the caller.
    /// </summary>
    protected Dictionary<int, List<AtomAttack>> _dictAtomAttacks;

    public BallistaAttackBuilder() { }

    /// <summary>
    /// List mode keeps the caller's atom list and direction list by reference.
    /// </summary>
    public void Set(int actorID, List<AtomAttack> lstAts, List<Vector3> lstDir)
    {
        _withDict = false;
        _attackerID = actorID;
        _lstAtomTarget = lstAts;
        _lstDirs = lstDir;
    }

    public void Set(int actorID, Dictionary<int, List<AtomAttack>> dicts, List<Vector3> lstDir)
    {
        _withDict = true;
        _attackerID = actorID;
        _dictAtomAttacks = dicts;
        _lstDirs = lstDir;
    }

    /// <summary>
    /// Returns null when the attacker is gone or cannot attack, so callers must handle a null
    /// command.
    /// </summary>
    public ICommand Build()
    {
        BallisaAttackCommand cmd = null;
        if (_withDict)
            cmd = BuildWithDictAtoms();
        else
            cmd = BuildeWithListAotms();

        return cmd;
    }

    public void Clear()
    {
        _withDict = false;
        _attackerID = 0;
        _lstAtomTarget = null;
        _lstDirs = null;
        _dictAtomAttacks = null;
    }

    BallisaAttackCommand BuildeWithListAotms()
    {
        BallisaAttackCommand cmd = null;

        ArmyUnit attacker = HubDataUtil.Get_ArmyUnit(_attackerID);
        if (attacker == null || attacker.IsDestroied())
        {
            Clear();
            return cmd;
        }

        FightAttribute attackerFatt = attacker.GetAttribute<FightAttribute>();
        // An attacker qualifies only when it has made no attack yet (attackCount <= 0) and still
        // has action left (> 0). Otherwise nothing changes and null is returned.
        if(attackerFatt.attackCount <= 0 && attackerFatt.curActionVal > 0f)
        {
            float nuqiVal = 0;
            // The action cost is computed before the deduction below. One random value is drawn
            // for all targets and stored in the command.
            float outforce = Caculator.CalAttackAction(attacker);
            float randomVal = IRandomUtil.Range(0f, 1f);
            var comAttr = attacker.GetAttribute<ComAttribute>();
            attacker.GeneralPrevBuffs();
            cmd = new BallisaAttackCommand(
                comAttr.clientID,
                CalAtomAttackImmediate(attacker, _lstAtomTarget, randomVal, ref nuqiVal),
                _lstDirs,
                outforce,
                randomVal,
                nuqiVal
            );

            // nuqiVal now holds the rage summed over every hit target by the damage helpers; it is
            // applied here only after the command has recorded it.
            attacker.UpdateAttackCount(1);
            attacker.UpdateActionValue(-outforce);
            attacker.UpdateNuqiVal(nuqiVal);

            // Example: with 10 action and an outforce of 4, 6 remains and the unit returns to
            // Idle. With an outforce of 10 it becomes Attacked.
            attacker.state = attackerFatt.curActionVal > 0f ? State.Idle : State.Attacked;

            cmd.CaculateDependID();

            OnBuildSuccess(cmd);
        }

        Clear();

        return cmd;
    }

    BallisaAttackCommand BuildWithDictAtoms()
    {
        BallisaAttackCommand cmd = null;

        ArmyUnit attacker = HubDataUtil.Get_ArmyUnit(_attackerID);
        if (attacker == null || attacker.IsDestroied())
        {
            Clear();
            return cmd;
        }

        FightAttribute attackerFatt = attacker.GetAttribute<FightAttribute>();
        if (attackerFatt.attackCount <= 0 && attackerFatt.curActionVal > 0f)
        {
            // Runs before the damage pass, so hidden army targets never take damage.
            FilterAttackableRule(_attackerID, ref _dictAtomAttacks);

            float nuqiVal = 0;
            float outforce = Caculator.CalAttackAction(attacker);
            float randomVal = IRandomUtil.Range(0f, 1f);
            attacker.GeneralPrevBuffs();
            cmd = new BallisaAttackCommand(
                attacker.GetAttribute<ComAttribute>().clientID,
                CalAtomAttackFilter(attacker, _dictAtomAttacks, randomVal, ref nuqiVal),
                _lstDirs,
                outforce,
                randomVal,
                nuqiVal
            );

            attacker.UpdateAttackCount(1);
            attacker.UpdateActionValue(-outforce);
            attacker.UpdateNuqiVal(nuqiVal);
            attacker.state = attackerFatt.curActionVal > 0f ? State.Idle : State.Attacked;

            cmd.CaculateDependID();

            OnBuildSuccess(cmd);
        }

        Clear();
        return cmd;
    }

    /// <summary>
    /// Damages each atom according to its type and skips atoms of other types. It returns the same
    /// list, not a new one.
    /// </summary>
    List<AtomAttack>    CalAtomAttackImmediate(ArmyUnit attacker, List<AtomAttack> lstAtomAttack, float randomVal, ref float atkNuqiVal)
    {
        for(int i=0; i<lstAtomAttack.Count; i++)
        {
            AtomAttack atomAttack = lstAtomAttack[i];

            if (atomAttack.type == editor_object_type.ARMY)
                CalArmyUnitDamage(attacker, ref atomAttack, randomVal, ref atkNuqiVal);
            else if (atomAttack.type == editor_object_type.BUILDING)
                CalBuildUnitDamage(attacker, ref atomAttack, randomVal);
        }
        return lstAtomAttack;
    }

    /// <summary>
    /// Builds a new list. Each atom is first tried as a building and, if no live building has its
    /// clientID, as an army unit; atoms matching neither are dropped. Null lists are skipped.
    /// </summary>
    List<AtomAttack>    CalAtomAttackFilter(ArmyUnit attacker, Dictionary<int, List<AtomAttack>> dicts, float randomVal, ref float atkNuqiVal)
    {
        List<AtomAttack> atomAttackResults = new List<AtomAttack>();
        foreach (var item in dicts)
        {
            if (item.Value == null)
                continue;

            for (int i=0; i<item.Value.Count; ++i)
            {
                AtomAttack atomAttack = item.Value[i];
                if(CalBuildUnitDamage(attacker, ref atomAttack, randomVal))
                    atomAttackResults.Add(atomAttack);
                else if(CalArmyUnitDamage(attacker, ref atomAttack, randomVal, ref atkNuqiVal))
                    atomAttackResults.Add(atomAttack);
            }
        }

        return atomAttackResults;
    }

    /// <summary>
    /// Acts only for a non-AI attacker under auto play. In each list, army atoms that the fog hides
    /// are removed up to the first visible army atom, where the scan stops; non-army atoms are
    /// kept. Example: [hidden army, building, visible army, hidden army] becomes [building, visible
    /// army, hidden army].
    /// </summary>
    void FilterAttackableRule(int attackerID, ref Dictionary<int, List<AtomAttack>> dictAtomAttacks)
    {
        ArmyUnit attacker = HubDataUtil.Get_ArmyUnit(attackerID);
        if (null == dictAtomAttacks || dictAtomAttacks.Count <= 0 || attacker.GetAttribute<ComAttribute>().isAI || !BattleController.Instance().autoPlay)
            return;

        foreach (var lst in dictAtomAttacks)
        {
            if (lst.Value == null)
                continue;

            bool find = false;
            for (int i = 0; i < lst.Value.Count;)
            {
                AtomAttack atom = lst.Value[i];
                if (atom.type == editor_object_type.ARMY)
                {
                    if(WorldFogUtil.IsVisible(atom.idx))
                    {
                        ++i;
                        find = true;
                        break;
                    }
                    else
                    {
                        if(!find)
                            lst.Value.RemoveAt(i);
                        else
                            ++i;
                    }
                }
                else ++i;
            }
        }
    }

    /// <summary>
    /// Returns false only when no army unit has the atom's clientID. A unit that is already
    /// destroyed still goes through the damage pass and returns true.
    /// </summary>
    private bool CalArmyUnitDamage(ArmyUnit attacker, ref AtomAttack atomAttack, float randomVal, ref float atkNuqiVal)
    {
        ArmyUnit beUnit = HubDataUtil.Get_ArmyUnit(atomAttack.clientID);
        bool valid = true;
        if(beUnit != null)
        {
            // Records whether the target was already dead before this hit, so attacker rage and
            // death bookkeeping act only on a live target.
            bool MyLifeValueRecord = beUnit.IsDestroied();
            int hurtVal = 0;
            int actualHurtValue = 0;

            // hurtVal comes back as a positive amount; it is stored negated in the atom and
            // subtracted from life.
            Caculator.CaculateDamageAttackedByBallisa(attacker, beUnit, randomVal, atomAttack.level, ref hurtVal, ref actualHurtValue);
            atomAttack.hurtVal = -hurtVal; //< 被守城车砸的单位掉血

            //增加怒气
            atomAttack.defNuqiVal = Caculator.CaculateDefNuqiValByBallisa(attacker, beUnit, atomAttack.level);

            beUnit.UpdateLifeValue(-(hurtVal));
            beUnit.UpdateNuqiVal(atomAttack.defNuqiVal);

            if (!MyLifeValueRecord)
            {
                Caculator.CaculateAttackerPerHitNuqiValByBallisa(attacker, beUnit, ref atkNuqiVal);
            }

            // Only the hit that kills the target frees its hex cell, records the death and removes
            // its sight. Later hits on the dead unit do none of this.
            if (!MyLifeValueRecord && beUnit.IsDestroied())
            {
                ComAttribute bcomAtt = beUnit.GetAttribute<ComAttribute>();
                FightAttribute bfightAtt = beUnit.GetAttribute<FightAttribute>();
                BattleReport.Instance().AddDeathforceData(beUnit);

                HubDataUtil.SetArmyUnitInHexNode(0, bcomAtt.curPosIdx);
                ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(bcomAtt, bfightAtt, bfightAtt.curVision, false);
            }
        }
        else
        {
            valid = false;
        }
        return valid;
    }

    private bool CalBuildUnitDamage(ArmyUnit attacker, ref AtomAttack atomAttack, float randomVal)
    {
        // The node is looked up before the damage so the building can be removed from the map if
        // this hit destroys it.
        PlaneHexMap.HexNode hNode = WorldUtil.GetHexNode(atomAttack.idx);

        ArmyUnit beUnit = HubDataUtil.Get_BuildUnit(atomAttack.clientID);
        // A missing or dead building returns false, which lets CalAtomAttackFilter try the atom as
        // an army unit.
        if (beUnit != null && !beUnit.IsDestroied())
        {
            atomAttack.hurtVal = -(Caculator.CaculateDamageAttackedByBallisa(attacker, beUnit, randomVal, atomAttack.level));
            beUnit.UpdateLifeValue(atomAttack.hurtVal);

            if (beUnit.IsDestroied())
            {
                //标记地图建筑物已经摧毁了
                PlaneHexMap.WorldBuildingUtil.RemoveBuilding(hNode);
            }
            return true;
        }

        return false;
    }    
}
