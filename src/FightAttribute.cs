/*
 * Combat state of a battle unit: action points, attack ranges and values, round cooldowns, vision,
 * army and force types, and buff values that adjust some of these. Several getters combine a
 * stored base with a buff. For example, limitActionVal sums the base and two buff values, and
 * curVision adds visionAddVal, while their setters store only the base. curActionVal is clamped
 * between 0 and limitActionVal on every write, so a buff change goes through a Flush method that
 * clamps it again. RoundRecover refills action points and counts cooldowns down once per round,
 * and IsAttackEnabled reads those counters. mergeforce pairs a force with a client ID for the
 * merge list.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pairs a force record with a client ID. FightAttribute keeps a list of these pairs.
/// </summary>
public class mergeforce
{
    private force _force;
    private int _clientID;

    public mergeforce()
    {

    }

    public force force
    {
        get { return _force; }
        set { _force = value; }
    }

    public int clientID
    {
        get { return _clientID; }
        set { _clientID = value; }
    }
}

public class FightAttribute : ObjAttribute
{
    public FightAttribute()
    {

    }

    protected int _areaSwap;

    protected int _fightOrder;

    protected float _nuQiValue;

    protected float _curActionValue;

    protected float _limitActionValue;

    /// <summary>
    /// RoundRecover sets this back to 0 each round, and IsAttackEnabled requires it to be 0 or
    /// less.
    /// </summary>
    protected int _attackCount;

    protected int _maxAttackRan;

    protected int _minAttackRan;

    protected int _limitAttackRan;

    protected int _minAttackVal;

    protected int _maxAttackVal;

    protected int _attackType;

    protected int _fightID = 0;

    protected float _actionWeight;

    protected CArmyType _army_type;

    /// <summary>
    /// Cooldown length. SetRoundsCDforAttack sets it together with the remaining-rounds counter
    /// below.
    /// </summary>
    protected int _limitRoundAttackCD;

    protected int _roundAttackCDCounter;

    protected int _limitRoundMoveCD;

    protected int _roundMoveCDCounter;

    /// <summary>
    /// In RoundRecover this decides whether a Shoubeibudui unit's attack cooldown counts down.
    /// </summary>
    protected bool _triggerGenCD;
    protected SEState _state;

    protected ForceType _force_type = ForceType.Unknown;

    protected BelongType _belongType = BelongType.Unknown;

    /// <summary>
    /// Clone copies this list into a new list, but the copy shares the same mergeforce entries.
    /// </summary>
    protected List<mergeforce> _lstMergeDatas = new List<mergeforce>();

    protected int _campID = -1;
    /// <summary>
    /// Base vision. curVision adds visionAddVal to it on read.
    /// </summary>
    protected int _curFieldofVision = 1;
    protected int _limitFieldofVision = 1;

    protected int _guard_range;
    protected int _disarmCounter;

    protected float _attackBuffFactorVal;

    protected float _limitActionBuffVal1;

    protected float _limetActionBuffVal2;

    protected int _attackRanBuffVal;

    protected int _visionAddVal;

    protected bool _damageAvoid;

    protected float _suckFactor;

    protected float _ballista2AttackBuffFactor;

    protected float _catapultAttackFactor;

    protected float _nuQiInceFactor;

    protected bool _isTeamPassThrough = true;

    protected int _runAwayTargetIdx = -1;

    protected int _retreatTargetidx = -1;

    protected bool _activeAttack = true;

    /// <summary>
    /// -1 lifts the count limit in IsDistarmEnable.
    /// </summary>
    protected int _disarmLimit = -1;

    /// <summary>
    /// Copies through the properties, so the setter rules apply. limitActionVal turns a base of 0
    /// or less into 1, and assigning attackActive runs SetUnActiveData on the copy.
    /// </summary>
    public override ObjAttribute Clone()
    {
        FightAttribute res = new FightAttribute();
        res.areaSwap = areaSwap;
        res.fightOrder = fightOrder;
        res.campID = campID;
        res.nuqiVal = nuqiVal;
        res.limitActionVal = _limitActionValue;
        // Written to the field directly because the copy's buff values are still zero at this
        // point, and the clamping setter would cut the value down to the base limit. Example: base
        // 10, buff 5 and current 15 would become 10.
        res._curActionValue = _curActionValue;
        // Copies base vision only. visionAddVal is copied further down, so the copy ends up
        // reading the same curVision.
        res.curVision = _curFieldofVision;
        res.limitVision = limitVision;
        res.attackCount = attackCount;
        res.maxAttackRan = maxAttackRan;
        res.minAttackRan = minAttackRan;
        res.limitAttackRan = limitAttackRan;
        res.minAttackVal = minAttackVal;
        res.maxAttackVal = maxAttackVal;
        res.attackType = attackType;
        res.armyType = armyType;
        res.forceType = forceType;
        res.belongType = belongType;
        res.actionWeight = actionWeight;
        res.isTeamPassThrough = isTeamPassThrough;
        res.runAwayTargetIdx = runAwayTargetIdx;
        res.retreatTargetIdx = retreatTargetIdx;
        res.limitRoundAttackCD = limitRoundAttackCD;
        res.limitRoundMoveCD = limitRoundMoveCD;
        res.roundAttackCDCounter = roundAttackCDCounter;
        res.roundMoveCDCounter = roundMoveCDCounter;
        res.fightID = fightID;
        res.triggerGCD = triggerGCD;
        // Assigned after the attack values above. If it is false and the initializer check passes,
        // the copy's minAttackVal, maxAttackRan and action values are zeroed.
        res.attackActive = attackActive;
        res.state = state;
        res.visionAddVal = visionAddVal;
        res.guard_range = guard_range;
        res.disarmCounter = disarmCounter;
        res.disarmLimit = disarmLimit;
        for (int i = 0; i < lstMergeDatas.Count; i++)
        {
            mergeforce data = lstMergeDatas[i];
            res.lstMergeDatas.Add(data);
        }

        // The base values above are copied without their buffs, which follow here.
        res.attackFactorBuffVal = attackFactorBuffVal;
        res.limitActionBuffVal1 = limitActionBuffVal1;
        res.limitActionBuffVal2 = limitActionBuffVal2;
        res.attackRanBuffVal = attackRanBuffVal;
        res.suckFactor = suckFactor;
        res.damageAvoid = damageAvoid;
        res.ballista2AttackBuffFactor = ballista2AttackBuffFactor;
        res.catapultAttackFactor = catapultAttackFactor;
        res.nuQiInceFactor = nuQiInceFactor;
        return res;
    }

    public bool isSuccorUnit
    {
        get
        {
            return _belongType == BelongType.Succor;
        }
    }

    /// <summary>
    /// An attack type of 0 means physical; any other value means technical.
    /// </summary>
    public AttackType GetAttackType()
    {
        return _attackType == 0 ? AttackType.Physical : AttackType.Technical;
    }

    /// <summary>
    /// Setting false can zero attack values through SetUnActiveData. Setting true restores nothing.
    /// </summary>
    public bool attackActive
    {
        get { return _activeAttack; }
        set
        {
            _activeAttack = value;
            SetUnActiveData();
        }
    }

    /// <summary>
    /// A unit is active only when it is neither CityWall nor Shoubeibudui and its state is
    /// SES_Normal.
    /// </summary>
    public void SetAttackActive()
    {
        _activeAttack = _army_type != CArmyType.CityWall && _army_type != CArmyType.Shoubeibudui && _state == SEState.SES_Normal;
        SetUnActiveData();
    }

    /// <summary>
    /// Acts only when the unit is inactive and IBtInitializer reports Normal or Ambormal.
    /// minAttackVal, maxAttackRan and current action then drop to 0. The base action limit becomes
    /// 1, because its setter lifts values of 0 or less to 1.
    /// </summary>
    private void SetUnActiveData()
    {
        if (!attackActive)
        {
            if (IBtInitializer.IsNormal() || IBtInitializer.IsAmbormal())
            {
                minAttackVal = 0;
                maxAttackRan = 0;
                limitActionVal = 0;
                curActionVal = 0;
            }
        }
    }

    /// <summary>
    /// Only Zhenchabing units can disarm. A disarmLimit of -1 allows it at any count; otherwise
    /// disarmCounter must stay below the limit. Example: a limit of 2 allows counts 0 and 1.
    /// </summary>
    public bool IsDistarmEnable()
    {
        return armyType == CArmyType.Zhenchabing && (disarmLimit==-1 ||disarmCounter < disarmLimit);
    }

    public bool isMeleeUnit
    {
        get
        {
            return _force_type == ForceType.Melee;
        }
    }

    public bool isCastUnit
    {
        get
        {
            return _force_type == ForceType.Cast;
        }
    }

    public bool isCavalryUnit
    {
        get{ return _force_type == ForceType.Cavalry;}
    }

    public bool isErectUnit
    {
        get{ return _force_type == ForceType.Erect;}
    }

    public bool isScoutUnit
    {
        get
        {
            return _force_type == ForceType.Scout;
        }
    }

    public bool isFacityUnit
    {
        get{ return _force_type == ForceType.Facity;}
    }

    public bool isSpearmanUnit
    {
        get { return _force_type == ForceType.SpearMan; }
    }

    /// <summary>
    /// Replaces the first action buff, then trims current action so it does not exceed the new
    /// total limit. Example: base 10, buff 5, current 15; setting the buff to 0 lowers the limit
    /// and current action to 10. Raising the buff does not raise current action.
    /// </summary>
    public void FlushLimitIncActionBuffVal(float limitActBufVal)
    {
        limitActionBuffVal1 = limitActBufVal;

        if (curActionVal > limitActionVal)
        {
            curActionVal = limitActionVal;
        }
    }

    /// <summary>
    /// Same trimming as above, for the second action buff.
    /// </summary>
    public void FlushLimitDecActionBuffVal(float limitActBuffVal)
    {
        limitActionBuffVal2 = limitActBuffVal;
        if (curActionVal > limitActionVal)
        {
            curActionVal = limitActionVal;
        }
    }

    /// <summary>
    /// The buff replaces the previous one instead of adding to it, because maxAttackRan is rebuilt
    /// from limitAttackRan. Example: limit 3 with buff 2 gives 5, and a later buff of 0 gives 3.
    /// </summary>
    public void FlushAttackRanBuffVal(int buffVal)
    {
        attackRanBuffVal = buffVal;
        maxAttackRan = limitAttackRan + attackRanBuffVal;
    }

    public void FlushAddVisionVal(int val)
    {
        visionAddVal = val;
    }

    /// <summary>
    /// A new cooldown is set only when none is running, unless force is true. Both the limit and
    /// the counter start at the given value.
    /// </summary>
    public void SetRoundsCDforAttack(int limit,bool force = false)
    {
        if (!IsLimitRoundsCDforAttack() || force)
        {
            limitRoundAttackCD = limit;
            roundAttackCDCounter = limit;
        }
    }

    public void SetRoundsCDforMove(int limit,bool force = false)
    {
        if (!IsLimitRoundsCDforMove() || force)
        {
            limitRoundMoveCD = limit;
            roundMoveCDCounter = limit;
        }
    }

    /// <summary>
    /// The cooldown counts as active while the counter is above 0.
    /// </summary>
    public bool IsLimitRoundsCDforAttack()
    {
        return roundAttackCDCounter > 0;
    }

    public bool IsLimitRoundsCDforMove()
    {
        return roundMoveCDCounter > 0;
    }

    /// <summary>
    /// Attacking needs no attacks made yet this round, some action left and no attack cooldown
    /// running.
    /// </summary>
    public bool IsAttackEnabled()
    {
        return attackCount <= 0 && curActionVal > 0 && !IsLimitRoundsCDforAttack();
    }

    public bool IsTriggerGCD()
    {
        return triggerGCD;
    }

    public void SetTriggerGCD(bool val)
    {
        triggerGCD = val;
    }

    /// <summary>
    /// Start-of-round reset: attacks are cleared and action is refilled to the buffed limit. The
    /// attack cooldown drops by one per round, except that a Shoubeibudui unit only counts down
    /// while triggerGCD is set. The move cooldown always counts down. Example: a counter of 2
    /// reaches 0 after two rounds.
    /// </summary>
    public void RoundRecover()
    {
        attackCount = 0;
        curActionVal = limitActionVal;

        if (roundAttackCDCounter > 0)
        {
            if (armyType == CArmyType.Shoubeibudui)
            {
                if (triggerGCD)
                {
                    roundAttackCDCounter--;
                }
            }
            else
            {
                roundAttackCDCounter--;
            }
        }

        if (roundMoveCDCounter > 0)
        {
            roundMoveCDCounter--;
        }
    }

    public void HalfRoundRecover()
    {
        
    }

    public int areaSwap
    {
        get { return _areaSwap; }
        set { _areaSwap = value; }
    }

    public int fightOrder
    {
        get { return _fightOrder; }
        set { _fightOrder  = value;}
    }

    public float nuqiVal
    {
        get { return _nuQiValue; }
        set { _nuQiValue = value; }
    }

    /// <summary>
    /// Clamps into the range 0 to limitActionVal. With a limit of 8, writing 10 stores 8 and
    /// writing -3 stores 0.
    /// </summary>
    public float curActionVal
    {
        get { return _curActionValue; }
        set
        {
            _curActionValue = value;

            if (_curActionValue < 0)
            {
                _curActionValue = 0;
            }
            else if (_curActionValue > limitActionVal)
            {
                _curActionValue = limitActionVal;
            }
        }
    }

    /// <summary>
    /// Reading gives the base plus both buffs. Writing sets only the base, and a value of 0 or less
    /// becomes 1.
    /// </summary>
    public float limitActionVal
    {
        get { return _limitActionValue + limitActionBuffVal1 + _limetActionBuffVal2; }
        set
        {
            _limitActionValue = value;

            if (_limitActionValue <= 0)
            {
                _limitActionValue = 1;
            }
        }
    }

    public int campID
    {
        get { return _campID ; }
        set { _campID = value; }
    }

    /// <summary>
    /// Reading adds visionAddVal but writing sets the base, so writing back a value that was read
    /// folds the buff into the base.
    /// </summary>
    public int curVision
    {
        get { return _curFieldofVision + visionAddVal; }
        set { _curFieldofVision = value; }
    }

    public int limitVision
    {
        get { return _limitFieldofVision; }
        set { _limitFieldofVision = value; }
    }

    public int attackCount
    {
        get { return _attackCount; }
        set { _attackCount = value; }
    }

    /// <summary>
    /// FlushAttackRanBuffVal overwrites this with limitAttackRan plus the range buff.
    /// </summary>
    public int maxAttackRan
    {
        get { return _maxAttackRan; }
        set { _maxAttackRan = value; }
    }

    public int minAttackRan
    {
        get { return _minAttackRan; }
        set { _minAttackRan = value; }
    }

    public int limitAttackRan
    {
        get { return _limitAttackRan; }
        set { _limitAttackRan = value; }
    }

    public int minAttackVal
    {
        get { return _minAttackVal; }
        set { _minAttackVal = value; }
    }

    public int maxAttackVal
    {
        get { return _maxAttackVal; }
        set { _maxAttackVal = value; }
    }

    public int attackType
    {
        get { return _attackType; }
        set { _attackType = value; }
    }

    public float actionWeight
    {
        get { return _actionWeight; }
        set { _actionWeight = value; }
    }

    public CArmyType armyType
    {
        get{ return _army_type; }
        set{ _army_type=value;}
    }

    public ForceType forceType
    {
        get
        {
            return _force_type;
        }
        set
        {
            _force_type = value;
        }
    }

    public BelongType belongType
    {
        get{ return _belongType; }
        set{ _belongType=value;}
    }

    public List<mergeforce> lstMergeDatas
    {
        get { return _lstMergeDatas; }
        set { _lstMergeDatas = value; }
    }

    public bool isTeamPassThrough
    {
        get { return _isTeamPassThrough; }
        set { _isTeamPassThrough = value; }
    }

    public int runAwayTargetIdx
    {
        get { return _runAwayTargetIdx; }
        set { _runAwayTargetIdx = value; }
    }

    public int retreatTargetIdx
    {
        get { return _retreatTargetidx; }
        set { _retreatTargetidx = value; }
    }

    public int fightID
    {
        get
        {
            return _fightID;
        }
        set
        {
            _fightID = value;
        }
    }

    public SEState state
    {
        get { return _state; }
        set { _state = value; }
    }

    public int guard_range
    {
        get { return _guard_range; }
        set {
            _guard_range = value; 
        }
    }

    public int disarmCounter
    {
        get { return _disarmCounter; }
        set { _disarmCounter = value; }
    }

    public int disarmLimit
    {
        get { return _disarmLimit; }
        set { _disarmLimit = value; }
    }

    public float attackFactorBuffVal
    {
        get{ return _attackBuffFactorVal; }
        set{ _attackBuffFactorVal=value;}
    }

    public float limitActionBuffVal1
    {
        get
        {
            return _limitActionBuffVal1;
        }
        set
        {
            _limitActionBuffVal1 = value;
        }
    }

    public float limitActionBuffVal2
    {
        get
        {
            return _limetActionBuffVal2;
        }
        set
        {
            _limetActionBuffVal2 = value;
        }
    }

    public int attackRanBuffVal
    {
        get
        {
            return _attackRanBuffVal;
        }
        set
        {
            _attackRanBuffVal = value;
        }
    }

    public float suckFactor
    {
        get
        {
            return _suckFactor;
        }
        set
        {
            _suckFactor = value;
        }
    }

    public bool damageAvoid
    {
        get { return _damageAvoid; }
        set{ _damageAvoid=value;}
    }

    public float ballista2AttackBuffFactor
    {
        get{ return _ballista2AttackBuffFactor; }
        set{ _ballista2AttackBuffFactor=value;}
    }

    public float catapultAttackFactor
    {
        get{ return _catapultAttackFactor; }
        set{ _catapultAttackFactor=value;}
    }

    public int limitRoundAttackCD
    {
        get{ return _limitRoundAttackCD; }
        set{ _limitRoundAttackCD=value;}
    }

    public int roundAttackCDCounter
    {
        get{ return _roundAttackCDCounter; }
        set{ _roundAttackCDCounter=value;}
    }

    public int limitRoundMoveCD
    {
        get{ return _limitRoundMoveCD; }
        set{ _limitRoundMoveCD=value;}
    }

    public int roundMoveCDCounter
    {
        get{ return _roundMoveCDCounter; }
        set{ _roundMoveCDCounter=value;}
    }

    public bool triggerGCD
    {
        get{ return _triggerGenCD; }
        set{ _triggerGenCD=value;}
    }

    public int visionAddVal
    {
        get { return _visionAddVal; }
        set { _visionAddVal = value; }
    }

    public float nuQiInceFactor
    {
        get { return _nuQiInceFactor; }
        set { _nuQiInceFactor = value; }
    }


}
