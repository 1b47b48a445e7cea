/*
 * Collects the forces each side brought into a battle and the forces each side lost, then packs
 * them with the outcome into a battle_result message for the server. A unit's side comes from
 * ComAttribute.isAI: non-AI units are recorded for the attacker and AI units for the defender.
 * Attacker records are split further into mercenaries, support and own forces, while the defender
 * keeps a single own-forces list. Every list is deduplicated by grid cell, so a second entry at an
 * already recorded cell is dropped. ToServerData reads the battle ID, the island and the player ID
 * from the BattleReport and DataManager singletons at the moment it is called.
 */
using System.Collections.Generic;

public class BattleResult
{
    public long _attackerID;
    public long _defencerID;
    public ResultCode resultCode = ResultCode.Unknown;
    private attacker_forces _attackerInitForces = new attacker_forces();
    private attacker_forces _attackerLoseForces = new attacker_forces();
    private defender_forces _defencerInitForces = new defender_forces();
    private defender_forces _defencerLoseForces = new defender_forces();

    /// <summary>
    /// Each of the four containers gets empty lists here, so the Add paths can append to them
    /// without null checks.
    /// </summary>
    public BattleResult()
    {
        InitAttackerForces(_attackerInitForces);
        InitAttackerForces(_attackerLoseForces);
        InitDefencerForces(_defencerInitForces);
        InitDefencerForces(_defencerLoseForces);
    }

    /// <summary>
    /// Resets the IDs and the outcome, and sets the four force containers to null instead of
    /// emptying them. The Add methods and ToServerData read those containers, so recording has to
    /// start again with a newly constructed BattleResult.
    /// </summary>
    public void Clear()
    {
        _attackerID = 0;
        _defencerID = 0;
        _attackerInitForces = null;
        _attackerLoseForces = null;
        _defencerInitForces = null;
        _defencerLoseForces = null;
        resultCode = ResultCode.Unknown;
    }

    public attacker_forces attackerLoseForces
    {
        get { return _attackerLoseForces; }
    }

    /// <summary>
    /// Records a unit in its side's starting forces. A null unit is ignored.
    /// </summary>
    public void AddInitforce(ArmyUnit unit)
    {
        if (unit != null)
        {
            if (!unit.GetAttribute<ComAttribute>().isAI)
            {
                Add(unit, ref _attackerInitForces);
            }
            else
            {
                Add(unit, ref _defencerInitForces);
            }
        }
    }

    /// <summary>
    /// Uses the same side routing as AddInitforce, but writes into the loss records.
    /// </summary>
    public void AddDeathforce(ArmyUnit unit)
    {
        if (unit != null)
        {
            if (!unit.GetAttribute<ComAttribute>().isAI)
            {
                Add(unit, ref _attackerLoseForces);
            }
            else
            {
                Add(unit, ref _defencerLoseForces);
            }
        }
    }

    /// <summary>
    /// Overload for a force that is already in server form. The caller passes the side because
    /// there is no ComAttribute to read it from.
    /// </summary>
    public void AddDeathforce(force f,bool isAI)
    {
        if (!isAI)
        {
            Add(f, ref _attackerLoseForces);

        }
        else
        {
            Add(f, ref _defencerLoseForces);
           
        }

    }
    /// <summary>
    /// Only 1 counts as a win; 0, 2 and every other value become Lositive.
    /// </summary>
    public void SetResultCode(int iResult)
    {
        resultCode = (iResult == 1) ? ResultCode.Win : ResultCode.Lositive;
    }

    public battle_result ToServerData()
    {
        battle_result battleRes = new battle_result();
        // The battle ID and island are read from the current BattleReport data, so this has to run
        // while that report still describes this battle.
        battleRes.Battle_id = BattleReport.Instance().Data().battleID;
        battleRes.Is_attacker_won = (resultCode == ResultCode.Win ? 1 : 0);

        Planet.WorldIslandData island = BattleReport.Instance().Data().island;
        battleRes.Island_id = island.data.Island_id;
        // The attacker is the local player from DataManager, and the defender is the island's
        // level player.
        battleRes.Attacker_id = DataManager.Instance().Player.Player_id;
        battleRes.Attacker_forces =  _attackerInitForces;
        battleRes.Attacker_loses =  _attackerLoseForces;
        battleRes.Defender_id = island.data.Level_player_id;
        battleRes.Defender_forces = _defencerInitForces;
        battleRes.Defender_loses = _defencerLoseForces;

        return battleRes;
    }

    private void InitAttackerForces(attacker_forces af)
    {
        af.Mercenaries = new List<force>();
        af.Own_forces = new List<force>();
        af.Support = new List<force>();
    }

    private void InitDefencerForces(defender_forces df)
    {
        df.Own_forces = new List<force>();
    }

    /// <summary>
    /// Hired soldiers go to Mercenaries, succor units to Support and all other units to Own_forces.
    /// A succor unit whose serverID is 0 is not recorded at all.
    /// </summary>
    private void Add(ArmyUnit unit, ref attacker_forces force)
    {
        FightAttribute fAttr = unit.GetAttribute<FightAttribute>();
        if (fAttr.belongType == BelongType.HiredSoldier)
        {
            AddForces(unit, force.Mercenaries);
        }
        else if (unit.GetAttribute<FightAttribute>().belongType == BelongType.Succor)
        {
            if (unit.GetAttribute<ComAttribute>().serverID != 0)
            {
                AddForces(unit, force.Support);
            }
        }
        else
        {
            AddForces(unit, force.Own_forces);
        }

    }

    /// <summary>
    /// Routes by the force's own class instead of a unit's belong type, and applies no serverID
    /// check.
    /// </summary>
    private void Add(force f, ref attacker_forces force)
    {
        if (f.Force_class == force_class.MERCENARY)
        {
            AddForces(f, force.Mercenaries);
        }
        else if (f.Force_class == force_class.SUPPORT)
        {
            AddForces(f, force.Support);
        }
        else
        {
            AddForces(f, force.Own_forces);
        }
    }

    /// <summary>
    /// The defender side has only one list, so the belong type is not consulted.
    /// </summary>
    private void Add(ArmyUnit unit, ref defender_forces df)
    {
        AddForces(unit, df.Own_forces);
    }

    private void Add(force f, ref defender_forces df)
    {
        AddForces(f, df.Own_forces);
    }

    /// <summary>
    /// Deduplicates by the unit's original hex cell, not its current one, so two units that started
    /// on the same cell make one entry. The stored record is built by ArmyUtil.GetForce.
    /// </summary>
    private void AddForces(ArmyUnit unit, List<force> lsf)
    {
        ComAttribute comAttr = unit.GetAttribute<ComAttribute>();
        HoneyComb.Vector2i vec2i = WorldUtil.GetHexNode(comAttr.originalPosIdx).position.ToVector2i();
        if (!isContains(vec2i.x, vec2i.y, lsf))
        {
            lsf.Add(ArmyUtil.GetForce(unit));
        }
    }

    private void AddForces(force f, List<force> lsf)
    {
        if (!isContains(f.Grid_x, f.Grid_y, lsf))
        {
            lsf.Add(f);
        }
    }

    /// <summary>
    /// Linear scan over the grid coordinates. It returns true at the first matching cell and false
    /// for an empty list.
    /// </summary>
    private bool isContains(int x, int y, List<force> lst)
    {
        for (int i = 0; i < lst.Count; i++)
        {
            force tmpf = lst[i];
            if (tmpf.Grid_x == x && tmpf.Grid_y == y)
            {
                return true;
            }
        }

        return false;
    }

}
