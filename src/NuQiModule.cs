/*
 * Holds the IBuff instances attached to a unit, keyed by buff id, and drives them each round. The
 * client variant replaces its whole set from AtomicBuff lists through ClientBuffFactory, undoing
 * the old buffs first. The native variant creates buffs from NuQi config lists once the attacker's
 * nuqiVal reaches 1. Each round it runs those buffs, refreshes an attack factor, and removes
 * expired buffs, restoring field of view for attack-range buffs as they go. A separate
 * MonoBehaviour makes idle soldiers play an extra idle action at random, with a per-unit cap.
 */
using System;
using System.Collections.Generic;
using LitJson;
using BehaviorDesigner.Runtime.Tasks;
using UnityEngine;

public class BaseNuQiSkill
{
    protected Dictionary<int, IBuff> dictBuff = new Dictionary<int, IBuff>();
    public BaseNuQiSkill() { }

    /// <summary>
    /// Returns the validity of the first buff of this type found in enumeration order and does not
    /// look past it.
    /// </summary>
    public bool IsRunningTypeOfBuff(int type)
    {
        var it = dictBuff.GetEnumerator();
        while (it.MoveNext())
        {
            if (it.Current.Value.GetBuffType() == type)
                return it.Current.Value.IsValid();
        }
        return false;
    }

    public virtual void Run() { }
    public virtual void RunOnce() { }

    public Dictionary<int, IBuff> GetDictBuffs()
    {
        return dictBuff;
    }
}

public class ClientNuQiSkill : BaseNuQiSkill
{
    protected BaseBehavior behavior;
    public ClientNuQiSkill(BaseBehavior behavior)
    {
        this.behavior = behavior;
    }

    /// <summary>
    /// Replaces the whole buff set. Every old buff is undone and its view side effects are
    /// reapplied, then the dictionary is cleared and rebuilt. The clear comes after the loop
    /// because changing a dictionary while enumerating it throws.
    /// </summary>
    public void AddBuff(List<AtomicBuff> buff)
    {
        ComAttribute ca = behavior.GetAttribute<ComAttribute>();
        FightAttribute fa = behavior.GetAttribute<FightAttribute>();

        var it = dictBuff.GetEnumerator();
        while (it.MoveNext())
        {
            // Vision is read before RunDestory, so the setter receives the value from before the
            // buff was undone, while UpdateLoseVal receives the value after.
            int vision = fa.curVision;
            it.Current.Value.RunDestory();
            
            NuQiBuffType bs = (NuQiBuffType)it.Current.Value.GetBuffType();
            switch (bs)
            {
                case NuQiBuffType.AtkRanVal:    // 攻第属性作特殊处理
                    {
                        bool bAlive = behavior.IsDestroied() ? false : true;
                        ISetter.Setter().Set_ArmyUnitFieldsofViewOnBehavior(ca, fa, vision, bAlive,1f);
                        behavior.UpdateLoseVal(fa.curVision);
                        if (behavior is Ballista2Behavior) {
                            Ballista2Behavior beh = behavior as Ballista2Behavior;
                            beh.GetBallisa().SetAttackRange(fa.minAttackRan, fa.maxAttackRan);
                        }
                    }break;
                case NuQiBuffType.Catapult: {
                        CatapultBehavior beh = behavior as CatapultBehavior;
                        beh.GetCatapult().SetAttackRange(fa.minAttackRan, fa.maxAttackRan);
                    } break;
            }
        }
        dictBuff.Clear();
        if (buff != null)
        {
            for (int i = 0; i < buff.Count; i++) {
                AtomicBuff buf = buff[i];
                // CreateClient may return null, for example when the type is unregistered. In that
                // case nothing is stored under the id.
                var created = ClientBuffFactory.CreateClient(behavior, buf.id, buf.roundCounter);
                if (created != null)
                    dictBuff[buf.id] = created;
            }
        }
    }
}

/// <summary>
/// Logic-side skill; the constructor reads the attack factor, and Run or RunOnce apply it each
/// round.
/// </summary>
public class NativeNuQiSkill : BaseNuQiSkill
{
    protected int _id;
    protected ArmyUnit _unit;
    /// <summary>
    /// Keys of expired buffs are collected here during enumeration and removed once enumeration has
    /// finished.
    /// </summary>
    protected List<int> _lstCache;

    protected float _attackValueFactor = 1.0f;
    /// <summary>
    /// Holds the configured factor so _attackValueFactor can fall back to 1 and later return to it.
    /// </summary>
    protected float _tempAttackValFactor = 1.0f;

    /// <summary>
    /// With id 0 the unit stays null and the factor stays 1, so IsActive is false and _RunOnceNuQi
    /// keeps the factor at 1.
    /// </summary>
    public NativeNuQiSkill(ArmyUnit unit, int id)
    {
        _id = id;
        if (IsValid())
        {
            _unit = unit;
            _attackValueFactor = _tempAttackValFactor = float.Parse(GameConfig.GeneralConfig[ConfigTableName.NuQi][_id.ToString()][NuQi_Conf.attack_value]);
        }
    }
    public int id 
    {
        get { return _id; }
    }
    /// <summary>
    /// 触发第一次攻击前调用
    /// 怒气不满时，无法生效
    /// 1. 把自己身上的(第一次攻击前触发)buff都加上去
    /// 2. 把攻击对象的(第一次攻击前触发)buff也加上去
    /// </summary>
    public void GeneralPrevBuffs(ArmyUnit attacker, ArmyUnit defencer)
    {
        if (IsValid())
        {
            FightAttribute fa = attacker.GetAttribute<FightAttribute>();
            if (fa.nuqiVal >= 1.0f)
            {
                List<int> selfLst = JsonMapper.ToObject<List<int>>(GameConfig.GeneralConfig[ConfigTableName.NuQi][_id.ToString()][NuQi_Conf.self_buffid]);
                List<int> targLst = JsonMapper.ToObject<List<int>>(GameConfig.GeneralConfig[ConfigTableName.NuQi][_id.ToString()][NuQi_Conf.target_buffid]);

                GeneralBuffs(attacker, selfLst, BuffTriTime.PrevAttack);
                GeneralBuffs(defencer, targLst, BuffTriTime.PrevAttack);
            }
        }
    }

    /// <summary>
    /// 暴怒时：怒气满时触发的buff
    /// </summary>
    public void GeneralBuffsOnNuQiTrigger(ArmyUnit attacker)
    {
        if (IsValid())
        {
            FightAttribute fa = attacker.GetAttribute<FightAttribute>();
            if (fa.nuqiVal >= 1.0f)
            {
                List<int> selfLst = JsonMapper.ToObject<List<int>>(GameConfig.GeneralConfig[ConfigTableName.NuQi][_id.ToString()][NuQi_Conf.self_buffid]);
                GeneralBuffs(attacker, selfLst, BuffTriTime.NuQiFull);
            }
        }
    }

    /// <summary>
    /// Zero ids and ids whose configured trigger time differs from bt are skipped. Buffs go to the
    /// target unit's own nuQiSkill, not to this one, and AddBuff drops any null result from the
    /// factory.
    /// </summary>
    public void GeneralBuffs(ArmyUnit unit, List<int> lst, BuffTriTime bt)
    {
        if (unit != null)
        {
            for (int i = 0; lst != null && i < lst.Count; i++)
            {
                int id = lst[i];
                if (id != 0)
                {
                    int buffTri = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][id.ToString()][Buff_Conf.time]);
                    if (buffTri == (int)bt)
                    {
                        unit.nuQiSkill.AddBuff(NativeBuffFactory.CreateNatvie(unit, lst[i]));
                    }
                }
            }
        }
    }

    public float attackValueFactor
    {
        get { return _attackValueFactor; }
    }

    public bool IsValid()
    {
        return _id != 0;
    }
    
    public bool IsActive()
    {
        FightAttribute fa = _unit != null ? _unit.GetAttribute<FightAttribute>() : null;
        return IsValid() && fa != null && fa.nuqiVal >= 1.0f;
    }
    
    /// <summary>
    /// A buff with an id already present replaces the earlier one; null or invalid buffs are
    /// ignored.
    /// </summary>
    public void AddBuff(IBuff buff)
    {
        if (buff != null && buff.IsValid()) {
            dictBuff[buff.GetBuffID()] = buff;
        }
    }

    /// <summary>
    /// Returns null when there are no buffs. Otherwise it returns id and round-counter pairs, the
    /// same shape ClientNuQiSkill.AddBuff takes.
    /// </summary>
    public List<AtomicBuff> GetBuffs()
    {
        List<AtomicBuff> lst = null;
        var it = dictBuff.GetEnumerator();
        while (it.MoveNext()) {
            if (lst == null)
                lst = new List<AtomicBuff>();
            lst.Add(new AtomicBuff(it.Current.Value.GetBuffID(),it.Current.Value.GetRoundCounter()));
        }
        return lst;
    }

    /// <summary>
    /// The factor is refreshed first, then the buffs run, then expired buffs are removed within the
    /// same call.
    /// </summary>
    public override void Run()
    {
        _ClearCache();
        _RunOnceNuQi();
        _RunBuff();
        _RunDestoryBuff();
    }

    /// <summary>
    /// Differs from Run in that a buff which becomes invalid during its own RunOnce is removed in
    /// this same call.
    /// </summary>
    public override void RunOnce()
    {
        _ClearCache();
        _RunOnceNuQi();
        _RunOnceBuff();
        _RunDestoryBuff();
    }

    #region private
    private void _ClearCache()
    {
        if(_lstCache!=null)
            _lstCache.Clear();
    }

    private void _RunDestoryBuff()
    {
        if (_lstCache != null)
        {
            for (int i = 0; i < _lstCache.Count; i++)
            {
                int key = _lstCache[i];
                IBuff buff = dictBuff[key];
                
                // Vision is read before RunDestory, so the setter receives the value from before
                // the buff is undone.
                int curVision = _unit!=null? _unit.GetAttribute<FightAttribute>().curVision:0;
                buff.RunDestory();

                if (buff.GetBuffType() == (int)NuQiBuffType.AtkRanVal) {
                    bool bAlive = (_unit != null && !_unit.IsDestroied())? true : false;
                    if (_unit != null){
                        ComAttribute ca = _unit.GetAttribute<ComAttribute>();
                        FightAttribute fa = _unit.GetAttribute<FightAttribute>();
                        ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(ca, fa, curVision, bAlive);
                    }
                }

                dictBuff.Remove(key);
            }
            _lstCache.Clear();
        }
    }

    /// <summary>
    /// Collects only buffs that were already invalid before this pass, so one that expires inside
    /// Run stays until the next pass.
    /// </summary>
    private void _RunBuff()
    {
        var it = dictBuff.GetEnumerator();
        while (it.MoveNext()) {
            if (it.Current.Value.IsValid())
                it.Current.Value.Run();
            else {
                if (_lstCache == null)
                    _lstCache = new List<int>();
                _lstCache.Add(it.Current.Key);
            }
        }
    }

    private void _RunOnceBuff()
    {
        var it = dictBuff.GetEnumerator();
        while (it.MoveNext()) {
            if (it.Current.Value.IsValid())
                it.Current.Value.RunOnce();
            if (!it.Current.Value.IsValid()) {
                if (_lstCache == null)
                    _lstCache = new List<int>();
                _lstCache.Add(it.Current.Key);
            }
        }
    }

    /// <summary>
    /// Example: with attack_value 1.5 in config, a nuqiVal of 1.0 gives a factor of 1.5 and a
    /// nuqiVal of 0.8 gives 1.0.
    /// </summary>
    private void _RunOnceNuQi() 
    {
        FightAttribute f = _unit !=null ? _unit.GetAttribute<FightAttribute>() : null;
        if (f != null) {
            _attackValueFactor = f.nuqiVal >= 1.0f ? _tempAttackValFactor : 1.0f;
        }
        else {
            _attackValueFactor = 1.0f;
        }
    }
    #endregion
}

public class RandomRepeatSoldierIdleExController : MonoBehaviour
{
    private float mCurrentTicktime;
    /// <summary>
    /// Zero means no countdown is pending; otherwise it is the whole number of seconds to wait
    /// before TickAct.
    /// </summary>
    private long mRandomTicktime;
    private Dictionary<int, int> dictActCounter = new Dictionary<int, int>();

    private void Start()
    {
        mCurrentTicktime = 0.0f;
    }

    /// <summary>
    /// Does nothing while autoPlay is on. After TickAct the target resets to 0, which stops the
    /// countdown until it is armed again.
    /// </summary>
    private void Update()
    {
        if (BattleController.Instance() != null && BattleController.Instance().autoPlay)
            return;

        if (mRandomTicktime != 0)
        {
            if (mCurrentTicktime >= mRandomTicktime)
            {
                TickAct();
                mCurrentTicktime = 0.0f;
                mRandomTicktime = 0;
            }
            mCurrentTicktime += Time.deltaTime;
        }
    }

    /// <summary>
    /// Arms a wait of 1 to 3 seconds, and only while the elapsed time truncates to 0.
    /// </summary>
    private void RepeatingAct()
    {
        if ((long)mCurrentTicktime == 0) {
            mCurrentTicktime = 0f;
            mRandomTicktime = UnityEngine.Random.Range(1, 4);
        }
    }

    /// <summary>
    /// Picks one side at random, skips units that ActivityAssistScheduler reports as active, and
    /// draws a cap of 0 to 2 for each unit. A unit with no counter entry still starts one soldier
    /// even when its cap is 0, because the entry is created at 0 and only checked afterwards.
    /// </summary>
    private void TickAct()
    {
        bool isEnemy = UnityEngine.Random.Range(0, 2) == 1;
        Dictionary<int, ArmyUnit> armyUnits = HubDataUtil.Get_DictArmyUnits(isEnemy);
        var enm = armyUnits.GetEnumerator();
        while (enm.MoveNext()) {
            if (ActivityAssistScheduler.Instance().IsActive(enm.Current.Key))
                continue;
            int maxRepeatTimes = UnityEngine.Random.Range(0, 3);
            var enmUnit = enm.Current;
            var lsSoldiers = enmUnit.Value.behavior.director3D.lstLiveSoldiers;
            for (int i = 0; i < lsSoldiers.Count; i++)
            {
                Soldier solider = lsSoldiers[i];
                if (solider.stateMachine.currentState.state == SoldierState.IDLE && UnityEngine.Random.Range(0, 2) == 1)
                {
                    if(dictActCounter.ContainsKey(enm.Current.Key))
                        if(dictActCounter[enm.Current.Key]>=maxRepeatTimes)
                            continue;
                    if(!dictActCounter.ContainsKey(enm.Current.Key))
                        dictActCounter[enm.Current.Key] = 0;
                    solider.DoIdleExState(UnityEngine.Random.Range(0f, 1f), DoIdleExFinished);
                    dictActCounter[enm.Current.Key]++;
                }
            }
        }
    }

    /// <summary>
    /// When a soldier finishes, it is sent back to idle if it is still in the extra idle state, and
    /// its unit's counter drops by one so that unit can act again on a later tick.
    /// </summary>
    private void DoIdleExFinished(Soldier soldier)
    {
        if (dictActCounter.ContainsKey(soldier.parent.GetAttribute<ComAttribute>().clientID))
        {
            if(soldier.stateMachine.currentState.state == SoldierState.IDLEEX)
                soldier.DoIdleState(0.0f);
            dictActCounter[soldier.parent.GetAttribute<ComAttribute>().clientID]--;
        }
    }
}
