using System.Collections;
using Elements.Battle;
using UnityEngine;
using HoneyComb;

/// <summary>
/// Runs a battle. A round is the player's half (the attacker, with its allies first) and then the
/// enemy's half; each round starts with a round-ready command. The controller owns the event bus
/// the battle's parts talk over, the command scheduler that plays the commands in order, and the
/// round and operation state; BattleManager calls Update every frame (the background runner calls
/// it in a loop).
/// </summary>
public class BattleController
{
    static BattleController _instance;

    /// <summary>
    /// The battle is the opening story (a scripted replay), not a played one.
    /// </summary>
    public static bool isStory;
    /// <summary>
    /// The player lost units in the last battle, so the barracks need refilling.
    /// </summary>
    public static bool hasWarDamaged;
    public static bool _isSendServerSuccess;

    EventManager _eventSys = new EventManager(true);
    CommandScheduler _commandScheduler = new CommandScheduler();
    BattleEventment _battleEventment = new BattleEventment();
    BackTrackController _backTracker = new BackTrackController();
    IOnBattleFinishedHandler _finishedHandler;

    bool _isActive;
    bool _isPaused;
    bool _autoPlay;
    bool _finished;
    bool _swapPending;
    bool _actionSpent;
    bool _exchangeWaiting;
    bool _isReportFinished;
    int _reportIdleTicks;
    int _roundIndex;
    Operation _operation = Operation.Mine;
    BViewMode _battleViewMode = BViewMode.View_3D;
    float _timeScale = 1f;

    public static BattleController Instance()
    {
        if (_instance == null)
        {
            _instance = new BattleController();
        }
        return _instance;
    }

    #region state

    public EventManager eventSys
    {
        get { return _eventSys; }
    }

    public CommandScheduler commandScheduler
    {
        get { return _commandScheduler; }
    }

    public BattleEventment battleEventment
    {
        get { return _battleEventment; }
    }

    public BackTrackController backTracker
    {
        get { return _backTracker; }
    }

    public BViewMode battleViewMode
    {
        get { return _battleViewMode; }
        set { _battleViewMode = value; }
    }

    public bool isActive
    {
        get { return _isActive; }
    }

    public bool isPaused
    {
        get { return _isPaused; }
    }

    public bool autoPlay
    {
        get { return _autoPlay; }
    }

    public bool isMyOperation
    {
        get { return _operation == Operation.Mine; }
    }

    public bool isEnemyOperation
    {
        get { return _operation == Operation.Enemy; }
    }

    /// <summary>
    /// Counts from 1; 0 before the first round.
    /// </summary>
    public int RoundIndex
    {
        get { return _roundIndex; }
    }

    public float timeScale
    {
        get { return _timeScale; }
        set { _timeScale = value; }
    }

    /// <summary>
    /// A replay has played its last command.
    /// </summary>
    public bool isReportFinished
    {
        get { return _isReportFinished; }
    }

    public static bool IsResultSendToServerSuccess()
    {
        return _instance != null && _instance._finishedHandler != null && _instance._finishedHandler.IsSendToServerSuccess();
    }

    #endregion

    #region setup (initializers)

    public void SetSchedulerCoroutine(ISchedulerCoroutine schedulerCoroutine)
    {
        _commandScheduler.SetSchedulerCoroutine(schedulerCoroutine);
    }

    public void SetExecutorScheduler(IExecuteScheduler executeScheduler)
    {
        _commandScheduler.executeScheduler = executeScheduler;
    }

    public void SetCurOperation(Operation operation)
    {
        _operation = operation;
    }

    public void IncRoundIndex()
    {
        _roundIndex++;
    }

    public void AddCommand(ICommand command)
    {
        _commandScheduler.AddCommand(command);
    }

    #endregion

    #region life cycle

    /// <summary>
    /// Starts the battle whose units are already on the map. A played battle begins its first
    /// round when the camera intro ends (DoBattleStart); a background battle begins at once.
    /// </summary>
    public void Start(bool autoPlay)
    {
        _isActive = true;
        _isPaused = false;
        _finished = false;
        _swapPending = false;
        _actionSpent = false;
        _exchangeWaiting = false;
        _isReportFinished = false;
        _reportIdleTicks = 0;
        _isSendServerSuccess = false;
        hasWarDamaged = false;
        _roundIndex = 0;
        _operation = Operation.Mine;
        _timeScale = 1f;
        Time.timeScale = 1f;
        _autoPlay = autoPlay;

        AIController.Instance().Reset();
        _backTracker.Reset();
        // A background battle keeps the dump's rounds its initializer has just imported.
        if (!IBtInitializer.IsAmbormal())
            _commandScheduler.Clear();
        _commandScheduler.asyncSchedule = !IBtInitializer.IsAmbormal() && BattleConf.cmdAsyncSchedule;
        _commandScheduler.SetScheduleTickStart();
        _finishedHandler = CreateFinishedHandler();

        _eventSys.RegisterEvent((int)BattleEvents.ID.Evt_CmdExecuteFinished, GetHashCode(), OnCommandExecuteFinished, ListenerPriority.Priority_Hight);
        _eventSys.RegisterEvent((int)BattleEvents.ID.Evt_BattleFinished, GetHashCode(), OnBattleFinished, ListenerPriority.Priority_Hight);
        _eventSys.RegisterEvent((int)BattleEvents.ID.Evt_CmdMakeSuccess, GetHashCode(), OnCommandMade);

        BattleStatisticalCounter.Instance().Begin();

        if (IBtInitializer.IsAmbormal())
        {
            DoBattleStart(autoPlay);
        }
    }

    /// <summary>
    /// The battle's first round (after the camera intro). A replay only starts its playback.
    /// </summary>
    public void DoBattleStart(bool autoPlay)
    {
        if (!_isActive)
            return;
        _autoPlay = autoPlay;
        _commandScheduler.SetCoroutineSchedulerEnable(true);
        // A resumed battle's rounds start with its dump's own round-ready commands.
        if (!IBtInitializer.IsReport() && IBtInitializer.Type() != InitType.Abnormal && _roundIndex == 0)
        {
            StartRound();
        }
    }

    public void Update()
    {
        _commandScheduler.Update(_commandScheduler.asyncSchedule);
        if (!_isActive || _isPaused)
            return;

        if (IBtInitializer.IsReport())
        {
            CheckReportFinished();
            return;
        }
        // The dump of a resumed battle is replayed first; the sides play only afterwards.
        if (_commandScheduler.IsCoroutineSchedulerActive())
            return;

        if (_swapPending)
        {
            if (!_commandScheduler.IsBusyNow())
            {
                _swapPending = false;
                SwapOperation();
            }
            return;
        }
        // The player's command spent the last action (the menu hid its buttons): once it has
        // played, the half ends as the next-round button ends it.
        if (_actionSpent && !_commandScheduler.IsBusyNow())
        {
            _actionSpent = false;
            StartNextRound(false);
        }
        AIController.Instance().Update();
    }

    /// <summary>
    /// The battle is over on the field (the castle fell); the finish follows its collapse.
    /// </summary>
    public void Stop()
    {
        _isActive = false;
        _swapPending = false;
        AIController.Instance().Stop();
        _commandScheduler.SetCoroutineSchedulerEnable(false);
    }

    /// <summary>
    /// Leaves the battle: everything it built is dropped, ready for the next one.
    /// </summary>
    public void Exit()
    {
        Stop();
        _isPaused = false;
        _isReportFinished = false;
        isStory = false;
        _commandScheduler.Clear();
        if (IBtInitializer.IsAmbormal())
            DestroyBackgroundUnits();
        HubDataUtil.Destroy_All();
        UnitIdGenerator.Reset();
        GlobalExecuteRelationCache.Clear();
        ActivityAssistScheduler.Instance().Clear();
        _battleEventment.Clear();
        XCommandBuilder.Unload();
        CamGeController.Unload();
        BattleStatisticalCounter.Unload();
        AIController.Instance().Reset();
        IBtInitializer.Unload();
        ISetter.Unload();
        _eventSys = new EventManager(true);
        _timeScale = 1f;
        Time.timeScale = 1f;
    }

    /// <summary>
    /// A background battle's units carry bare behaviours (nothing is shown), so their objects are
    /// removed as they are and the camps emptied.
    /// </summary>
    static void DestroyBackgroundUnits()
    {
        foreach (CampData camp in new CampData[] { HubDataCenter.Instance().AtkCamp, HubDataCenter.Instance().DefCamp })
        {
            foreach (ArmyUnit unit in camp.Get_DictArmyUnits().Values)
                UnityEngine.Object.Destroy(unit.behavior.gameObject);
            foreach (ArmyUnit unit in camp.Get_DictBuildingUnits().Values)
                UnityEngine.Object.Destroy(unit.behavior.gameObject);
            camp.Clear_ArmyUnits();
            camp.Get_DictBuildingUnits().Clear();
        }
    }

    public void Pause()
    {
        _isPaused = true;
    }

    public void Resume()
    {
        _isPaused = false;
        // A banner that ended while a tutorial dialog held the battle: its half starts now.
        if (_exchangeWaiting && !InterludeAnimation.IsActiveNow())
            RoundExchangeDoStart();
    }

    /// <summary>
    /// While paused, lets the next waiting command play (the tutorial steps through them).
    /// </summary>
    public void ResumeOnce()
    {
        _commandScheduler.ResumeOnce();
    }

    #endregion

    #region rounds

    /// <summary>
    /// Ends the current half round (the player's "next round", or a side the AI has played). The
    /// other side takes over once the commands still playing are done.
    /// </summary>
    public void StartNextRound(bool byPlayer)
    {
        if (!_isActive)
            return;
        if (byPlayer)
            AIController.Instance().Stop();
        _swapPending = true;
    }

    void SwapOperation()
    {
        if (isMyOperation)
        {
            SetCurOperation(Operation.Enemy);
            Hashtable table = new Hashtable();
            table.Add("roundIndex", _roundIndex);
            EventDispatcher.OnEvent(_eventSys, new ZentafenEventArgs((int)BattleEvents.ID.UIEvt_OnRoundSwape, table));
        }
        else
        {
            DumperManager.Instance().Dumper.DumpCurrentRoundData(_roundIndex);
            SetCurOperation(Operation.Mine);
        }
        PlayInterlude();
    }

    /// <summary>
    /// The turn banner, then the new half starts. Without a banner (background battles) it starts
    /// at once; a paused battle (a tutorial dialog) starts it once resumed, or when the dialog calls
    /// RoundExchangeDoStart. The banner is given the side whose half has ended (Mine shows
    /// "enemy_turn_").
    /// </summary>
    void PlayInterlude()
    {
        InterludeAnimation banner = InterludeAnimation.Instance();
        _exchangeWaiting = true;
        if (IBtInitializer.IsNormal() && banner != null)
        {
            banner.DoStart(isMyOperation ? Operation.Enemy : Operation.Mine, delegate()
            {
                if (!_isPaused)
                    RoundExchangeDoStart();
            });
        }
        else
        {
            RoundExchangeDoStart();
        }
    }

    /// <summary>
    /// Starts the half round the operation now names: a new round for the player's side, the
    /// enemy's play otherwise. Only a swap's half waiting for its start is started.
    /// </summary>
    public void RoundExchangeDoStart()
    {
        if (!_isActive || !_exchangeWaiting)
            return;
        _exchangeWaiting = false;
        if (isMyOperation)
            StartRound();
        else
            DoHalfRoundStart();
    }

    void StartRound()
    {
        _roundIndex++;
        SetCurOperation(Operation.Mine);
        // The camps' new troops come first: the round-ready command waits for them to play, and counts them in.
        CamGeController.Instance().Generator();
        XCommandBuilder.Instance().MakeRoundReady(CaculatorConf.increaseNuqiValOnRoundStart_Con, CaculatorConf.increateCityHurtValOnRoundStart_Con);
        // A played battle starts the half when the round-ready command has played.
        if (!IBtInitializer.IsNormal())
        {
            DoHalfRoundStart();
        }
    }

    /// <summary>
    /// The half round's play begins: on the player's side its allies act first, then the player
    /// (or the AI under auto play); on the enemy's side the AI.
    /// </summary>
    public void DoHalfRoundStart()
    {
        if (!_isActive || IBtInitializer.IsReport())
            return;
        if (isEnemyOperation)
        {
            if (!AIController.Instance().StartOperation(true, false))
                StartNextRound(false);
        }
        else if (!AIController.Instance().StartOperation(false, true))
        {
            OnAIOperationFinished(false, true);
        }
    }

    /// <summary>
    /// AIController has played the side it was given.
    /// </summary>
    public void OnAIOperationFinished(bool isAI, bool succorOnly)
    {
        if (!_isActive)
            return;
        if (succorOnly)
        {
            if (_autoPlay && !AIController.Instance().StartOperation(false, false))
                StartNextRound(false);
            else if (!_autoPlay)
                // The allies have played: the player's menus show again for the player's own turn.
                EventDispatcher.OnEvent(_eventSys, new ZentafenEventArgs((int)BattleEvents.ID.UIEvt_AutoPlay));
            return;
        }
        StartNextRound(false);
    }

    /// <summary>
    /// Switches the AI's play of the player's side on or off; switched on during the player's
    /// half it takes over the units not yet played.
    /// </summary>
    public void AutoPlay(bool auto)
    {
        _autoPlay = auto;
        if (!_isActive || !isMyOperation || _swapPending || IBtInitializer.IsReport())
            return;
        AIController ai = AIController.Instance();
        if (auto && !ai.isRunning && _roundIndex > 0)
        {
            if (!ai.StartOperation(false, false))
                StartNextRound(false);
        }
        else if (!auto && ai.isRunning && !ai.isSubSuccorOperation)
        {
            ai.Stop();
        }
    }

    /// <summary>
    /// Undoes the player's last command.
    /// </summary>
    public void DoCommandBackTrack()
    {
        _backTracker.DoCommandBackTrack(_commandScheduler.GetLastExecutedCommand());
    }

    #endregion

    #region speed

    /// <summary>
    /// Auto play speed: doubles up to the level's top speed, then back to 1.
    /// </summary>
    public void SetAutoBattleSpeed()
    {
        NextSpeed(BattleConf.GetMaxAutoBattleSpeed());
        BattleConf.SetAcceActive(_timeScale > 1f);
    }

    /// <summary>
    /// Replay speed: 1, 2, 4, then back to 1.
    /// </summary>
    public void SetReportPlaySpeed()
    {
        NextSpeed(4);
    }

    void NextSpeed(int max)
    {
        _timeScale = _timeScale * 2f > max ? 1f : _timeScale * 2f;
        Time.timeScale = _timeScale;
    }

    #endregion

    #region finish

    /// <summary>
    /// The player's resources after a won battle: fetched again from the server.
    /// </summary>
    public void UpdateRes()
    {
        DataManager.Instance().GetPlayer();
    }

    static IOnBattleFinishedHandler CreateFinishedHandler()
    {
        if (IBtInitializer.IsReport())
            return new OnReportFinishedHandler();
        if (IBtInitializer.IsAmbormal())
            return new OnAbnormalFinishedHandler();
        if (BattleSimulator.IsSimulatorActive())
            return new OnSimulatorFinishedHandler();
        return new OnNormalFinishedHandler();
    }

    /// <summary>
    /// A command's playback is over: it leaves the scheduler and frees the cells it held; a
    /// finished round-ready command lets the queue move on.
    /// </summary>
    void OnCommandExecuteFinished(ZentafenEventArgs args)
    {
        if (args.argumets == null || !args.argumets.Contains("commandID"))
            return;
        int commandID = (int)args.argumets["commandID"];
        _commandScheduler.RemoveCommand(commandID);
        GlobalExecuteRelationCache.Remove(commandID);
        if ((CommandType)args.argumets["commandType"] == CommandType.RoundReady_Command)
        {
            _commandScheduler.SetWaitingforRoundReadyCommandExecuteOver(false);
        }
    }

    /// <summary>
    /// A command was made; made by the player (not the AI) it may leave no troop with action, as
    /// the bottom menu judges it.
    /// </summary>
    void OnCommandMade(ZentafenEventArgs args)
    {
        _actionSpent = isMyOperation && !_autoPlay && !AIController.Instance().isRunning && HubDataUtil.Is_AllArmyUnitsActionInvalidOnLogic(false);
    }

    /// <summary>
    /// The battle is decided ("result" 1: the attacker won). Heard once; the finish handler of the
    /// battle's mode reports and shows it.
    /// </summary>
    void OnBattleFinished(ZentafenEventArgs args)
    {
        if (_finished)
            return;
        _finished = true;
        Stop();
        _isReportFinished = IBtInitializer.IsReport();
        int result = 0;
        if (args.argumets != null && args.argumets.Contains("result"))
            result = (int)args.argumets["result"];
        if (_finishedHandler != null)
            _finishedHandler.OnFinished(result);
    }

    /// <summary>
    /// A replay ends when it has nothing more to play: the report's scheduler queues the next
    /// side (one of a round's three) whenever the command scheduler is idle, so three idle frames
    /// in a row mean every recorded command has played. Its recorded result is then announced.
    /// </summary>
    void CheckReportFinished()
    {
        if (_finished || !_commandScheduler.IsCoroutineSchedulerActive())
            return;
        _reportIdleTicks = _commandScheduler.IsBusyNow() ? 0 : _reportIdleTicks + 1;
        if (_reportIdleTicks < 3)
            return;
        Hashtable table = new Hashtable();
        table.Add("result", BattleReport.Instance().Result().resultCode == ResultCode.Win ? (int)BattleCSharpEvent.AttackerVictory : (int)BattleCSharpEvent.DefenderVictory);
        EventDispatcher.OnEvent(_eventSys, new ZentafenEventArgs((int)BattleEvents.ID.Evt_BattleFinished, table));
    }

    #endregion
}
