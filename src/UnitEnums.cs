// Unit, camp, attack, buff and trap kinds of the battle rules. Values that come from tables or
// the protocol keep those numbers.

/// <summary>
/// Army types as in the army table and the protocol's army_type; a building is 1000 + its
/// building type (ZentafenUnitData.GetArmyType).
/// </summary>
public enum CArmyType
{
    Unknown = -1,
    None = 0,
    Roubo = 1,              // 肉搏兵
    Gongjianshou = 2,       // 弓箭手
    Qibing = 3,             // 骑兵
    Changqiangbing = 4,     // 长枪兵
    Zhenchabing = 5,        // 侦查兵
    Nuche = 6,              // 弩车
    Toushiche = 7,          // 投石车

    Zhucheng = 1001,        // 主城 (building type 1)
    Gongjianta = 1011,      // 弓箭塔
    Nujianta = 1012,        // 弩箭塔
    Paota = 1013,           // 炮塔
    Gaota = 1014,           // 高塔
    Huopaota = 1015,        // 火炮塔
    Huojianta = 1016,       // 火箭塔
    Nupaota = 1017,         // 弩炮塔
    Toushita = 1018,        // 投石塔
    CityWall = 1019,        // 城墙
    Shoubeibudui = 1029,    // 守备部队 (building type 29)
}

/// <summary>
/// Research of an army type; cast from CArmyType, so the values match.
/// </summary>
public enum ResearchType
{
    Roubo = 1,
    Gongjianshou = 2,
    Qibing = 3,
    Changqiangbing = 4,
    Zhenchabing = 5,
    Nuche = 6,
    Toushiche = 7,
}

/// <summary>
/// object_type of the research table.
/// </summary>
public enum ResearchEffectType
{
    NuQiLevelUp = 4,
}

/// <summary>
/// Which side a unit is drawn for; the several spellings callers use are one value each.
/// </summary>
public enum CampBelongType
{
    Camp_Mine = 0,
    Camp_Enemy = 1,
    Camp_Succor = 2,

    Player = Camp_Mine,
    Enemy = Camp_Enemy,
    AlliedForce = Camp_Succor,

    CampBelong_Our = Camp_Mine,
    CampBelong_Enemy = Camp_Enemy,

    SELF = Camp_Mine,
    ENEMY = Camp_Enemy,
    FRIEND = Camp_Succor,
}

/// <summary>
/// Where a unit comes from. Player is the player's own force (created as Mine).
/// </summary>
public enum BelongType
{
    Unknown = 0,
    Mine = 1,
    Player = Mine,
    Succor = 2,
    FightFacility = 3,
    StaticFacility = 4,
    HiredSoldier = 5,
}

/// <summary>
/// force_type of the fight table.
/// </summary>
public enum ForceType
{
    Unknown = 0,
    Melee = 1,
    Cast = 2,
    Cavalry = 3,
    Erect = 4,
    Scout = 5,
    Facity = 6,
    SpearMan = 7,
}

/// <summary>
/// attack_type of the fight table: 0 fights hand to hand, anything else shoots.
/// </summary>
public enum AttackType
{
    Unknown = -1,
    Physical = 0,
    Technical = 1,

    Near = Physical,
    AttackType_Near = Physical,
    AttackType_Melee = Physical,
    AttackType_Remote = Technical,
}

public static class CAttackType
{
    public const AttackType Melee = AttackType.AttackType_Melee;
}

// NormalAttack is the melee attack's other name (BaseAttackExecutor.DefencerMovingBack tests it; FightUnitBehavior
// returns NearAttack): the defender steps back after a melee attack, as SolidersAttack2SolidersExecutor counts.
public enum AttackBehavior
{
    Unknown = 0,
    NormalAttack,
    NearAttack = NormalAttack,
    RushAttack,
    RemoteAttack,
}

/// <summary>
/// What an army did this round. Idle must stay 0 (a move is refused for any other value).
/// </summary>
public enum State
{
    Idle = 0,
    Attacked,
    Retrated,
    RunnedAway,
    WaitforNextRound,
    Battle,
    Back,
    AcionUnknown,

    ST_NORMAL = Idle,
    ST_ATTACK = Attacked,
}

public static class CArmyState
{
    public const State ARMYSTATE_IDLE = State.Idle;
}

public enum SEState
{
    SES_Normal = 0,
    SES_Building,
}

public enum SoldierState
{
    UNKNOWN = 0,
    IDLE,
    IDLEEX,
    MOVING,
    ATTACK,
    STRIKE,
    HURTED,
    DEATH,
    DEFENCE,
}

public enum ShellType
{
    Jian_1,
    Jian_2,
    Jian_3,
    NuJian_1,
    NuJian_2,
    NuJian_3,
    Toushi_1,
    Toushi_2,
    Toushi_3,
    Paodan_1,
    Paodan_2,
    Paodan_3,
    HuoPaodan_1,
    HuoPaodan_2,
    HuoPaodan_3,
    HuoJian_1,
    HuoJian_2,
    HuoJian_3,
    NuPao_1,
    NuPao_2,
    NuPao_3,
    GaoTa,
    GaoTa_2,
    GaoTa_3,
}

public enum TowerAttackType
{
    DIRECT,
    Emit,
    Throw,
    LongThrow,
}

/// <summary>
/// trap_type of the trap table (1 keg, 2 chest, 3 huge keg: GeneralTraTriChecker,
/// ChestTriDataGenerator).
/// </summary>
public enum TrapType
{
    Unknown = 0,
    PowderKeg = 1,
    Chest = 2,
    HugePowderKey = 3,
}

/// <summary>
/// effect_type of the trap table: Desc_1 hurts a share of max life, Desc_3 a fixed value.
/// </summary>
public enum TrapEffectType
{
    Desc_1 = 1,
    Desc_3 = 3,
}

public enum FightType
{
    Normal = 0,
    Trap = 1,
}

public enum BloodType
{
    Player,
    Enemy,
    Succor,
}

public enum EvtObjectType
{
    EvtObj_Type_Unknown = 0,
    EvtObj_Type_Bure,
    EvtObj_Type_Jijiubao,
}

/// <summary>
/// aoe_type of the fight table.
/// </summary>
public enum AoeT
{
    None = 0,
    Anger_AssignSplat,
    Anger_AssignBunch,
    Normal_RanSplat,
    Normal_RanArea,
}

/// <summary>
/// eff_type of the buff table.
/// </summary>
public enum NuQiBuffType
{
    AttackVal = 1,
    IncActionVal,
    DecActionVal,
    Suck,
    AtkRanVal,
    Ballista,
    Catapult,
    AngerIncVal,
}

/// <summary>
/// Buff kinds as plain numbers, for IsRunningTypeOfBuff: a sprint is the action increase.
/// </summary>
public static class cBuffType
{
    public const int BUFF_SPRINT = (int)NuQiBuffType.IncActionVal;
}

/// <summary>
/// time of the buff table: when a buff fires.
/// </summary>
public enum BuffTriTime
{
    PrevAttack = 1,
    NuQiFull,
    NormalAttack,
}

/// <summary>
/// Kind of a trap effect player (ITriPlayer.GType).
/// </summary>
public enum BuffType
{
    Perf,
}

/// <summary>
/// tactics_type of the battle's tactics data (1 siege, 2 stationed, 3 merge, 4 keg mitigation,
/// 5 chest bonus: Caculator.GetTactics*); the other names are the same tactics.
/// </summary>
public enum TacticType
{
    Donard = 1,
    Garrison = 2,
    Combined = 3,
}

public enum SuTackType
{
    Merge = TacticType.Combined,
}

public enum ePVPTactics
{
    VPT_Stationed = TacticType.Garrison,
}

/// <summary>
/// Slots of an attack command's cooldown list.
/// </summary>
public enum LimitRoundTag
{
    Tag_AttackCD = 0,
}

public enum ResultCode
{
    Unknown = 0,
    Win = 1,
    Lositive = 2,
}

/// <summary>
/// Sound names played by their enum name.
/// </summary>
public enum aduio_name
{
    siege,
}
