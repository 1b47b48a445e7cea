/*
 * Spawns a new army unit on hex _idx with the given template, anger and AI flag. It then emits a
 * GenArmyCommand carrying the new unit's client ID, reported as produced by the defender side. No
 * command is made when _idx is -1 or unit creation returns null, and Clear runs in every case.
 */
using UnityEngine;

public class GenArmyBuilder : IBuildHandler, ICmdBuilder
{
    protected int _actorID;
    protected int _insID;
    protected int _objID;
    protected int _angerID;
    protected int _idx = -1;
    protected bool _bAI = true;

    public GenArmyBuilder() { }

    public void Set(int actorID, int insID, int objID, int angerID, int idx, bool isAI)
    {
        _actorID = actorID;
        _insID = insID;
        _objID = objID;
        _angerID = angerID;
        _idx = idx;
        _bAI = isAI;
    }

    public ICommand Build()
    {
        GenArmyCommand cmd = null;
        if (_idx != -1)
        {
            // The unit data starts with ID 0 and BelongType.Unknown; the client ID used below is
            // read back from the created unit.
            SUnitData unitData = new SUnitData(0, _objID, _idx, BelongType.Unknown, _bAI, _angerID, 0, SEState.SES_Normal);

            ArmyUnit unit = HubDataUtil.Create_ArmyUnit(unitData, 0);
            if(unit != null)
            {
                cmd = new GenArmyCommand(_actorID, unit.GetAttribute<ComAttribute>().clientID, _objID, _angerID, _idx, _bAI);
                cmd.CaculateDependID();
                OnBuildSuccess(cmd, CProducter.Defencer);
            }
        }

        Clear();

        return cmd;
    }

    public void Clear()
    {
        _actorID = 0;
        _insID = 0;
        _objID = 0;
        _angerID = 0;
        _idx = -1;
        _bAI = true;
    }
}
