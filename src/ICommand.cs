/*
 * Base for battle commands: each has an integer id, a type, an executed flag and a list of ids of
 * earlier commands it depends on, all round-tripped through LitJson. CaculateDependID fills that
 * list by asking subclasses for related actor ids and relation nodes. It then scans the
 * scheduler's current command list from newest to oldest, falling back to the executed list when
 * the first scan yields nothing. A result of 0 means no dependency was found, and AddDependID
 * drops it.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using System.Linq;
public class ICommand
{
    protected int _id;
    protected bool _bExecuted = false;
    protected List<int> _lstIdDepends = new List<int>();
    protected CommandType _type;

    public ICommand()
    {
        _id = XCommandBuilder.GeneralID();
    }

    /// <summary>
    /// Calls the virtual Deserialize, so a subclass override runs here, before the subclass
    /// constructor body.
    /// </summary>
    public ICommand(JsonData data)
    {
        Deserialize(data);
    }

    public int Id
    {
        get
        {
            return _id;
        }
    }

    public List<int> lstIdDepends
    {
        get
        {
            return _lstIdDepends;
        }
        set
        {
            _lstIdDepends = value;
        }
    }

    public CommandType type
    {
        get { return _type; }
    }

    public bool isExecuted
    {
        get { return _bExecuted; }
        set { _bExecuted = value; }
    }

    public virtual string DumpString()
    {
        return string.Empty;
    }

    public virtual JsonData Serialize()
    {
        JsonData data = new JsonData();
        data["oi"] = _id;
        data["e"] = (int)type;
        // ListToJsonData yields null for an empty list, which is why Deserialize accepts a missing
        // or null "di".
        data["di"] = SerializeUtil.ListToJsonData(lstIdDepends);
        return data;
    }

    public virtual void Deserialize(JsonData data)
    {
        _bExecuted = false;
        // Data without "oi" gets a fresh id from the builder instead of failing.
        if (((IDictionary)data).Contains("oi"))
        {
            _id = int.Parse(data["oi"].ToString());
        }
        else
        {
            _id = XCommandBuilder.GeneralID();
        }

        _type = (CommandType)(int.Parse(data["e"].ToString()));
        if (((IDictionary)data).Contains("di") && data["di"] != null)
        {
            // An array replaces the whole list as is; a single value goes through AddDependID, so
            // a zero, a negative id or a repeat is dropped.
            if (data["di"].IsArray)
            {
                lstIdDepends = SerializeUtil.ToList(data["di"]);
            }
            else
            {
                AddDependID(int.Parse(data["di"].ToString()));
            }
        }
    }

    public virtual List<int> GetRelations()
    {
        return null;
    }

    public virtual List<int> GetRelationsNodes()
    {
        return null;
    }

    /// <summary>
    /// With no relations, the actor id passed is 0, which CaculateRelationMul never matches, so
    /// only a RetrateBack or RoundReady marker can be found. With relations, there is one lookup
    /// per actor, followed by one node-based lookup.
    /// </summary>
    public virtual void CaculateDependID()
    {
        List<int> lstRelations = GetRelations();
        if (lstRelations == null || lstRelations.Count == 0)
        {
            AddDependID(GetDependCmdID(_id, 0));
        }
        else
        {
            for (int i = 0; i < lstRelations.Count; i++)
            {
                AddDependID(GetDependCmdID(_id, lstRelations[i]));
            }
            AddDependID(GetDepIdbyRelationNodes());
        }
    }

    protected void AddDependID(int id)
    {
        // 0 is the not-found result of the lookups, so non-positive ids and repeats are ignored.
        if (id <= 0 || lstIdDepends.Contains(id)){
            return;
        }
        lstIdDepends.Add(id);
    }

    //逆序查找
    protected int GetDependCmdID(long cmdID, int actorID, bool dependforce = false)
    {
        // The current list is searched first; the executed list is consulted only when that search
        // gives 0.
        int depOrderId = 0;
        List<ICommand> lstCmds = BattleController.Instance().commandScheduler.GetListCommands();
        if (lstCmds != null)
        {
            depOrderId = CalDepIdbyRelationsActors(actorID, lstCmds, cmdID, dependforce);
        }
        if (depOrderId == 0)
        {
            lstCmds = BattleController.Instance().commandScheduler.GetExecutedListCommands();
            depOrderId = CalDepIdbyRelationsActors(actorID, lstCmds, cmdID, dependforce);
        }
        return depOrderId;
    }

    protected int GetDepIdbyRelationNodes()
    {
        int depOrderId = 0;
        List<ICommand> lstCmds = BattleController.Instance().commandScheduler.GetListCommands();
        if (lstCmds != null)
        {
            depOrderId = CalDepIdbyRelationNodes(_id, GetRelationsNodes(), lstCmds);
        }

        if (depOrderId == 0)
        {
            lstCmds = BattleController.Instance().commandScheduler.GetExecutedListCommands();
            depOrderId = CalDepIdbyRelationNodes(_id, GetRelationsNodes(), lstCmds);
        }
        return depOrderId;
    }


    private int CalDepIdbyRelationsActors(int actorID, List<ICommand> lst, long cmdID, bool depend = false)
    {
        int depOrderId = 0;
        // With the force flag set, the search finds nothing and returns 0.
        if (depend)
        {
            return depOrderId;
        }
        else
        {
            for (int i = lst.Count - 1; i >= 0 && i < lst.Count; i--)
            {
                ICommand cmd = lst[i];
                if (cmd.Id == cmdID)
                {
                    continue;
                }

                if (cmd is ZentafenCommand)
                {
                    var dcmd = cmd as ZentafenCommand;
                    // Marker commands skip the actor match, and the checks below end the search at
                    // them and return their id. Example: scanning back over id 9 (unrelated), id 8
                    // (RoundReady) and id 7 (same actor) returns 8, not 7.
                    if (cmd.type != CommandType.RetrateBack_Command && cmd.type != CommandType.RoundReady_Command)
                    {
                        depOrderId = CaculateRelationMul(dcmd, actorID);
                    }

                    if (depOrderId != 0)
                    {
                        break;
                    }
                }

                if (cmd.type == CommandType.RetrateBack_Command)
                {
                    depOrderId = cmd.Id;
                    break;
                }

                if (cmd.type == CommandType.RoundReady_Command)
                {
                    depOrderId = cmd.Id;
                    break;
                }
            }
        }
        return depOrderId;
    }

    private int CaculateRelationMul(ZentafenCommand dcmd, int actorID)
    {
        int lastId = 0;
        List<int> listRelations = dcmd.GetRelations();
        if (actorID == 0 || listRelations == null)
        {
            return lastId;
        }
        if (listRelations.Contains(actorID))
        {
            lastId = dcmd.Id;
        }
        return lastId;
    }

    private int CalDepIdbyRelationNodes(int curId, List<int> relationNodes, List<ICommand> lstcmds)
    {
        if (lstcmds == null || lstcmds.Count == 0 || relationNodes == null || relationNodes.Count == 0)
        {
            return 0;
        }

        for (int i = lstcmds.Count - 1; i >= 0 && i < lstcmds.Count; i--)
        {
            ICommand cmd = lstcmds[i];
            List<int> cmdNodes = cmd.GetRelationsNodes();
            // Only commands with a smaller id and at least one node are candidates, and the newest
            // one sharing any node wins. Example: current id 12 with node 5 and a list ending in 9
            // with nodes {5}, then 10 with nodes {3}; scanning from the end skips 10 and returns
            // 9.
            if (cmd.Id >= curId || cmdNodes == null || cmdNodes.Count == 0)
            {
                continue;
            }
            for (int j = 0; j < relationNodes.Count; j++)
            {
                if (cmdNodes.Contains(relationNodes[j]))
                {
                    return cmd.Id;
                }
            }
        }

        return 0;
    }
}
