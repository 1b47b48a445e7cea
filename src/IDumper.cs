/*
 * Base dumper whose methods all do nothing, so a caller can hold any dumper and call it the same
 * way; BattleDumper overrides them to write records, while EmptyDumper keeps them as no-ops.
 */
using LitJson;

public class IDumper {
    protected string _path = string.Empty;
    public IDumper() { }

    /// <summary>
    /// DumpDataImporter compares lines against flagEnd to find where command records stop; both
    /// flags are static and writable, so changing them affects writing and reading alike.
    /// </summary>
    public static string flagStart = "begin";
    public static string flagEnd = "end";

    public virtual void Start() { }
    public virtual void DumpStartFlag() { }
    public virtual void DumpEndFlag() { }
    public virtual void DumpPlayerID(long playerID) { }
    public virtual void DumpReportId(long reportId) { }
    public virtual void DumpRandomSeed(int timeSeed) { }
    public virtual void DumpForces(attacker_forces forces) { }
    public virtual void DumpBattleMode(int battleMode) { }
    public virtual void DumpIslandData(Planet.WorldIslandData data) { }
    public virtual void DumpPVPDatas(pvp_battle_data obj) { }
    public virtual void DumpStrategyData() { }
    public virtual void DumpAdditionalData() { }
    public virtual void DumpCurrentRoundData(int roundIndex) { }
    public virtual void DumpCommand(ICommand commnad) { }
    public virtual void Log(ICommand command) {}
    public virtual ICommand CovertToComamnd(string strJson) {
        return null;
    }
}
