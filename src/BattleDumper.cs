/// <summary>
/// Writes a battle's setup and command stream to the dump file at the path chosen in Start, one
/// JSON record per call, each appended to that file. Start must run first, because it sets _path
/// and writes the start flag. The setup records then have to come in the order DumpDataImporter
/// reads them back: player id, report id, seed, forces, battle mode, island, PVP data, tactics,
/// then additional data. After that, command records and round markers interleave until DumpEndFlag
/// closes the stream, with Log as the filtered way in for commands.
/// </summary>
public class BattleDumper : IDumper {
    public BattleDumper() : base() { }

    public override void Start() {
        _path = IBtInitializer.GetDumpPath(true);
        DumpStartFlag();
    }
    public override void DumpStartFlag() {
        FileHelper.WriteStream(_path, flagStart, true);
    }
    public override void DumpEndFlag() {
        FileHelper.WriteStream(_path, flagEnd, true);
    }
    public override void DumpPlayerID(long playerID) {
        LitJson.JsonData jsonData = new LitJson.JsonData();
        jsonData["pid"] = playerID;
        FileHelper.WriteStream(_path, jsonData.ToJson(), true);
    }
    public override void DumpReportId(long reportId) {
        LitJson.JsonData jsonData = new LitJson.JsonData();
        jsonData["id"] = reportId;
        FileHelper.WriteStream(_path, jsonData.ToJson(), true);
    }
    public override void DumpRandomSeed(int timeSeed) {
        base.DumpRandomSeed(timeSeed);
        LitJson.JsonData jsonData = new LitJson.JsonData();
        jsonData["seed"] = timeSeed;
        FileHelper.WriteStream(_path, jsonData.ToJson(), true);
    }
    public override void DumpForces(attacker_forces af) {
        base.DumpForces(af);
        LitJson.JsonData jsonData = new LitJson.JsonData();
        // The af object written here is read back by DumpDataImporter through its of, mf and sf
        // keys.
        jsonData["af"] = TransSerializeUtil.SerializeToAttackerForce(af);
        FileHelper.WriteStream(_path, jsonData.ToJson(), true);
    }
    public override void DumpBattleMode(int battleMode) {
        LitJson.JsonData jsonData = new LitJson.JsonData();
        jsonData["bty"] = battleMode;
        FileHelper.WriteStream(_path, jsonData.ToJson(), true);
    }
    public override void DumpIslandData(Planet.WorldIslandData isData) {
        // The serialized island carries b for the battle type and i for the island fields, and
        // ParseIslandInfo reads both from this same line.
        LitJson.JsonData jData = TransSerializeUtil.SerializeToWorldIsland(isData);
        FileHelper.WriteStream(_path, jData.ToJson(), true);
    }
    public override void DumpPVPDatas(pvp_battle_data obj) {
        // The importer reads a PVP line only when battle mode is 1 or 2, so this test has to pick
        // out the same battles, or every later setup line is read one slot off.
        if (PlaneHexMap.WorldBattle.GetInstance().IsBattlePvp()
            || PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Enemy_type == enemy_type.ResourcePoint) {
            LitJson.JsonData jData = TransSerializeUtil.SerializeToPVP(obj);
            FileHelper.WriteStream(_path, jData.ToJson(), true);
        }
    }
    public override void DumpStrategyData() {
        LitJson.JsonData jData = BattlePrevData.TacticstoJsonData();
        FileHelper.WriteStream(_path, jData.ToJson(), true);
    }
    public override void DumpAdditionalData() {
        LitJson.JsonData jData = BattlePrevData.AdditionalToJsonData();
        FileHelper.WriteStream(_path, jData.ToJson(), true);
    }
    public override void DumpCommand(ICommand commnad) {
        string strData = commnad.DumpString();
        FileHelper.WriteStream(_path, strData, true);
    }
    public override void DumpCurrentRoundData(int roundIndex) {
        LitJson.JsonData jData = new LitJson.JsonData();
        // A ridx record marks a round boundary; the importer uses it only to split command lines
        // into per-round groups, never for its value.
        jData["ridx"] = roundIndex;
        FileHelper.WriteStream(_path, jData.ToJson(), true);
    }

    public override void Log(ICommand command) {
        // Commands from units whose belongType is Succor are left out of the dump; a
        // ZentafenCommand whose actor is not found is still written.
        if (command is ZentafenCommand) {
            ZentafenCommand zentafenCommand = (ZentafenCommand)command;
            ArmyUnit unit = HubDataUtil.Get_ArmyUnit(zentafenCommand.actorID);
            if (unit != null && unit.GetAttribute<FightAttribute>().belongType == BelongType.Succor) {
                return;
            }
        }
        DumpCommand(command);
    }
}
