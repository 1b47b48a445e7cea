/// <summary>
/// Reads a battle from report data held in the BattleReport singleton. DoImport clears that
/// singleton and fills it from ReportParserUtil's data through ReportCmdConvert, and the getters
/// then read from it, so their values depend on DoImport having run. GetReportID is not overridden
/// and stays -1.
/// </summary>
public class ReportDataImporter : IDataImporter {
    public ReportDataImporter() : base() {
        _path = IBtInitializer.GetReportPath(false);
        _dataConvert = new ReportCmdConvert();
    }
    public override void DoImport() {
        base.DoImport();
        Parser();
    }
    public override int GetRandomSeed() {
        return BattleReport.Instance().RandomSeed();
    }
    public override int GetBattleMode() {
        return BattleReport.Instance().BattleMode();
    }
    public override pvp_battle_data GetPVPData() {
        return BattleReport.Instance().Data().pvp_objs;
    }
    public override Planet.WorldIslandData GetWorldIslandData() {
        return BattleReport.Instance().Data().island;
    }
    public override attacker_forces GetAttackerForces() {
        return BattleReport.Instance().Data().forces;
    }

    private void Parser() {
        string reportData = ReportParserUtil.GetData();
        BattleReport.Instance().Clear();
        DataTransUtil.ReportToObject(reportData, (ReportCmdConvert)_dataConvert);
    }
}
