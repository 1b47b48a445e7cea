/// <summary>
/// Listener order on an EventManager: a higher priority is notified first.
/// </summary>
public enum ListenerPriority
{
    Priority_Normal = 0,
    Priority_Hight = 1,
}

/// <summary>
/// Command kinds; the number is what dumps and reports store under "e".
/// </summary>
public enum CommandType
{
    Move_Command = 0,
    NormalAttack_Command = 1,
    Merge_Command = 2,
    BallisaAttack_Command = 3,
    BackTrap_Command = 4,
    RetrateBack_Command = 5,
    CatapultAttack_Command = 6,
    Ballisa2Attack_Command = 7,
    RoundReady_Command = 8,
    Blaze_Command = 9,
    GenArmy_Command = 10,
    TraTri_Command = 11,
    DisTratri_Command = 12,
    Swap_Command = 13,
}

/// <summary>
/// How a battle is entered; picks the initializer (IBtInitializer.Ptr).
/// </summary>
public enum InitType
{
    Unknown = 0,
    Normal,
    Abnormal,
    Report,
    Investigation,
    Visited,
    AbMock,
}

/// <summary>
/// Who produced a command; decides the report list it is stored in.
/// </summary>
public enum CProducter
{
    Attacker,
    Attacker_Assister,
    Defencer,
    DefencerAI,
    Succor,
}

/// <summary>
/// The side whose commands a report round is playing.
/// </summary>
public enum OprtExecutor
{
    Unknown = 0,
    Attacker,
    Attacker_Assister,
    Defencer,
}

/// <summary>
/// Whose half of the round it is.
/// </summary>
public enum Operation
{
    Mine = 0,
    Enemy = 1,
}

public enum BViewMode
{
    View_2D = 0,
    View_3D = 1,
}

/// <summary>
/// Points inside an executor's playback where a node executor may hook in.
/// </summary>
public enum Executor_Evt
{
    OnPathNodeMoveFinished,
    AoeTriPerform,
    AllPathNodeMoveFinished,
}

/// <summary>
/// Background battle kinds; cast to and from the protocol's mock_battle_type, so the mock
/// kinds keep its numbers and the dump kind stays clear of them.
/// </summary>
public enum AbBtType
{
    UnKnown = 0,
    Mock24HoursLogin = 1,
    Exeception = 100,
}

/// <summary>
/// The enemy side's stance for the coming half round.
/// </summary>
public enum AI_Strategy
{
    Attack = 0,
    Defense,
    Retreat,
}

public static class IslandType
{
    public const Planet.BattleType kNewPlayerPVEIsland = Planet.BattleType.PVE;
}

/// <summary>
/// Level ids of the tutorial islands.
/// </summary>
public static class Level_Static
{
    public const int PLAYER_LV_2001 = 2001;
    public const int PLAYER_LV_2005 = 2005;
    public const int PLAYER_LV_2006 = 2006;
}
