/*
 * Ends a simulator run. It clears the simulator state, restores the UI event mask, marks the dump
 * end and deletes the dump file. It then loads the report result window asynchronously and flags
 * it as a simulator result. Nothing is sent, so IsSendToServerSuccess returns true.
 */
using UnityEngine;
using HoneyComb;

public class OnSimulatorFinishedHandler : IOnBattleFinishedHandler
{
    public void OnFinished(int result)
    {
        BattleSimulator.bSimulatoring = false;
        BattleSimulator.simulatorType = SimulatorType.Simulator_Unknown;
        TouchManager.Instance.SetUICameraEventMask("UI");
        DumperManager.Instance().Dumper.DumpEndFlag();
        FileHelper.RemoveFile(IBtInitializer.GetDumpPath(false));

        Asset.Load(PathConst.ResUIRoot + "Battle/ReportBattleResult.prefab", (Object o) =>
        {
            GameObject obj = UnityEngine.Object.Instantiate(o) as GameObject;
            obj.transform.parent = GameObject.FindWithTag("WndRoot").transform;
            obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

            ReportBattleResult rbr = obj.GetComponent<ReportBattleResult>();
            rbr.SetSimulator(true);
        });
    }

    public bool IsSendToServerSuccess()
    {
        return true;
    }
}
