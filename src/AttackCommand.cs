/*
 * Describes one unit-on-unit attack. It holds the attacker, the defender, a random factor and a
 * manual flag, plus results set later: hurt values, Nuqi gains, action cost, assist attackers,
 * path, area data, global buff and cooldown limits. Results go in through setters and
 * SetAssistAttackersList, leave through Serialize and come back through Deserialize under the same
 * short keys. DumpString writes a smaller summary. GetRelations rebuilds the shared relation list
 * from the attacker, defender, assisters and active area units on each call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;


public class AttackCommand : BuffCommand
{
    protected bool bManual = false;
    protected int mDefencerID = 0;

    protected int mseflHurtValue = 0;		//需要同步的结果
    protected int mdefHurtValue = 0;		//需要同步的结果

    protected float mActionCost = 0f;

    // 搞肾相关数值
    protected float atkNuqiAdditional = 0f;
    protected float defNuqiAdditional = 0f;
    protected float fRandom = 0f;

    protected int _globalBuff = 0;

    
    /// <summary>
    /// Parallel to lstAssistNuqi: SetAssistAttackersList fills both in one loop, so index i of each
    /// list belongs to the same assister.
    /// </summary>
    protected List<int> assistAttackerList;
    protected List<float> lstAssistNuqi;
    protected List<int> mPathList;
    protected AoeData _aoeData;
    /// <summary>
    /// 记录进入下一个回合之后的最大冷却，基础动态信息集合
    /// 四个信息分别是攻击方的主技能 和 副技能 的最大冷却
    /// 受击方的主技能和副技能的最大冷却
    /// </summary>
    protected List<int> _lstLimitRounds = new List<int> { 0, 0, 0, 0 };



    /// <summary>
    /// 普通攻击的命令
    /// </summary>
    /// <param name="executorID">执行攻击的英雄ID</param>
    /// <param name="defencerID">被攻击的英雄ID</param>
    /// <param name="fRandomValue">英雄的随机数</param>
    /// <param name="bManual">标记是否是手动，如果是手动 则需要先扣除英雄的怒气</param>
    public AttackCommand(int executorID, int defencerID, float fRandomValue, bool bManual) 
        : base(executorID)
    {
        _type = CommandType.NormalAttack_Command;
        mDefencerID = defencerID;
        this.bManual = bManual;
        // Both 0 and -0 compare equal to -0f. A zero argument therefore draws a new value from
        // IRandomUtil.Range(0, 1), and any other value is stored as given.
        if (fRandomValue == -0f)
        {
            fRandom = IRandomUtil.Range(0f, 1f);
        }
        else
        {
            fRandom = fRandomValue;
        }
    }
    public AttackCommand(LitJson.JsonData data):base(data)
    {
    }

    /// <summary>
    /// Clears and refills the inherited _relations list on every call and returns that same list,
    /// so a result kept from an earlier call changes on the next one. The order is attacker,
    /// defender, assisters, then active area units, and nothing is deduplicated.
    /// </summary>
    public override List<int> GetRelations()
    {
        _relations.Clear();
        _relations.Add(actorID);
        _relations.Add(defencerID);

        if (assistAttackerList != null)
        {
            _relations.AddRange(assistAttackerList);
        }
        if (_aoeData != null)
        {
            _relations.AddRange(_aoeData.GetActiveUnits());
        }
        return _relations;
    }

	
    public float atkNuqiVal
    {
        get { return atkNuqiAdditional; }
        set { atkNuqiAdditional = value; }
    }
    public float defNuqiVal
    {
        get { return defNuqiAdditional; }
        set { defNuqiAdditional = value; }
    }

    public List<float> lstAssistNuqiVals
    {
        get { return lstAssistNuqi; }
        set { lstAssistNuqi = value; }
    }
    /// <summary>
    /// 获取到进入到下一个回合那一刻起始 冷却状态
    /// </summary>
    public List<int> lstLimitRoundsCD
    {
        get { return _lstLimitRounds; }
    }
	
    public float randomValue
    {
        get
        {
            return fRandom;
        }
    }
	
    public int defencerID
    {
        get { return mDefencerID; }
    }

    public float actionCost
    {
        get { return mActionCost; }
        set { mActionCost = value; }
    }

    public int defHurtValue
    {
        get { return mdefHurtValue; }
        set { mdefHurtValue = value; }
    }

    /// <summary>
    /// 自伤
    /// </summary>
    public int selfHurtValue
    {
        get { return mseflHurtValue; }
        set { mseflHurtValue = value; }
    }

    public AoeData aoeData
    {
        get { return _aoeData; }
        set { _aoeData = value; }
    }

    public bool IsAoeValid()
    {
        return !(_aoeData == null);
    }

    /// <summary>
    /// For each assister in list order, gets a value from Caculator.CaculatePincer, applies it to
    /// the unit with UpdateNuqiVal and appends it to lstAssistNuqi. It also stores the unit's
    /// nuQiSkill buffs in the buff map under its client ID. A null argument keeps the earlier
    /// lists, and a non-null one replaces them.
    /// </summary>
    public void SetAssistAttackersList(List<int> assisters)
    {
        if (assisters != null)
        {

            lstAssistNuqi = new List<float>();

            // Copies the argument, so later changes to the caller's list do not reach this
            // command.
            assistAttackerList = new List<int>(assisters.ToArray());            
            for (int idx = 0; idx < assistAttackerList.Count; idx++)
            {
                int clientID = assistAttackerList[idx];                                
                ArmyUnit assister = HubDataUtil.Get_ArmyUnit(clientID);
                float fNuqi = Caculator.CaculatePincer(assister);
                assister.UpdateNuqiVal(fNuqi);
                lstAssistNuqi.Add(fNuqi);
                _dictBuffs[clientID] = assister.nuQiSkill.GetBuffs();
            }            
        }
    }

    public List<int> assistersList
    {
        get { return assistAttackerList; }
    }

    /// <summary>
    /// A null path is ignored and any earlier path is kept; otherwise a copy is stored.
    /// </summary>
    public void SetPathList(List<int> path)
    {
        if (path == null)
        {
            return;
        }
        mPathList = new List<int>(path.ToArray());
    }
    public List<int> pathList
    {
        get { return mPathList; }
    }

    public int globalBuff
    {
        get { return _globalBuff; }
        set { _globalBuff = value; }
    }

    public override bool IsToInNext()
    {
        return true;
    }

    /// <summary>
    /// Unlike Serialize, this writes the random value and the manual flag, and it leaves out all
    /// results and buffs.
    /// </summary>
    public override string DumpString()
    {
        LitJson.JsonData jsonData = new JsonData();
        jsonData["e"] = (int)_type;
        jsonData["a"] = actorID;
        jsonData["d"] = defencerID;
        // LitJson's JsonData has no float conversion, so floats are widened to double here and
        // read back with float.Parse.
        jsonData["r"] = (double)randomValue;
        jsonData["y"] = bManual;
        return jsonData.ToJson();
    }

    /// <summary>
    /// Keys here must match Deserialize.
    /// </summary>
    public override LitJson.JsonData Serialize()
    {
        LitJson.JsonData data = base.Serialize();       
        data["d"] = defencerID;
        data["c"] = (double)actionCost;
        data["an"] = (double)atkNuqiAdditional;
        data["dn"] = (double)defNuqiAdditional;
        data["pn"] = SerializeUtil.ListFToJsonData(lstAssistNuqi);
        data["sh"] = mseflHurtValue;
        data["dh"] = mdefHurtValue;
        data["l"] = SerializeUtil.ListToJsonData(assistAttackerList);
        data["p"] = SerializeUtil.ListToJsonData(mPathList);
        data["db"] = SerializeBuff();
        // A missing area record is written as JSON null, which Deserialize turns back into a null
        // _aoeData.
        data["aoe"] = (_aoeData != null) ? _aoeData.Serialize() : null;
        data["b"] = _globalBuff;
        data["lr"] = SerializeUtil.ListToJsonData(_lstLimitRounds);
        return data;       
    }

    public override void Deserialize(LitJson.JsonData data)
    {
        base.Deserialize(data);
        // Keys d, c, sh, dh, an, dn, pn, l and p are read without a Contains check, so they must
        // be present. Only aoe, b and lr are optional, and an absent one leaves its field as it
        // was.
        mDefencerID = int.Parse(data["d"].ToString());
        mActionCost = float.Parse(data["c"].ToString());
        mseflHurtValue = int.Parse(data["sh"].ToString());
        mdefHurtValue = int.Parse(data["dh"].ToString());
        atkNuqiAdditional = float.Parse(data["an"].ToString());
        defNuqiAdditional = float.Parse(data["dn"].ToString());

        if (data.Contains("aoe"))
        {
            _aoeData = (data["aoe"] != null) ? new AoeData(data["aoe"]) : null;
        }

        if (data.Contains("b"))
        {
            _globalBuff = int.Parse(data["b"].ToString());
        }
        if (data.Contains("lr") && data["lr"] != null)
        {
            // Replaces the four-slot default with whatever list the data holds, so its length
            // follows the data.
            _lstLimitRounds = SerializeUtil.ToList(data["lr"]);
        }

        if(data["pn"] != null)
        {
            lstAssistNuqi = SerializeUtil.ToListF(data["pn"]);
        }

        // Appends each ID and creates the list only on the first element, so an empty array leaves
        // the list as it was (null on a fresh instance).
        if (data["l"] != null)
        {
            LitJson.JsonData dataList = data["l"];
            for (int idx = 0; idx < dataList.Count; idx++)
            {
                if (assistAttackerList == null)
                {
                    assistAttackerList = new List<int>();
                }
                int iSkillID = int.Parse(dataList[idx].ToString());
                assistAttackerList.Add(iSkillID);
            }
        }

        if (data["p"] != null)
        {
            LitJson.JsonData pathList = data["p"];
            for (int idx = 0; idx < pathList.Count; idx++)
            {
                if (mPathList == null)
                {
                    mPathList = new List<int>();
                }
                int iSkillID = int.Parse(pathList[idx].ToString());
                mPathList.Add(iSkillID);
            }
         }
    }
}
