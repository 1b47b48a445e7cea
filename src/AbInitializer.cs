/*
 * Sets up an abnormal battle from imported data. It runs the base config, installs an empty dumper
 * and the abnormal schedulers, imports the data and seeds the shared random generator. It then
 * hands the assembled battle data to the world map and starts the report. LoadInit does nothing
 * here.
 */
using UnityEngine;
using Elements.Battle;

public class AbInitializer : IBtInitializer
{
    public AbInitializer()
    {
        dataImporter = new DumpDataImporter();
    }

    public override void DataInit()
    {
        base.DataInit();

        DumperManager.Instance().SetDumper(new EmptyDumper());
        DumperManager.Instance().Dumper.Start();
        BattleController.Instance().SetSchedulerCoroutine(new AbScheduleCoroutine());
        BattleController.Instance().SetExecutorScheduler(new AbnormalExecuteScheduler());
        // Must run before every getter below, because the seed, report ID, island, forces and PVP
        // data all come from the import.
        dataImporter.DoImport();
        int randomSeed = dataImporter.GetRandomSeed();
        IRandomUtil.Init(randomSeed);

        PlaneHexMap.BattleData data = new PlaneHexMap.BattleData(
            dataImporter.GetReportID(),
            dataImporter.GetWorldIslandData(),
            dataImporter.GetAttackerForces(),
            dataImporter.GetPVPData()
            );
        PlaneHexMap.WorldBattle.GetInstance().PrepareBattleData(data);
        BattleReport.Instance().InitStart(randomSeed);
    }

    public override void LoadInit(bool autoPlay)
    {
    }
}
