/*
 * AtomAttack is one hit on one target: the hit object's ID, an army client ID, a map index, a
 * level, the damage and the Nuqi for each side. ToJsonData and the JSON constructor share its
 * short keys. BallisaAttackCommand gathers these hits with direction vectors, an action cost, a
 * random factor and the attacker's Nuqi, and writes and reads them through SerializeUtil.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;


public class AtomAttack
{
    public int clientID;
    //the index of battle map belongs to the object
    public int idx;
    public int armyClientID;

    //debug实数值 为了能够跟服务器做比较，所以发送到服务器
    public int level;
    public int hurtVal = 0;

    // 怒气相关
    public float defNuqiVal = 0f;
    public float atkNuqiVal = 0f;
    public editor_object_type type;
        /// <summary>
        /// 原子攻击
        /// </summary>
        /// <param name="insID">攻击到一个ID</param>
        /// <param name="idx">在我方视野中 被攻击到的Npc的序号</param>
        /// <param name="level">发动原子攻击时自身角色的等级</param>
        /// <param name="defNuqiVal">防守者获取的怒气值</param>
        /// <param name="atkNuqiVal">攻击方获得怒气值</param>
    public AtomAttack(int insID, int unitInsID, int idx, int level, editor_object_type type, int hurtVal = 0, float defNuqiVal = 0, float atkNuqiVal = 0)
    {
        clientID = insID;
        armyClientID = unitInsID;
        this.type = type;
        this.idx = idx;
        this.level = level;
        this.hurtVal = hurtVal;
        this.defNuqiVal = defNuqiVal;
        this.atkNuqiVal = atkNuqiVal;
}
	
    public AtomAttack(LitJson.JsonData data)
    {
        // A null argument leaves every field at its default.
        if (data != null)
        {
            clientID = int.Parse(data["i"].ToString());
            armyClientID = int.Parse(data["ui"].ToString());
            idx = int.Parse(data["p"].ToString());

            level = int.Parse(data["l"].ToString());
            hurtVal = int.Parse(data["h"].ToString());
            type = (editor_object_type)int.Parse(data["e"].ToString());

            defNuqiVal = float.Parse(data["dn"].ToString());
            atkNuqiVal = float.Parse(data["an"].ToString());
        }
    }

    public virtual LitJson.JsonData ToJsonData()
    {
        LitJson.JsonData data = new LitJson.JsonData();
        data["i"] = clientID;
        data["p"] = idx;
        data["l"] = level;
        data["h"] = hurtVal;
        data["e"] = (int)type;
        data["ui"] = armyClientID;

        // LitJson's JsonData has no float conversion, so Nuqi values are widened to double and
        // read back with float.Parse.
        data["dn"] = (double)defNuqiVal;
        data["an"] = (double)atkNuqiVal;
        return data;
    }
}

public class BallisaAttackCommand : ZentafenCommand
{
    public float fRandom = 0;
    public float actionCost = 0f;

    //方向坐标
    public List<Vector3> lstDirectors = null;

    //原子攻击集合
    public List<AtomAttack> lstAtomTarget = new List<AtomAttack>();

    //攻击方怒气值
    public float mNuqiVal = 0f;

    /// <summary>
    /// 弩车攻击 指令
    /// </summary>
    /// <param name="unitID">攻击方</param>
    /// <param name="lstAtom">防守方原子攻击集合</param>
    /// <param name="lstDirectors">方向集合</param>
    /// <param name="actionCost">行动力消耗</param>
    /// <param name="randomVal">随机因子</param>
    public BallisaAttackCommand(int unitID, List<AtomAttack> lstAtom, List<Vector3> lstDirectors, float actionCost, float randomVal, float atkNuqiVal)
        : base(unitID)
    {
        // Both lists are copied only when non-empty. A null or empty target list keeps the initial
        // empty list, and a null or empty direction list leaves lstDirectors null.
        if (lstAtom != null && lstAtom.Count > 0)
        {
            lstAtomTarget = new List<AtomAttack>(lstAtom.ToArray());
        }

        if (lstDirectors != null && lstDirectors.Count > 0)
        {
            this.lstDirectors = new List<Vector3>(lstDirectors.ToArray());
        }
        this.actionCost = actionCost;
        this.fRandom = randomVal;
        this.mNuqiVal = atkNuqiVal;
        _type = CommandType.BallisaAttack_Command;
    }
    public BallisaAttackCommand(LitJson.JsonData data)
        : base(data)
    {
    }

    /// <summary>
    /// Returns only the client IDs of army-type hits, in list order. The attacker is not added, and
    /// no check for a zero ID is made.
    /// </summary>
    public override List<int> GetRelations()
    {
        _relations.Clear();
        for (int idx = 0; idx < lstAtomTarget.Count; ++idx)
        {
            AtomAttack atomAttack = lstAtomTarget[idx];
            if (atomAttack.type == editor_object_type.ARMY)
            {
                _relations.Add(atomAttack.clientID);
            }
        }
        return _relations;
    }

    public override bool IsToInNext()
    {
        return true;
    }

    /// <summary>
    /// Writes the same Nuqi, atom and direction keys as Serialize, but not the action cost; neither
    /// method here writes fRandom.
    /// </summary>
    public override string DumpString()
    {
        LitJson.JsonData jsonData = new JsonData();
        jsonData["e"] = (int)type;
        jsonData["a"] = actorID;
        jsonData["n"] = (double)mNuqiVal;
        jsonData["ls"] = SerializeUtil.ListtAtomAttacksToJsonData(lstAtomTarget);
        jsonData["ld"] = SerializeUtil.ListToJsonData(lstDirectors);
        return jsonData.ToJson();
    }

    public override LitJson.JsonData Serialize()
    {
        LitJson.JsonData data = base.Serialize();
        data["c"] = (double)actionCost;
        data["n"] = (double)mNuqiVal;
        data["ls"] = SerializeUtil.ListtAtomAttacksToJsonData(lstAtomTarget);
        data["ld"] = SerializeUtil.ListToJsonData(lstDirectors);
        return data;
    }

    /// <summary>
    /// c and n must be present. ls and ld are skipped when null, which keeps the empty target list
    /// and null directions of a fresh instance.
    /// </summary>
    public override void Deserialize(LitJson.JsonData data)
    {
        base.Deserialize(data);
        actionCost = float.Parse(data["c"].ToString());
        mNuqiVal = float.Parse(data["n"].ToString());
        if (data["ls"] != null)
        {
            lstAtomTarget = SerializeUtil.ToListErectAtomAttacks(data["ls"]);
        }
        if (data["ld"] != null)
        {
            LitJson.JsonData writeActions = data["ld"];
            lstDirectors = SerializeUtil.ToListVector3(writeActions);
        }       
    }
}
