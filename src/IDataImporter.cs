/*
 * Base for battle data sources: holds the converter and source path, and returns neutral values
 * (-1 for seed and report id, 0 for battle mode, null otherwise) until a subclass overrides a
 * getter.
 */
using System.Collections.Generic;

public class IDataImporter {
    protected IDataConvert _dataConvert = null;
    protected string _path = string.Empty;

    public IDataImporter() { }

    public virtual void DoImport() {

    }
    public string Path() {
        return _path;
    }
    public virtual void SetPath() {

    }
    public virtual IDataConvert GetDataCovert() {
        return _dataConvert;
    }
    public virtual int GetRandomSeed() {
        return -1;
    }
    /// <summary>
    /// Not virtual, so subclasses cannot override it, and it returns null.
    /// </summary>
    public PlaneHexMap.WorldBattle GetWorldBattle() {
        return null;
    }
    public virtual long GetReportID() {
        return -1;
    }
    public virtual int GetBattleMode() {
        return 0;
    }
    public virtual attacker_forces GetAttackerForces() {
        return null;
    }
    public virtual pvp_battle_data GetPVPData() {
        return null;
    }
    public virtual Planet.WorldIslandData GetWorldIslandData() {
        return null;
    }
    public virtual List<ICommand> GetListCommands() {
        return null;
    }
}
