/*
 * Describes a catapult attack on a sequence of targets: one actor, an action cost, the shot
 * position and a list of hits, with per-unit buffs from BuffCommand. Hits are plain AtomAttack
 * records written and read through SerializeUtil. GetArmyUnitIDInIdx finds which army unit was hit
 * at a given map index.
 */
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class CatapultAttackCommand : BuffCommand
{
    protected float mActionValue = 0;
    protected Vector3 mShotPosition = Vector3.zero;
    protected List<AtomAttack> lstAtomAttacks = new List<AtomAttack>();

    /// <summary>
    /// 投石机攻击一个目标序列
    /// </summary>
    /// <param name="actorID">投石机的id</param>
    /// <param name="actionCost">行动力消耗</param>
    /// <param name="shotPos">子弹释放的坐标点 告诉客户端在客户端 解决敌方几号原子攻击被触发 却没有找到对应的数据</param>
    /// <param name="lsAtomAttack">原子攻击，包含原子的idx debuffID,level,hurt,defNuqiVal, atkNuqiVal 等</param>
    public CatapultAttackCommand(int actorID, float actionCost, Vector3 shotPos, List<AtomAttack> lsAtomAttack)
        : base(actorID)
    {
        // Keeps the caller's list itself, not a copy, so later changes to that list show up in
        // this command.
        lstAtomAttacks = lsAtomAttack;
        mActionValue = actionCost;
        mShotPosition = shotPos;
        _type = CommandType.CatapultAttack_Command;
    }
    public CatapultAttackCommand(LitJson.JsonData data)
        : base(data)
    {
    }

    public List<AtomAttack> lstAtomAttack
    {
        get { return lstAtomAttacks; }
        set { lstAtomAttacks = value; }
    }

    /// <summary>
    /// Puts the actor first, then the client IDs of army-type hits with a positive ID, in list
    /// order.
    /// </summary>
    public override List<int> GetRelations()
    {
        _relations.Clear();
        _relations.Add(_actorID);
        if (lstAtomAttack != null)
        {
            for (int idx = 0; idx < lstAtomAttack.Count; ++idx)
            {
                AtomAttack atomAttack = lstAtomAttack[idx];
                if (atomAttack.clientID > 0 && atomAttack.type == editor_object_type.ARMY)
                {
                    _relations.Add(atomAttack.clientID);
                }
            }
        }
        return _relations;
    }

    /// <summary>
    /// Returns the client ID of the first army-type hit at that index with a non-zero ID, or 0 when
    /// none matches. For hits [index 2 non-army, index 2 army with ID 15], index 2 gives 15.
    /// </summary>
    public int GetArmyUnitIDInIdx(int idx)
    {
        for (int aa = 0; aa < lstAtomAttack.Count; ++aa)
        {
            AtomAttack atomAttack = lstAtomAttack[aa];
            if (atomAttack.idx == idx && atomAttack.type == editor_object_type.ARMY && atomAttack.clientID != 0)
            {
                return atomAttack.clientID;
            }
        }
        return 0;
    }

    public override bool IsToInNext()
    {
        return true;
    }
    public float actionCost
    {
        get { return mActionValue; }
        set { mActionValue = value; }
    }
    public Vector3 shotPos
    {
        get { return mShotPosition; }
        set { mShotPosition = value; }
    }

    /// <summary>
    /// Uses key l for the hits where Serialize uses ls, and writes no action cost or buffs.
    /// </summary>
    public override string DumpString()
    {
        LitJson.JsonData jsonData = new JsonData();
        jsonData["e"] = (int)type;
        jsonData["a"] = actorID;
        jsonData["l"] = SerializeUtil.ListtAtomAttacksToJsonData(lstAtomAttacks);
        jsonData["p"] = SerializeUtil.V3ToJsonData(shotPos);
        return jsonData.ToJson();
    }
    public override LitJson.JsonData Serialize()
    {
        LitJson.JsonData data = base.Serialize();
        data["c"] = (double)mActionValue;
        data["ls"] = SerializeUtil.ListtAtomAttacksToJsonData(lstAtomAttacks);
        data["p"] = SerializeUtil.V3ToJsonData(shotPos);
        data["db"] = SerializeBuff();
        return data;
    }

    public override void Deserialize(LitJson.JsonData data)
    {
        base.Deserialize(data);
        // c must be present. ls and p are read only when not null, and otherwise keep their
        // current values.
        mActionValue = float.Parse(data["c"].ToString());

        if (data["ls"] != null)
        {
            lstAtomAttacks = SerializeUtil.ToListErectAtomAttacks(data["ls"]);
        }
        if (data["p"] != null)
        {
            mShotPosition = SerializeUtil.ToVector3(data["p"]);
        }
    }
}
