using System.Collections.Generic;
using BehaviorDesigner.Runtime;
using PlaneHexMap;
using UnityEngine;

/// <summary>
/// Plays a side's units for it: the enemy's in every half round, the player's under auto play and
/// the player's allied succor units at the start of the player's half. Each unit in turn runs its
/// behaviour tree, whose tasks issue commands through XCommandBuilder; a tree ends a unit's action
/// by raising event 0 on eventSys. When the last unit is done the controller reports to
/// BattleController.
/// </summary>
public class AIController
{
    /// <summary>
    /// The retreat state of the battle: Normal until the player orders the retreat (Retreate) or
    /// the AI's units run away to their escape hex (RunAway).
    /// </summary>
    public enum EmRetreatStrategy
    {
        UNKNOWN = 0,
        Normal,
        Disable,
        Retreate,
        RunAway,
    }

    /// <summary>
    /// The behaviour trees (JSON text assets under Resources): the one every unit plays by, the
    /// one the player's units follow back to where they started once the retreat is ordered, and
    /// the one the enemy's units follow to their escape hex when they run away.
    /// </summary>
    public const string TreePath = "AI/ArmyBehaviorTree";
    public const string RetreatTreePath = "AI/RetreatBehaviorTree";
    public const string RunAwayTreePath = "AI/RunAwayBehaviorTree";

    static AIController _instance;

    public AI_Strategy curStrategy = AI_Strategy.Attack;
    public EmRetreatStrategy curRetreatStrategy = EmRetreatStrategy.Normal;
    /// <summary>
    /// The stance id the battle simulator chose for the enemy (used instead of the level's).
    /// </summary>
    public int SimuAiType;

    EventManager _eventSys = new EventManager();
    List<ArmyUnit> _queue = new List<ArmyUnit>();
    ArmyUnit _current;
    Behavior _currentTree;
    bool _running;
    bool _succorOnly;
    bool _isAI;
    bool _searchDirty = true;
    int _searchUnitID;

    public static AIController Instance()
    {
        if (_instance == null)
        {
            _instance = new AIController();
        }
        return _instance;
    }

    AIController()
    {
        _eventSys.RegisterEvent(0, GetHashCode(), OnUnitActionOver);
    }

    public EventManager eventSys
    {
        get { return _eventSys; }
    }

    public bool isRetreating
    {
        get { return curRetreatStrategy == EmRetreatStrategy.Retreate || curRetreatStrategy == EmRetreatStrategy.RunAway; }
    }

    /// <summary>
    /// True while the player's succor units are being played at the start of the player's half.
    /// </summary>
    public bool isSubSuccorOperation
    {
        get { return _running && _succorOnly; }
    }

    public bool isRunning
    {
        get { return _running; }
    }

    /// <summary>
    /// A fresh start for a new battle.
    /// </summary>
    public void Reset()
    {
        Stop();
        curStrategy = AI_Strategy.Attack;
        curRetreatStrategy = EmRetreatStrategy.Normal;
        _searchDirty = true;
        AIGlobalCache.Clear();
    }

    public void SetAlgorithmSearchDirty(bool dirty)
    {
        _searchDirty = _searchDirty || dirty;
    }

    /// <summary>
    /// The map's path search, run from the unit's hex with its action points unless it already
    /// holds that result (same unit, nothing changed since).
    /// </summary>
    public GraphSearch AlgorithmSearch(ArmyUnit unit)
    {
        GraphSearch search = World.GetInstance().search;
        if (unit == null)
            return search;
        ComAttribute com = unit.GetAttribute<ComAttribute>();
        FightAttribute fight = unit.GetAttribute<FightAttribute>();
        if (_searchDirty || _searchUnitID != com.clientID || search.iSource != com.curPosIdx)
        {
            search.BeginSearch(com.clientID, com.curPosIdx, fight.limitActionVal, fight.curActionVal);
            _searchUnitID = com.clientID;
            _searchDirty = false;
        }
        return search;
    }

    /// <summary>
    /// Starts playing one side: the AI side, or the player's side (only its succor units when
    /// succorOnly). Returns false when that side has no unit that can act, so nothing starts.
    /// </summary>
    public bool StartOperation(bool isAI, bool succorOnly)
    {
        Stop();
        _isAI = isAI;
        _succorOnly = succorOnly;
        curStrategy = AICaculator.GetStartegy();
        // On the levels made for it, an enemy that would retreat runs away to its escape hex.
        if (isAI && curStrategy == AI_Strategy.Retreat && curRetreatStrategy == EmRetreatStrategy.Normal
            && NewbiewLevelUtil.IsGoingRunAwayStrategy(WorldBattle.GetInstance().battleData.island.data.Level_player_id))
        {
            curRetreatStrategy = EmRetreatStrategy.RunAway;
        }

        Dictionary<int, ArmyUnit> units = HubDataUtil.Get_DictArmyUnits(isAI);
        foreach (KeyValuePair<int, ArmyUnit> kv in units)
        {
            ArmyUnit unit = kv.Value;
            if (unit.IsDestroied() || unit.behavior == null)
                continue;
            FightAttribute fight = unit.GetAttribute<FightAttribute>();
            if (fight == null || unit.GetAttribute<ComAttribute>().isStaticBuilding)
                continue;
            // The player's half: the succor step takes the allies only, auto play the rest.
            if (!isAI && fight.isSuccorUnit != succorOnly)
                continue;
            _queue.Add(unit);
        }
        // Strongest claim to act first, by the stance's action weight.
        _queue.Sort(delegate(ArmyUnit a, ArmyUnit b)
        {
            return AICaculator.ActionWeightWorthValue(b).CompareTo(AICaculator.ActionWeightWorthValue(a));
        });
        _running = _queue.Count > 0;
        if (_running && succorOnly)
        {
            EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)BattleEvents.ID.UIEvt_SuccorAIStart));
        }
        return _running;
    }

    /// <summary>
    /// Called each frame by BattleController while the battle runs: starts the next unit's tree,
    /// or ticks the current one when the trees are ticked by hand (background battles). Every path
    /// of the tree ends the unit's action with event 0.
    /// </summary>
    public void Update()
    {
        if (!_running)
            return;
        if (_current == null)
        {
            NextUnit();
            return;
        }
        if (BehaviorManager.instance != null && BehaviorManager.instance.UpdateInterval == BehaviorManager.UpdateIntervalType.Manual)
        {
            BehaviorManager.instance.Tick();
        }
    }

    /// <summary>
    /// Stops after the current unit (used when the player takes back control).
    /// </summary>
    public void Stop()
    {
        if (_currentTree != null)
        {
            _currentTree.DisableBehavior();
        }
        _queue.Clear();
        _current = null;
        _currentTree = null;
        _running = false;
    }

    void NextUnit()
    {
        while (_queue.Count > 0)
        {
            ArmyUnit unit = _queue[0];
            _queue.RemoveAt(0);
            if (unit.IsDestroied() || unit.behavior == null || unit.GetAttribute<FightAttribute>().curActionVal <= 0f)
                continue;
            _current = unit;
            _currentTree = GetTree(unit);
            AIGlobalCache.SetGlobalMoveTargetIdxVal(-1);
            AIGlobalCache.SetGlobalAttackTargetVal(0);
            AIGlobalCache.SetGlobalAttackRandomVal(0f);
            _currentTree.EnableBehavior();
            return;
        }
        Finish();
    }

    void EndUnit()
    {
        if (_currentTree != null)
            _currentTree.DisableBehavior();
        _current = null;
        _currentTree = null;
        if (_queue.Count == 0)
            Finish();
    }

    void Finish()
    {
        bool succorOnly = _succorOnly;
        bool isAI = _isAI;
        _running = false;
        BattleController.Instance().OnAIOperationFinished(isAI, succorOnly);
    }

    void OnUnitActionOver(ZentafenEventArgs args)
    {
        if (_current != null)
            EndUnit();
    }

    /// <summary>
    /// The unit's tree for this turn, on a BehaviorTree component of the unit's object.
    /// </summary>
    Behavior GetTree(ArmyUnit unit)
    {
        bool isAI = unit.GetAttribute<ComAttribute>().isAI;
        string path = TreePath;
        if (curRetreatStrategy == EmRetreatStrategy.Retreate && !isAI)
            path = RetreatTreePath;
        else if (curRetreatStrategy == EmRetreatStrategy.RunAway && isAI)
            path = RunAwayTreePath;
        TextAsset asset = Resources.Load(path) as TextAsset;
        BehaviorTree tree = unit.behavior.GetComponent<BehaviorTree>();
        if (tree == null)
        {
            tree = unit.behavior.gameObject.AddComponent<BehaviorTree>();
            tree.startWhenEnabled = false;
        }
        if (tree.treeAsset != asset)
        {
            tree.RootTask = null;
            tree.treeAsset = asset;
        }
        return tree;
    }
}
