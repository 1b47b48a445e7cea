/*
 * Loads a battle dump written by BattleDumper. DoImport reads the whole file as lines, and
 * ParseDumpData walks them with one shared index; each setup parser consumes one line and advances
 * it. Parsed setup values are kept in fields and returned by the getters. Tactics and additional
 * data go into BattlePrevData, and the remaining command lines are grouped by round and queued on
 * the scheduler. The line order is fixed, so any change to what BattleDumper writes must be
 * mirrored here.
 */
using System.Collections.Generic;
using Elements.Battle;

public class DumpDataImporter : IDataImporter {
    protected long _playerID = 0;
    protected long _reportID = 0;
    protected int _randomSeed = 0;
    protected int _battleMode = 0;
    protected Planet.WorldIslandData _islandData;
    protected pvp_battle_data _pvpDatas;
    protected attacker_forces _attackerForces;

    public DumpDataImporter() : base() {
        // With DumpCmdConvert as the converter, commands from this source are rebuilt through
        // XCommandBuilder instead of being returned.
        _dataConvert = new DumpCmdConvert();
        _path = IBtInitializer.GetDumpPath(false);
    }
    /// <summary>
    /// Lets the caller read a dump from any file instead of the default dump path.
    /// </summary>
    public DumpDataImporter(string path) : base() {
        _dataConvert = new DumpCmdConvert();
        _path = path;
    }
    public override void DoImport() {
        base.DoImport();
        ParseDumpData(FileHelper.ReadLinesStream(Path()));
    }
    protected void ParseDumpData(string[] linesData) {
        int index = 1;
        ParsePlayerID(linesData, ref index);
        ParseReportID(linesData, ref index);
        ParseRanomSeed(linesData, ref index);
        ParseAttackerForces(linesData, ref index);
        ParseBattleMode(linesData, ref index);
        ParseIslandInfo(linesData, ref index);
        ParsePVPDatas(linesData, ref index);
        ParseStrategyData(linesData, ref index);
        ParseAdditionalData(linesData, ref index);
        ParseDumpNodesInfo(linesData, ref index);
    }
    protected void ParsePlayerID(string[] linesData, ref int iIndex) {
        string lineData = linesData[iIndex];
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(lineData);
        _playerID = long.Parse(jsonData["pid"].ToString());
        ++iIndex;
    }
    protected void ParseReportID(string[] linesData, ref int iIndex) {
        string lineData = linesData[iIndex];
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(lineData);
        _reportID = long.Parse(jsonData["id"].ToString());
        ++iIndex;
    }
    protected virtual void ParseRanomSeed(string[] linesData, ref int iIndex) {
        string lineData = linesData[iIndex];
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(lineData);
        _randomSeed = int.Parse(jsonData["seed"].ToString());
        ++iIndex;
    }
    /// <summary>
    /// Forces use the keys of, mf and sf under af, and each list goes through
    /// TransParserUtil.ParseListForces, which gives an empty list for a null value.
    /// </summary>
    protected virtual void ParseAttackerForces(string[] linesData, ref int iIndex) {
        string lineData = linesData[iIndex];
        LitJson.JsonData jData = LitJson.JsonMapper.ToObject(lineData);
        LitJson.JsonData jOfData = jData["af"]["of"];
        LitJson.JsonData jMfData = jData["af"]["mf"];
        LitJson.JsonData jSfData = jData["af"]["sf"];
        _attackerForces = new attacker_forces();
        _attackerForces.Own_forces = TransParserUtil.ParseListForces(jOfData);
        _attackerForces.Mercenaries = TransParserUtil.ParseListForces(jMfData);
        _attackerForces.Support = TransParserUtil.ParseListForces(jSfData);
        ++iIndex;
    }
    protected virtual void ParseBattleMode(string[] linesData, ref int iIndex) {
        string lineData = linesData[iIndex];
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(lineData);
        _battleMode = int.Parse(jsonData["bty"].ToString());
        ++iIndex;
    }
    protected virtual void ParseIslandInfo(string[] linesData, ref int iIndex) {
        string lineData = linesData[iIndex];
        LitJson.JsonData jData = LitJson.JsonMapper.ToObject(lineData);
        LitJson.JsonData jsonData = jData["i"];
        _islandData = new Planet.WorldIslandData();

        // The battle type b sits at the top of the record while the island fields are nested under
        // i, matching what BattleDumper.DumpIslandData writes.
        _islandData.type = (Planet.BattleType)(int.Parse(jData["b"].ToString()));
        _islandData.data = new island_data();
        _islandData.data.Island_id = int.Parse(jsonData["i"].ToString());
        _islandData.data.Enemy_type = (enemy_type)(int.Parse(jsonData["e"].ToString()));
        _islandData.data.Level_player_id = long.Parse(jsonData["d"].ToString());
        _islandData.data.Ext_id = int.Parse(jsonData["ei"].ToString());
        _islandData.data.Level = int.Parse(jsonData["v"].ToString());
        _islandData.data.Name = jsonData["n"].ToString();
        ++iIndex;
    }
    protected void ParsePVPDatas(string[] linesData, ref int iIndex) {
        // Only modes 1 and 2 have a PVP line. For other modes the index is left as is and
        // _pvpDatas stays null, so the next line goes to ParseStrategyData.
        if (GetBattleMode() != 1 && GetBattleMode() != 2) {
            return;
        }
        string lineData = linesData[iIndex];
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(lineData);
        _pvpDatas = TransParserUtil.ParsePVPData(jsonData);
        ++iIndex;
    }
    protected void ParseStrategyData(string[] linesData, ref int iIndex) {
        string lineData = linesData[iIndex];
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(lineData);
        BattlePrevData.ParseTacticsJsonData(jsonData);
        ++iIndex;
    }
    protected void ParseAdditionalData(string[] linesData, ref int iIndex) {
        string lineData = linesData[iIndex];
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(lineData);
        BattlePrevData.ParseAdditionalJsonData(jsonData);
        ++iIndex;
    }
    /// <summary>
    /// Reads command lines until the end flag, an empty line or the end of the array. Each ridx
    /// line closes the current round: its gathered nodes go to the scheduler and the list is
    /// emptied. For example, lines A, B, {ridx}, C, end give the group A, B at the marker and C
    /// after the loop. A ridx with nothing gathered before it adds no group.
    /// </summary>
    protected virtual void ParseDumpNodesInfo(string[] linesData, ref int iIndx) {
        int iCount = linesData.Length;
        if (iIndx >= iCount) {
            return;
        }

        var listNodesInfo = new List<DumpNodeInfo>();
        // The cast throws InvalidCastException if the scheduler coroutine is of another type.
        IDPScheduleCoroutine scheduler = (IDPScheduleCoroutine)BattleController.Instance().commandScheduler.GetSchedulerCoroutine();
        for (int idx = iIndx; idx < iCount; ++idx) {
            string lineData = linesData[idx];
            if ((lineData.CompareTo(IDumper.flagEnd) == 0) || (lineData.Length == 0)) {
                break;
            }

            LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(lineData);
            if (((System.Collections.IDictionary)jsonData).Contains("ridx")) {
                if (listNodesInfo.Count > 0) {
                    scheduler.AddRoundDumpNodes(listNodesInfo);
                    listNodesInfo.Clear();
                }
            } else {
                listNodesInfo.Add(new DumpNodeInfo(jsonData));
            }
        }
        if (listNodesInfo.Count > 0) {
            scheduler.AddRoundDumpNodes(listNodesInfo);
            listNodesInfo.Clear();
        }
    }

    /// <summary>
    /// These getters parse nothing; they return what DoImport stored, so before DoImport they give
    /// 0 or null.
    /// </summary>
    public override long GetReportID() {
        return _reportID;
    }
    public override int GetRandomSeed() {
        return _randomSeed;
    }
    public override Planet.WorldIslandData GetWorldIslandData() {
        return _islandData;
    }
    public override pvp_battle_data GetPVPData() {
        return _pvpDatas;
    }
    public override int GetBattleMode() {
        return _battleMode;
    }
    public override attacker_forces GetAttackerForces() {
        return _attackerForces;
    }
}
