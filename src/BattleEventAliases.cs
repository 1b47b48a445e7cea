/// <summary>
/// The battle event ids under the other names the menus and units use. Every name stands for one
/// of the numbers in BattleEvents.ID, so a raiser and a listener using different names still meet.
/// </summary>
public partial class BattleEvents
{
    public const int COMMANDMAKESUCCESS = (int)ID.Evt_CmdMakeSuccess;
    public const int COMMANDEXECUTEFINISH = (int)ID.Evt_CmdExecuteFinished;
    public const int BATTLE_FINISHED = (int)ID.Evt_BattleFinished;
    public const int UIINITSTART = (int)ID.UIEvt_InitStarted;
    public const int UNITMERGE = (int)ID.UIEvt_ArmyUnitMerge;
    public const int ROUNDSWAP = (int)ID.UIEvt_OnRoundSwape;
    public const int BEFRROUNDSWAPANIMATION = (int)ID.UIEvt_OnBeforRoundSwapeAnim;
    public const int AUTOPLAY_SWITCH = (int)ID.UIEvt_AutoPlay;
    public const int UNITSELECT = (int)ID.UIEvt_OnUnitSelected;
    public const int UNITDEATH = (int)ID.UIEvt_UnitDeathNotify;
}

public static class BattleEventID
{
    public const int COMMAND_MAKE_SUCCESS = (int)BattleEvents.ID.Evt_CmdMakeSuccess;
    public const int BATTLE_FINISHED = (int)BattleEvents.ID.Evt_BattleFinished;
    public const int UI_INIT_START = (int)BattleEvents.ID.UIEvt_InitStarted;
    public const int ROUND_SWAPE_POST = (int)BattleEvents.ID.UIEvt_OnRoundSwape;
    public const int BEFORE_ROUND_SWAPE_ANIM = (int)BattleEvents.ID.UIEvt_OnBeforRoundSwapeAnim;
    public const int AUTO_PLAY_SET = (int)BattleEvents.ID.UIEvt_AutoPlay;
    public const int ARMY_SELECTED = (int)BattleEvents.ID.UIEvt_OnUnitSelected;
}

public static class BEvent
{
    public const int BEvent_GameFinished = (int)BattleEvents.ID.Evt_BattleFinished;
    public const int BEvent_BehaviorDestroyed = (int)BattleEvents.ID.UIEvt_UnitDeathNotify;
}

public static class AppEventType
{
    /// <summary>
    /// Raised when the scouting screen is ready, in the place where the other modes raise
    /// Load_Complete, so the scouting menus are set up by the same "UI init start".
    /// </summary>
    public const int BATTLE_INVER_ARMY_DRAG_SELECTED = (int)BattleEvents.ID.UIEvt_InitStarted;
}

public static class EventType
{
    public const int NotifyPickTouchArmy = (int)BattleEvents.ID.UIEvt_OnUnitSelected;
    public const int NotifyViewUnitInfoEvent = (int)BattleEvents.ID.UIEvt_ViewUnitDetailInfo;
}

public enum BattleEvent
{
    BattleCmdExecuteFinished = (int)BattleEvents.ID.Evt_CmdExecuteFinished,
    BattleFinished = (int)BattleEvents.ID.Evt_BattleFinished,
    BattleUIInitStart = (int)BattleEvents.ID.UIEvt_InitStarted,
    BattleRoundSwapAnim = (int)BattleEvents.ID.UIEvt_OnRoundSwape,
    BattleAutoPlay = (int)BattleEvents.ID.UIEvt_AutoPlay,
    BattleBeginAutoSwitch = (int)BattleEvents.ID.UIEvt_AutoRoundSwitch,
    BattleViewUnitInfo = (int)BattleEvents.ID.UIEvt_ViewUnitDetailInfo,
    BattleStartRetreating = (int)BattleEvents.ID.UIEvt_StartRetreating,
}

public enum BattleEventEnum
{
    BEE_BATTLE_FINISH_DONE = (int)BattleEvents.ID.Evt_BattleFinished,
    BEE_BATTLE_UI_INIT_START = (int)BattleEvents.ID.UIEvt_InitStarted,
    BEE_BATTLE_MANUAL_SWAPED = (int)BattleEvents.ID.UIEvt_OnRoundSwape,
    BEE_ROUND_BEFOR_SWAP_ANIM = (int)BattleEvents.ID.UIEvt_OnBeforRoundSwapeAnim,
    BEE_BATTLE_AUTO_DONE = (int)BattleEvents.ID.UIEvt_AutoPlay,
    BEE_BATTLE_AUTOSWITCH_DONE = (int)BattleEvents.ID.UIEvt_AutoRoundSwitch,
    BEE_RETRAET_QUIT = (int)BattleEvents.ID.UIEvt_StartRetreating,
    BEE_CHANGE_EMBATTLE = (int)BattleEvents.ID.UIEvt_ChangeEmbattle,
}

public enum EventID
{
    BattleFinished = (int)BattleEvents.ID.Evt_BattleFinished,
    UIInitStart = (int)BattleEvents.ID.UIEvt_InitStarted,
}

public enum EEvent
{
    BE_InitStartEvent = (int)BattleEvents.ID.UIEvt_InitStarted,
}

public enum EBTEvent
{
    /// <summary>
    /// The command-finished event: its payload names the acting unit, whose type tells a catapult.
    /// </summary>
    EB_OnCatapultAttackFinished = (int)BattleEvents.ID.Evt_CmdExecuteFinished,
    EB_OnSwapBattleOperation = (int)BattleEvents.ID.UIEvt_OnBeforRoundSwapeAnim,
}

public enum Game_Event
{
    /// <summary>
    /// The retreat command reports its end with the command-finished event (commandID, commandType).
    /// </summary>
    EVENT_COMMAND_EXE_RETREAT = (int)BattleEvents.ID.Evt_CmdExecuteFinished,
    EVENT_ARMY_MERGE = (int)BattleEvents.ID.UIEvt_ArmyUnitMerge,
    EVENT_ROUND_READY = (int)BattleEvents.ID.UIEvt_OnRoundSwape,
    EVENT_GAME_AUTO = (int)BattleEvents.ID.UIEvt_AutoPlay,
}

public enum ZentafenEvent
{
    UI_INIT_START = (int)BattleEvents.ID.UIEvt_InitStarted,
}

public enum Event_Type
{
    /// <summary>
    /// An executor's end, heard by BattleController to take the command off the scheduler.
    /// </summary>
    ET_CommandScheduler_Update = (int)BattleEvents.ID.Evt_CmdExecuteFinished,
    ET_BattleKillShot_Notify = (int)BattleEvents.ID.UIEvt_KillShotNotify,
}

public enum BattleViewHandlerEvent
{
    Battle_Finished = (int)BattleEvents.ID.Evt_BattleFinished,
    Load_Complete = (int)BattleEvents.ID.UIEvt_InitStarted,
    SetRoundIndex = (int)BattleEvents.ID.UIEvt_OnRoundSwape,
    RoundExecutorChanged = (int)BattleEvents.ID.UIEvt_RoundExecutorChanged,
}

/// <summary>
/// The "result" of a finished battle: 1 is the attacker's win (BattleResult.SetResultCode).
/// </summary>
public enum BattleCSharpEvent
{
    DefenderVictory = 0,
    AttackerVictory = 1,
}

public enum NotifyViewUnitInfoEventEnum
{
    NotifyViewUnitInfoEvent = (int)BattleEvents.ID.UIEvt_ViewUnitDetailInfo,
}
