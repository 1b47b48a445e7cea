/*
 * Builds timed buffs from the Buff config table and keeps per-grid-index collections of them. Buff
 * reads an effect type, a value and a round counter for an id. BuffFactory maps the configured
 * effect type to a creator that wraps a Buff in a concrete IBuff. Its two lazily built singleton
 * subclasses take their attributes from a behavior or from an army unit, and both add view updates
 * for the attack-range effect. GlobalBuffs and GlobalBuffsMono store buffs by grid index and, on
 * each Run, count down round-based buffs and drop expired ones. The Mono side also loads and
 * destroys effect objects through CliGlobalBuff.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using BehaviorDesigner.Runtime.Tasks;

public class Buff : AtomicBuff
{
    protected int _effType;
    protected float _val;
    protected bool _bUpdateOnRound;
    /// <summary>
    /// A roundCount of -2 means "use round_count from config"; -1 means no countdown. For example,
    /// an id configured with round_count 3 gives _roundCounter 3 and _bUpdateOnRound true, while
    /// passing -1 explicitly gives a buff that never counts down.
    /// </summary>
    public Buff(int id, int roundCount = -2) {
        _buffID = id;
        if (roundCount == -2) {
            _roundCounter = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][id.ToString()][Buff_Conf.round_count]);
        } else {
            _roundCounter = roundCount;
        }
        _effType = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][id.ToString()][Buff_Conf.eff_type]);
        _val = float.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][id.ToString()][Buff_Conf.eff_val]);
        // Any counter other than -1 counts down, so a configured 0 produces a counting buff that
        // is already invalid.
        _bUpdateOnRound = _roundCounter != -1;
    }

    /// <summary>
    /// A counting buff with counter 2 stays valid through two decrements and turns invalid at 0. A
    /// non-counting buff stays valid only while its counter is still exactly -1.
    /// </summary>
    public bool IsValid()
    {
        if (_bUpdateOnRound)
            return _roundCounter > 0;
        return _roundCounter == -1;
    }

    public bool IsRunRound()
    {
        return _bUpdateOnRound;
    }

    public float val
    {
        get { return _val; }
        set { _val = value; }
    }
    public int type
    {
        get { return _effType; }
    }
}

public class BuffFactory
{
    /// <summary>
    /// Every creator shares this signature so all of them can sit in one table keyed by effect
    /// type.
    /// </summary>
    private delegate IBuff BuffCreateFunc(ComAttribute ca, FightAttribute fa, int id, int roundCounter);

    private Dictionary<NuQiBuffType, BuffCreateFunc> _dictFunc = new Dictionary<NuQiBuffType, BuffCreateFunc>();

    /// <summary>
    /// Init runs here, so each subclass singleton fills its table as it is built.
    /// </summary>
    protected BuffFactory() {
        Init();
    }

    /// <summary>
    /// Drops both singletons; the next Create call on either side builds a fresh factory and table.
    /// </summary>
    public static void Unload()
    {
        ClientBuffFactory.UnloadClient();
        NativeBuffFactory.UnloadNative();
    }

    /// <summary>
    /// Each entry is bound to a virtual method, so invoking it runs a subclass override such as
    /// CreateAtkRanIncBuff.
    /// </summary>
    protected void Init()
    {
        _dictFunc[NuQiBuffType.AttackVal] = CreateAtkValIncBuff;
        _dictFunc[NuQiBuffType.IncActionVal] = CreateActValIncBuff;
        _dictFunc[NuQiBuffType.DecActionVal] = CreateActValDecBuff;
        _dictFunc[NuQiBuffType.Suck] = CreateSuckBuff;
        _dictFunc[NuQiBuffType.AtkRanVal] = CreateAtkRanIncBuff;
        _dictFunc[NuQiBuffType.Ballista] = CreateBllistaBuff;
        _dictFunc[NuQiBuffType.Catapult] = CreateCatapultBuff;
        _dictFunc[NuQiBuffType.AngerIncVal] = CreateRoundAngerIncBuff;
    }

    protected virtual IBuff CreateAtkValIncBuff(ComAttribute ca, FightAttribute fa, int id, int roundCounter)
    {
        return new AttackValBuff(fa, new Buff(id, roundCounter));
    }
    protected virtual IBuff CreateActValIncBuff(ComAttribute ca, FightAttribute fa, int id, int roundCounter) {
        return new IncActionValBuff(fa, new Buff(id, roundCounter));
    }
    protected virtual IBuff CreateActValDecBuff(ComAttribute ca, FightAttribute fa, int id, int roundCounter) {
        return new DecActionValBuff(fa, new Buff(id, roundCounter));
    }
    protected virtual IBuff CreateSuckBuff(ComAttribute ca, FightAttribute fa, int id, int roundCounter) {
        return new SuckBuff(fa, new Buff(id, roundCounter));
    }
    protected virtual IBuff CreateAtkRanIncBuff(ComAttribute ca, FightAttribute fa, int id, int roundCounter) {
        return new AttackRanValBuff(fa, new Buff(id, roundCounter));
    }
    protected virtual IBuff CreateBllistaBuff(ComAttribute ca, FightAttribute fa, int id, int roundCounter) {
        return new BallistaBuff(fa, new Buff(id, roundCounter));
    }
    protected virtual IBuff CreateCatapultBuff(ComAttribute ca, FightAttribute fa, int id, int roundCounter) {
        return new CatapultBuff(fa, new Buff(id, roundCounter));
    }
    protected virtual IBuff CreateRoundAngerIncBuff(ComAttribute ca, FightAttribute fa, int id, int roundCounter) {
        return new AngerIncValBuff(fa, new Buff(id, roundCounter));
    }

    /// <summary>
    /// Returns null for id 0, a missing FightAttribute, or an effect type with no registered
    /// creator. The -2 default reaches the Buff constructor, so the round count then comes from
    /// config.
    /// </summary>
    protected IBuff Create(ComAttribute ca, FightAttribute fa, int id, int roundCounter = -2)
    {
        IBuff bf = null;
        if (id == 0 || fa == null)
            return bf;

        // The creator is chosen by the id's configured eff_type, not by the id itself.
        NuQiBuffType key = (NuQiBuffType)int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][id.ToString()][Buff_Conf.eff_type]);
        if (_dictFunc.ContainsKey(key))
            bf = _dictFunc[key](ca, fa, id, roundCounter);
        return bf;
    }
}

public class ClientBuffFactory : BuffFactory
{
    public ClientBuffFactory() { }

    protected static ClientBuffFactory _instance = null;
    /// <summary>
    /// Built on first use and again after UnloadClient.
    /// </summary>
    protected static ClientBuffFactory Ins()
    {
        if (_instance == null)
            _instance = new ClientBuffFactory();
        return _instance;
    }

    public static void UnloadClient()
    {
        _instance = null;
    }

    public static IBuff CreateClient(BaseBehavior behavior, int id, int roundCounter = -2)
    {
        ComAttribute ca = behavior.GetAttribute<ComAttribute>();
        FightAttribute fa = behavior.GetAttribute<FightAttribute>();
        IBuff buff = Ins().Create(ca, fa, id, roundCounter);
        return buff;
    }

    /// <summary>
    /// The base buff is created first, so the range and vision read from fa afterwards are the
    /// values in place after creation. Those values are then pushed to the scene objects of the
    /// unit with this clientID.
    /// </summary>
    protected override IBuff CreateAtkRanIncBuff(ComAttribute ca, FightAttribute fa, int id, int roundCounter)
    {
        IBuff buff = base.CreateAtkRanIncBuff(ca, fa, id, roundCounter);
        ArmyUnit unit = HubDataUtil.Get_ArmyUnit(ca.clientID);
        if (unit != null && unit.behavior != null) {
            switch (fa.armyType) {
                // Ballista and catapult units get their attack range refreshed; the unit handled
                // at 153 gets its field of view and lose value refreshed from curVision instead.
                case CArmyType.Nuche: {
                        Ballista2Behavior beh = unit.behavior as Ballista2Behavior;
                        beh.GetBallisa().SetAttackRange(fa.minAttackRan, fa.maxAttackRan);
                    } break;
                case CArmyType.Toushiche: {
                        CatapultBehavior beh = unit.behavior as CatapultBehavior;
                        beh.GetCatapult().SetAttackRange(fa.minAttackRan, fa.maxAttackRan);
                    } break;
                case CArmyType.Gongjianshou: {
                        bool bAlive = unit.behavior.IsDestroied() ? false : true;
                        ISetter.Setter().Set_ArmyUnitFieldsofViewOnBehavior(ca, fa, fa.curVision, bAlive);
                        unit.behavior.UpdateLoseVal(fa.curVision);
                    } break;
            }
        }

        return buff;
    }
}

/// <summary>
/// Ties one Buff to a grid index, with one effect object placed on that grid and optional effect
/// objects attached to the soldiers standing there.
/// </summary>
public class CliGlobalBuff
{
    protected Buff _buff;
    protected int _index;
    protected GameObject _obj;
    protected List<GameObject> _lstObjsOnUnit;

    /// <summary>
    /// The icon id selects an Object_Perform row whose Name is the prefab to load. _obj is assigned
    /// only inside the load callback, which is why Destroy checks it for null.
    /// </summary>
    public CliGlobalBuff(int buffID, int index)
    {
        _buff = new Buff(buffID);
        _index = index;
        if (_obj == null)
        {
            int res_id = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][buffID.ToString()][Buff_Conf.icon]);
            string name = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][res_id.ToString()][Object_Perform.Name];
            Asset.Load(PathConst.ResEffectRoot + name + ".prefab",
                delegate(UnityEngine.Object obj) {
                    _obj = UnityEngine.Object.Instantiate(obj) as GameObject;
                    _obj.name = "CliBuff_" + _buff.id;
                    _obj.transform.parent = GlobalBuffsMono.Instance().transform;
                    PlaneHexMap.HexNode node = WorldUtil.GetHexNode(_index);
                    // The hex node's 2D world position maps to x and z, with the effect placed at
                    // height 0.
                    _obj.transform.position = new Vector3(node.GetWorldPos().x, 0, node.GetWorldPos().y);
                });
        }
    }

    public Buff buff
    {
        get { return _buff; }
        set { _buff = value; }
    }
    public bool IsValid() 
    {
        return _buff != null && _buff.IsValid();
    }
    /// <summary>
    /// Only round-based buffs count down; a buff with counter -1 is left untouched.
    /// </summary>
    public void Run() 
    {
        if (_buff != null && _buff.IsRunRound())
            _buff.roundCounter--;
    }

    /// <summary>
    /// Showing attaches one flame effect to each live soldier of the behavior, parented at the
    /// soldier's local origin and tracked for later removal. Passing false removes every effect
    /// attached this way.
    /// </summary>
    public void ShowOnUnit(BaseBehavior behavior,bool show)
    {
        if (show)
        {
            ComAttribute ca = behavior.GetAttribute<ComAttribute>();
            // The effect appears only for non-AI units in normal mode, or for AI units in report
            // mode.
            if ((IBtInitializer.IsNormal() && !ca.isAI) || (IBtInitializer.IsReport() && ca.isAI))
            {
                Asset.Load(PathConst.ResEffectRoot + "shenti_huo.prefab",
                    delegate(UnityEngine.Object obj) {
                        List<Soldier> lstSoldiers = behavior.director3D.lstLiveSoldiers;
                        for (int i = 0; i < lstSoldiers.Count; i++)
                        {
                            Soldier unit = lstSoldiers[i];
                            GameObject o = UnityEngine.Object.Instantiate(obj) as GameObject;
                            o.name = "Cli_onUnit_" + buff.id;
                            o.transform.parent = unit.trans;
                            o.transform.localPosition = Vector3.zero;

                            if (_lstObjsOnUnit == null)
                                _lstObjsOnUnit = new List<GameObject>();
                            _lstObjsOnUnit.Add(o);
                        }
                });
            }
        }
        else
        {
            DestoryOnUnit();
        }
    }

    public void Destroy() 
    {
        if (_obj != null)
            GameObject.Destroy(_obj);
        DestoryOnUnit();
    }

    private void DestoryOnUnit()
    {
        if (_lstObjsOnUnit != null) {
            for (int i = 0; i < _lstObjsOnUnit.Count; i++)
                GameObject.Destroy(_lstObjsOnUnit[i]);
            _lstObjsOnUnit.Clear();
        }
    }
}

public class GlobalBuffs
{
    /// <summary>
    /// Maps a grid index to the logic-side buffs on it; the index is the key and the list holds the
    /// buffs.
    /// </summary>
    protected Dictionary<int, List<Buff>> _dictBuffs = new Dictionary<int, List<Buff>>();
    public GlobalBuffs(){}
    public Dictionary<int, List<Buff>> dictBuffs
    {
        get { return _dictBuffs; }
    }

    /// <summary>
    /// An invalid buff is removed without advancing j, so the next buff slides into place and is
    /// still checked. Example: counters [1, 0] become [0] after one pass and become empty on the
    /// next pass. Keys whose lists empty out are collected and removed after the loop, because
    /// removing them during enumeration would break the enumerator.
    /// </summary>
    public void Run()
    {
        List<int> lstInvalid = new List<int>();
        var it = dictBuffs.GetEnumerator();
        while (it.MoveNext())
        {
            int j = 0;
            while (it.Current.Value != null && j < it.Current.Value.Count) {
                Buff buff = it.Current.Value[j];
                if (!buff.IsValid()) {
                    it.Current.Value.RemoveAt(j);
                    if (it.Current.Value.Count == 0)
                        lstInvalid.Add(it.Current.Key);
                }
                else {
                    if (buff.IsRunRound())
                        buff.roundCounter--;
                    j++;
                }
            }   
        }

        for (int i = 0; i < lstInvalid.Count; i++)
            dictBuffs.Remove(lstInvalid[i]);
    }

    /// <summary>
    /// Handles only ids whose trigger time is NormalAttack. On a known index, it replaces the first
    /// buff with the same effect type and returns the replacement; if none matches, it adds nothing
    /// and returns null. On a new index, it starts a list with the new buff.
    /// </summary>
    public Buff General(int idx, int id)
    {
        if (id > 0)
        {
            BuffTriTime tri = (BuffTriTime)int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][id.ToString()][Buff_Conf.time]);
            if (tri == BuffTriTime.NormalAttack)
            {
                if (dictBuffs.ContainsKey(idx))
                {
                    int type = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][id.ToString()][Buff_Conf.eff_type]);
                    var buffs = dictBuffs[idx];
                    for (int i = 0; i < buffs.Count; i++)
                    {
                        if (buffs[i].type == type) {
                            Buff buff = new Buff(id);
                            buffs[i] = buff;
                            return buff;
                        }
                    }
                }
                else
                {
                    Buff buff = new Buff(id);
                    dictBuffs[idx] = new List<Buff>();
                    dictBuffs[idx].Add(buff);
                    return buff;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Returns the stored list itself, so changes the caller makes show up here.
    /// </summary>
    public List<Buff> GetGlobalBuffsInIdx(int idx)
    {
        if (dictBuffs.ContainsKey(idx))
            return dictBuffs[idx];
        return null;
    }
}

/// <summary>
/// Scene-side counterpart of GlobalBuffs; its GameObject is also the parent of every grid effect
/// object.
/// </summary>
public class GlobalBuffsMono:MonoBehaviour
{
    protected Dictionary<int, List<CliGlobalBuff>> _dictBuffs = new Dictionary<int, List<CliGlobalBuff>>();
    public GlobalBuffsMono() { }

    protected static GlobalBuffsMono _instance = null;
    /// <summary>
    /// Creates a GameObject holding the component on first call.
    /// </summary>
    public static GlobalBuffsMono Instance()
    {
        if (_instance == null)
        {
            GameObject go = new GameObject("GlobalBuffsMono");
            _instance = go.AddComponent<GlobalBuffsMono>();
        }
        return _instance;
    }
    /// <summary>
    /// Uses the same removal pass as GlobalBuffs.Run, but each expired entry destroys its scene
    /// objects before it is dropped.
    /// </summary>
    public void Run()
    {
        List<int> lstInvalid = new List<int>();
        var it = _dictBuffs.GetEnumerator();
        while (it.MoveNext())
        {
            int j = 0;
            while (it.Current.Value != null && j < it.Current.Value.Count) {
                CliGlobalBuff buff = it.Current.Value[j];
                if (!buff.IsValid()) {
                    buff.Destroy();
                    it.Current.Value.RemoveAt(j);
                    if (it.Current.Value.Count == 0)
                        lstInvalid.Add(it.Current.Key);
                }
                else {
                    buff.Run();
                    j++;
                }
            }
        }

        for (int i = 0; i < lstInvalid.Count; i++)
            _dictBuffs.Remove(lstInvalid[i]);
    }

    /// <summary>
    /// Unlike GlobalBuffs.General, there is no trigger-time filter. Replacing a buff keeps the
    /// existing CliGlobalBuff and its effects and swaps only the Buff inside it. A new index
    /// creates the grid effect and shows effects on the unit found there.
    /// </summary>
    public void General(int idx, int id)
    {
        if (id > 0) {
            if (_dictBuffs.ContainsKey(idx)) {
                int type = int.Parse(GameConfig.GeneralConfig[ConfigTableName.Buff][id.ToString()][Buff_Conf.eff_type]);
                var cliBuffs = _dictBuffs[idx];
                for (int i = 0; i < cliBuffs.Count; i++) {
                    if (cliBuffs[i].buff.type == type) {
                        cliBuffs[i].buff = new Buff(id);
                        break;
                    }
                }
            }
            else {
                CliGlobalBuff cliBuff = new CliGlobalBuff(id, idx);
                _dictBuffs[idx] = new List<CliGlobalBuff>();
                _dictBuffs[idx].Add(cliBuff);

                // In report mode the lookup passes true to Get_ArmyUnitByIdx.
                bool over = IBtInitializer.IsReport() ? true : false;
                ArmyUnit unit = HubDataUtil.Get_ArmyUnitByIdx(idx, over);
                if (unit != null) {
                    cliBuff.ShowOnUnit(unit.behavior, true);
                }
            }
        }
    }

    /// <summary>
    /// True only for a non-null, non-empty list.
    /// </summary>
    public bool HasCliChildrenInGrid(int idx)
    {
        if (_dictBuffs.ContainsKey(idx))
            return _dictBuffs[idx] != null && _dictBuffs[idx].Count > 0;
        return false;
    }

    public List<CliGlobalBuff> GetCliChildrens(int idx)
    {
        if (HasCliChildrenInGrid(idx))
            return _dictBuffs[idx];
        return null;
    }

    void OnDestory()
    {
        _instance = null;
    }
}

public class NativeBuffFactory : BuffFactory
{
    public NativeBuffFactory() { }

    protected static NativeBuffFactory _instance = null;
    protected static NativeBuffFactory Ins()
    {
        if (_instance == null)
            _instance = new NativeBuffFactory();
        return _instance;
    }

    public static void UnloadNative()
    {
        _instance = null;
    }

    public static IBuff CreateNatvie(ArmyUnit unit, int id, int roundCounter = -2)
    {
        ComAttribute ca = unit.GetAttribute<ComAttribute>();
        FightAttribute fa = unit.GetAttribute<FightAttribute>();
        IBuff buff = Ins().Create(ca, fa, id, roundCounter);
        return buff;
    }

    /// <summary>
    /// Only the unit type named here changes anything, and the change goes to the logical
    /// field-of-view state, not to scene objects.
    /// </summary>
    protected override IBuff CreateAtkRanIncBuff(ComAttribute ca, FightAttribute fa, int id, int roundCounter)
    {
        IBuff buff = base.CreateAtkRanIncBuff(ca, fa, id, roundCounter);
        if (fa.armyType == CArmyType.Gongjianshou) {
            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(ca.clientID);
            if (unit != null && unit.behavior!=null) {
                bool bAlive = unit.IsDestroied() ? false : true;
                ISetter.Setter().Set_ArmyUnitFieldsofViewOnLogical(ca, fa, fa.curVision, bAlive);
            }
        }
        return buff;
    }
}
