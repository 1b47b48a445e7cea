/*
 * Models a second-generation ballista attack: one shot with a direction and a locked direction, an
 * action cost, a random value, a list of hits, and per-unit buffs inherited from BuffCommand.
 * Ballista2AtomAttack extends the hit record with the target's next position index under key dp.
 * The command writes its hits with a private helper and reads them with ToListErectAtomAttacks, so
 * both directions use the subclass and keep dp.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

//原子攻击
public class Ballista2AtomAttack : AtomAttack
{
    /// <summary>
    /// -1 until set by the constructor or read from dp.
    /// </summary>
    public int defNexPosIdx = -1;
    /// <summary>
    /// 二代弩车原子攻击
    /// </summary>
    /// <param name="insID">攻击到的实体</param>
    /// <param name="idx">攻击到的Npc 的序号 以轨迹起始坐标为0</param>
    /// <param name="level">发动原子攻击时自身等级</param>
    public Ballista2AtomAttack(int insID, int unitInsID, int idx, int dNextPos, int level, editor_object_type type, int hurtVal = 0, float defNuqiVal = 0, float atkNuqiVal = 0)
        : base(insID, unitInsID, idx, level, type, hurtVal, defNuqiVal, atkNuqiVal)
    {
        defNexPosIdx = dNextPos;
    }
    /// <summary>
    /// The base constructor reads the shared keys first; after that, dp is required whenever data
    /// is not null.
    /// </summary>
    public Ballista2AtomAttack(LitJson.JsonData data) : base(data)
    {
        if (data != null)
        {
            defNexPosIdx = int.Parse(data["dp"].ToString());
        }
    }

    /// <summary>
    /// Repeats the base keys instead of calling the base method, so a key added to
    /// AtomAttack.ToJsonData must be added here too.
    /// </summary>
    public override LitJson.JsonData ToJsonData()
    {
        LitJson.JsonData data = new LitJson.JsonData();
        data["i"] = clientID;
        data["p"] = idx;       
		data["l"] = level;
        data["h"] = hurtVal;
        data["e"] = (int)type;
        data["ui"] = armyClientID;
        data["dn"] = (double)defNuqiVal;
        data["an"] = (double)atkNuqiVal;
        data["dp"] = defNexPosIdx;
        return data;
    }
}

//二代弩车攻击命令
public class Ballista2AttackCommand : BuffCommand
{
    protected float _randomVal = 0;
    protected float _actionVal = 0;
    protected Vector3 _direction = Vector3.zero;
    protected Vector3 _lockAttackDir = Vector3.zero;

    //原子攻击集合
    protected List<Ballista2AtomAttack> _lstAtomTarget = new List<Ballista2AtomAttack>();

    /// <summary>
    /// 二代弩车发射指令
    /// 二代弩车是一次发出的攻击
    /// </summary>
    /// <param name="unitID">二代弩车ID</param>
    /// <param name="direction">方向 </param>
    /// <param name="lockDir">锁方向 </param>
    /// <param name="action">行动力消耗</param>
    /// <param name="randomVal">随机值</param>
    public Ballista2AttackCommand(int unitID, Vector3 direction, Vector3 lockDir, float action, float randomVal)
        : base(unitID)
    {
        // Values are set through the properties. The actor ID goes to the base, and the buff map
        // starts empty.
        this.direction = direction;
        lockAttackDir = lockDir;
        acionVal = action;
        this.randomVal = randomVal;
        _type = CommandType.Ballisa2Attack_Command;
    }

    public Ballista2AttackCommand(LitJson.JsonData data)
        : base(data)
    {
    }

    public float randomVal
    {
        get { return _randomVal; }
        set { _randomVal = value; }
    }
    public float acionVal
    {
        get { return _actionVal; }
        set { _actionVal = value; }
    }
    public Vector3 direction
    {
        get { return _direction; }
        set { _direction = value; }
    }

    public Vector3 lockAttackDir
    {
        get { return _lockAttackDir; }
        set { _lockAttackDir = value; }
    }

    public List<Ballista2AtomAttack> lstAtomTarget
    {
        get { return _lstAtomTarget; }
        set { _lstAtomTarget = value; }
    }
    public override bool IsToInNext()
    {
        return true;
    }
    /// <summary>
    /// Leaves out the action cost and buffs that Serialize writes; neither method here writes
    /// randomVal.
    /// </summary>
    public override string DumpString()
    {
        LitJson.JsonData jsonData = new JsonData();
        jsonData["e"] = (int)type;
        jsonData["a"] = actorID;
        jsonData["ls"] = ListtAtomAttacksToJsonData(lstAtomTarget);
        jsonData["d"] = SerializeUtil.V3ToJsonData(direction);
        jsonData["lo"] = SerializeUtil.V3ToJsonData(lockAttackDir);
        return jsonData.ToJson();
    }

    public override LitJson.JsonData Serialize()
    {
        LitJson.JsonData data = base.Serialize();
        data["c"] = (double)acionVal;
        data["ls"] = ListtAtomAttacksToJsonData(lstAtomTarget);
        data["d"] = SerializeUtil.V3ToJsonData(direction);
        data["lo"] = SerializeUtil.V3ToJsonData(lockAttackDir);
        data["db"] = SerializeBuff();
        return data;
    }

    public override void Deserialize(LitJson.JsonData data)
    {
        base.Deserialize(data);
        // c must be present. ls, d and lo are read only when not null, and otherwise keep their
        // current values.
        acionVal = float.Parse(data["c"].ToString());

        if (data["ls"] != null)
        {
            lstAtomTarget = ToListErectAtomAttacks(data["ls"]);
        }
        if (data["d"] != null)
        {
            LitJson.JsonData directionData = data["d"];
            direction = SerializeUtil.ToVector3(directionData);
        }
        if (data["lo"] != null)
        {
            LitJson.JsonData lockDirectionData = data["lo"];
            lockAttackDir = SerializeUtil.ToVector3(lockDirectionData);
        }
    }
    /// <summary>
    /// Returns null for a null or empty list, so Serialize stores ls as JSON null, Deserialize
    /// skips it and the empty starting list stays. ToJsonData is virtual, so each item also writes
    /// its dp field.
    /// </summary>
    private LitJson.JsonData ListtAtomAttacksToJsonData(List<Ballista2AtomAttack> lstAtomTarget)
    {
        LitJson.JsonData data = null;
        if (lstAtomTarget != null && lstAtomTarget.Count > 0)
        {
            data = new LitJson.JsonData();
            for (var idx = 0; idx < lstAtomTarget.Count; idx++)
            {
                AtomAttack target = lstAtomTarget[idx];
                data.Add(target.ToJsonData());
            }
        }
        return data;
    }

    /// <summary>
    /// Builds one Ballista2AtomAttack per array element. Null input gives an empty list, never
    /// null.
    /// </summary>
    public static List<Ballista2AtomAttack> ToListErectAtomAttacks(LitJson.JsonData data)
    {
        List<Ballista2AtomAttack> outputList = new List<Ballista2AtomAttack>();
        if (data != null)
        {
            for (int idx = 0; idx < data.Count; idx++)
            {
                outputList.Add(new Ballista2AtomAttack(data[idx]));
            }
        }
        return outputList;
    }

    /// <summary>
    /// Rebuilds the shared relation list: the actor first, then each army-type hit with a positive
    /// client ID, in list order; duplicates are kept.
    /// </summary>
    public override List<int> GetRelations()
    {
        _relations.Clear();
        _relations.Add(_actorID);
        if (lstAtomTarget != null)
        {
            for (int idx = 0; idx < lstAtomTarget.Count; ++idx)
            {
                AtomAttack atomAttack = lstAtomTarget[idx];
                if (atomAttack.clientID > 0 && atomAttack.type == editor_object_type.ARMY)
                {
                    _relations.Add(atomAttack.clientID);                    
                }
            }
        }        
        return _relations;
    }
}
