/*
 * Picks the single best target or grid for a unit by scoring each candidate with an AICaculator
 * worth function and keeping the top score. Every selector skips candidates that are null,
 * destroyed, unreachable or on the wrong side before scoring. Selectors using `>=` let a later
 * candidate win a tie, while `>` keeps the earlier one. A `bChanged` flag lets the first valid
 * candidate be taken even when its score is zero or negative. Any selector returns null when no
 * candidate passes its filters.
 */
using System.Collections.Generic;
using PlaneHexMap;

public class AICaculatorHelper
{
    /// <summary>
    /// Scores only live units whose isAI flag differs from the attacker's. With `&gt;=`, if two
    /// enemies both score 5, the later one in the list is returned.
    /// </summary>
    public static ArmyUnit GetHightestAttackWorthValueUnit(ArmyUnit attacker, List<ArmyUnit> lstEnemys, float fRandom)
    {
        ArmyUnit result = null;
        float highestValue = 0.0f;
        bool bChanged = false;

        if (lstEnemys != null)
        {
            for (int i = 0; i < lstEnemys.Count; ++i)
            {
                ArmyUnit enemy = lstEnemys[i];
                if (enemy != null && !enemy.IsDestroied() &&
                    enemy.GetAttribute<ComAttribute>().isAI != attacker.GetAttribute<ComAttribute>().isAI)
                {
                    float fValue = AICaculator.AttackWorthValue(attacker, enemy, fRandom);
                    // `!bChanged` takes the first valid enemy even when its score is negative, so
                    // that score is not compared against the 0 start value.
                    if (!bChanged || fValue >= highestValue)
                    {
                        bChanged = true;
                        result = enemy;
                        highestValue = fValue;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Looks up the army standing on each grid, then scores it like the list version. The strict
    /// `&gt;` keeps the earlier of two equal scores, and grids with no living opposing unit are
    /// ignored.
    /// </summary>
    public static ArmyUnit GetHightestAttackWorthValueUnitEx(ArmyUnit attacker, List<int> lstEnemeyGrids, float fRandom)
    {
        ArmyUnit result = null;
        float highestValue = 0.0f;
        bool bChanged = false;

        if (lstEnemeyGrids != null && lstEnemeyGrids.Count > 0)
        {
            for (int i = 0; i < lstEnemeyGrids.Count; ++i)
            {
                int grid = lstEnemeyGrids[i];
                HexNode node = WorldUtil.GetHexNode(grid);
                ArmyUnit enemy = HubDataUtil.Get_ArmyUnit(WorldArmyUtil.GetArmyID(node));
                if (enemy != null && !enemy.IsDestroied() &&
                    enemy.GetAttribute<ComAttribute>().isAI != attacker.GetAttribute<ComAttribute>().isAI)
                {
                    float fValue = AICaculator.AttackWorthValue(attacker, enemy, fRandom);
                    if (!bChanged || fValue > highestValue)
                    {
                        bChanged = true;
                        result = enemy;
                        highestValue = fValue;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Picks an open or self-occupied grid by strategy worth, avoiding visible power kegs once a
    /// keg-free grid has been chosen.
    /// </summary>
    public static HexNode GetHighestStrategyWorthValueNode(ArmyUnit unit, List<int> lstNodes)
    {
        bool bChanged = false;
        bool bResultHasPowerKeg = false;
        float highestValue = 0;

        HexNode result = null;
        if (lstNodes != null)
        {
            for (int i = 0; i < lstNodes.Count; ++i)
            {
                int grid = lstNodes[i];
                PlaneHexMap.HexNode node = WorldUtil.GetHexNode(grid);
                // The score is computed for every grid, even one the occupancy check below then
                // rejects.
                float skillValue = AICaculator.StragtegyWorthValue(node);
                // A grid qualifies when it is empty (army ID 0) or the unit itself stands on it,
                // since the occupant ID is compared with its clientID.
                if (WorldArmyUtil.GetArmyID(node) == 0 || WorldArmyUtil.GetArmyID(node) == unit.GetAttribute<ComAttribute>().clientID)
                {
                    bool bHasPowerKeg = WorldPowerKegUtil.HasPowerKeg(node);
                    // The first qualifying grid is always accepted, keg or not, and becomes the
                    // baseline.
                    if (!bChanged)
                    {
                        bChanged = true;
                        bResultHasPowerKeg = bHasPowerKeg;
                        result = node;
                        highestValue = skillValue;
                    }
                    else
                    {
                        // Once the current result has no keg, a later grid with a visible keg is
                        // skipped whatever its score. If the result already has a keg, keg grids
                        // compete on score alone.
                        if (WorldPowerKegUtil.IsPowerKegVisible(node) && WorldPowerKegUtil.HasPowerKeg(node) && !bResultHasPowerKeg)
                        {
                            continue;
                        }
                        if (skillValue >= highestValue)
                        {
                            bResultHasPowerKeg = bHasPowerKeg;
                            result = node;
                            highestValue = skillValue;
                        }
                    }
                    
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Scores living units from the dictionary fetched with the negated AI flag, dropping any that
    /// the search cannot reach (closest index -1).
    /// </summary>
    public static ArmyUnit GetHightestChaseWorthValueTarget(ArmyUnit attacker, GraphSearch search)
    {
        bool bChanged = false;
        float highestValue = 0;
        ArmyUnit result = null;

        bool bChanged2 = false;
        float highestValue2 = 0;
        ArmyUnit result2 = null;

        // An "erect" attacker scores only enemies on fog-visible grids. It keeps its own best in
        // result2 and collects the keys of hidden enemies.
        FightAttribute fightAttribute = attacker.GetAttribute<FightAttribute>();
        bool isErectUnit = fightAttribute.isErectUnit;
        List<int> lstErectList = new List<int>();

        bool bAI = attacker.GetAttribute<ComAttribute>().isAI;

        Dictionary<int, ArmyUnit> dict = HubDataUtil.Get_DictArmyUnits(!bAI);
        var iter = dict.GetEnumerator();
        while (iter.MoveNext())
        {
            if (!iter.Current.Value.IsDestroied())
            {
                var comAtt = (iter.Current.Value as ArmyUnit).GetAttribute<ComAttribute>();
                if (search.GetClosetFarIndex(iter.Current.Value.GetAttribute<ComAttribute>().clientID) == -1)
                {
                    continue;
                }
                if (fightAttribute.isErectUnit)
                {
                    if (WorldFogUtil.IsVisible(comAtt.curPosIdx))
                    {
                        // Clearing this local flag records that at least one visible target
                        // exists, so the fallback below is not used.
                        isErectUnit = false;
                        float value = AICaculator.ChaseWorthValue(attacker, iter.Current.Value, search);
                        if (!bChanged2 || value >= highestValue2)
                        {
                            bChanged2 = true;
                            result2 = iter.Current.Value;
                            highestValue2 = value;
                        }
                    }
                    else
                    {
                        lstErectList.Add(iter.Current.Key);
                    }
                    // Erect attackers never reach the ordinary scoring below, so for them `result`
                    // stays null.
                    continue;
                }

                float fvalue = AICaculator.ChaseWorthValue(attacker, iter.Current.Value, search);
                if (!bChanged || fvalue >= highestValue)
                {
                    bChanged = true;
                    result = iter.Current.Value;
                    highestValue = fvalue;
                }
            }
        }

        //建造攻击，如果找不到任何可攻击目标
        if (isErectUnit)
        {
            // No visible target was found, so every reachable enemy is rescored regardless of fog
            // by the private overload.
            return GetHightestChaseWorthValueTarget(attacker, lstErectList, search);
        }
        else
        {
            // result2 can be non-null only for erect attackers, so everyone else gets `result`.
            return result2 != null ? result2 : result;
        }
    }

    /// <summary>
    /// Repeats the reachability filter and chase scoring over the whole enemy dictionary with
    /// `&gt;=` tie-breaking. It reads enemies from the dictionary rather than from the passed key
    /// list.
    /// </summary>
    private static ArmyUnit GetHightestChaseWorthValueTarget(ArmyUnit attacker, List<int> lstEnemy, GraphSearch search)
    {
        bool bChanged = false;
        float highestValue = 0;
        ArmyUnit result = null;

        bool bAI = attacker.GetAttribute<ComAttribute>().isAI;

        Dictionary<int, ArmyUnit> dict = HubDataUtil.Get_DictArmyUnits(!bAI);
        var iter = dict.GetEnumerator();
        while (iter.MoveNext())
        {
            if (!iter.Current.Value.IsDestroied())
            {
                if (search.GetClosetFarIndex(iter.Current.Value.GetAttribute<ComAttribute>().clientID) == -1)
                {
                    continue;
                }

                float fvalue = AICaculator.ChaseWorthValue(attacker, iter.Current.Value, search);
                if (!bChanged || fvalue >= highestValue)
                {
                    bChanged = true;
                    result = iter.Current.Value;
                    highestValue = fvalue;
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Uses the value of the unit's current grid as the bar to beat. A null result means no
    /// reachable empty grid in range scores strictly higher, so staying put is at least as good.
    /// </summary>
    public static HexNode GetHightestStationWorthValueNode(ArmyUnit unit, List<int> lstMoveRange, GraphSearch search)
    {
        HexNode result = null;
        ComAttribute attribute = unit.GetAttribute<ComAttribute>();
        float fDefValue = AICaculator.StationWorthValue(unit, attribute.curPosIdx, search);

        for (int i = 0; i < lstMoveRange.Count; ++i)
        {
            int grid = lstMoveRange[i];
            // Grids the search has no path to are skipped before any scoring.
            if (search.HasPathToTarget(grid))
            {
                PlaneHexMap.HexNode node = WorldUtil.GetHexNode(grid);
                if (WorldArmyUtil.GetArmyID(node) == 0)
                {
                    float fValue = AICaculator.StationWorthValue(unit, grid, search);
                    // Raising fDefValue makes each later grid beat the best found so far. If the
                    // current grid scores 4 and grids score 3, 6 and 6, the first grid scoring 6
                    // is returned.
                    if (fValue > fDefValue)
                    {
                        result = WorldUtil.GetHexNode(grid);
                        fDefValue = fValue;
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Scores empty grids plus the unit's own grid, so staying in place remains a candidate. Ties
    /// go to the later grid.
    /// </summary>
    public static HexNode GetHightestMoveWorthValueNode(ArmyUnit unit, List<int> lstNodes, bool isAI, GraphSearch search)
    {
        HexNode result = null;
        float highestValue = 0.0f;
        bool bChanged = false;
        int nPosIdx = unit.GetAttribute<ComAttribute>().curPosIdx;

        for (int i = 0; i < lstNodes.Count; ++i)
        {
            int grid = lstNodes[i];
            PlaneHexMap.HexNode node = WorldUtil.GetHexNode(grid);
            if (WorldArmyUtil.GetArmyID(node) == 0 || nPosIdx == grid)
            {
                float fValue = AICaculator.MoveWorthValue(unit, node, isAI, search);
                if (!bChanged || fValue >= highestValue)
                {
                    bChanged = true;
                    result = node;
                    highestValue = fValue;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Keeps only enemies whose life minus the predicted hurt is at or below zero, then picks the
    /// highest kill worth among them. If life is 30 and hurt is 30, the remainder is 0 and the
    /// enemy counts as killable.
    /// </summary>
    public static ArmyUnit GetHightestKillWorthValueTarget(ArmyUnit attacker, List<int> lstEnemys, float fRandom)
    {
        ArmyUnit result = null;
        if (attacker != null && lstEnemys.Count > 0)
        {
            float highestValue = 0.0f;
            bool bChanged = false;
            for (int i = 0; i < lstEnemys.Count; ++i)
            {
                int nArmyUnitID = lstEnemys[i];
                ArmyUnit enemy = HubDataUtil.Get_ArmyUnit(nArmyUnitID) as ArmyUnit;
                if (enemy != null && !enemy.IsDestroied())
                {
                    float fHurt = 0.0f;
                    float _fCrit = 0.0f;
                    // The crit output is filled by the calculation but is not used here.
                    CaculatorEx.CaculateHurtValue(attacker, enemy, fRandom, ref fHurt, ref _fCrit);
                    if (enemy.GetAttribute<ComAttribute>().lifeValue - fHurt <= 0)
                    {
                        float fValue = AICaculator.KillWorthValue(enemy);
                        if (!bChanged || fValue >= highestValue)
                        {
                            bChanged = true;
                            result = enemy;
                            highestValue = fValue;
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Same lethal-hit filter and `&gt;=` tie rule as the version above, with a null check on the
    /// list added.
    /// </summary>
    public static ArmyUnit GetHightestKillWorthValueTargetEx(ArmyUnit attacker, List<int> lstEnemys, float fRandom)
    {
        ArmyUnit result = null;
        if (attacker != null && lstEnemys != null && lstEnemys.Count > 0)
        {
            float highestValue = 0.0f;
            bool bChanged = false;
            for (int i = 0; i < lstEnemys.Count; ++i)
            {
                int nArmyUnitID = lstEnemys[i];
                ArmyUnit enemy = HubDataUtil.Get_ArmyUnit(nArmyUnitID) as ArmyUnit;
                if (enemy != null && !enemy.IsDestroied())
                {
                    float fHurt = 0.0f;
                    float _fCrit = 0.0f;
                    CaculatorEx.CaculateHurtValue(attacker, enemy, fRandom, ref fHurt, ref _fCrit);
                    if (enemy.GetAttribute<ComAttribute>().lifeValue - fHurt <= 0.0f)
                    {
                        float fValue = AICaculator.KillWorthValue(enemy);
                        if (!bChanged || fValue >= highestValue)
                        {
                            bChanged = true;
                            result = enemy;
                            highestValue = fValue;
                        }
                    }
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Returns the enemy whose attack worth is highest and also above the earning threshold, or
    /// null when none beats it.
    /// </summary>
    public static ArmyUnit GetAttackWortherThanEarningWorthTarget(ArmyUnit attacker, float fRandomValue, List<ArmyUnit> lstUnits)
    {
        ArmyUnit result = null;
        if (lstUnits == null || lstUnits.Count == 0)
        {
            return null;
        }

        float highestValue = 0.0f;

        for (int i = 0; i < lstUnits.Count; ++i)
        {
            ArmyUnit enemy = lstUnits[i];
            // The enemy must differ from the attacker in both clientID and AI side.
            if (enemy != null && !enemy.IsDestroied()
                && attacker.GetAttribute<ComAttribute>().clientID != enemy.GetAttribute<ComAttribute>().clientID
                && attacker.GetAttribute<ComAttribute>().isAI != enemy.GetAttribute<ComAttribute>().isAI)
            {
                float fValue = AICaculator.AttackWorthValue(attacker, enemy, fRandomValue);
                // highestValue starts at 0 with no first-pick flag, so a score at or below zero is
                // never chosen even when it exceeds the threshold. Ties keep the earlier enemy.
                if (fValue > CaculatorConf.earningValue && fValue > highestValue)
                {
                    highestValue = fValue;
                    result = enemy;
                }
            }
        }
        return result;
    }
}
