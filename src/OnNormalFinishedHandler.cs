/*
 * Finishes a normal battle. After the dump end mark and the result code, story battles count as
 * sent and drop the dump file at once. Other battles start a coroutine that waits for active
 * commands to drain, shows the result window and sends the result under a loading indicator. A
 * reply of 1 updates resources on a win, reports to UM, deletes the dump and saves PVP or
 * resource-island reports; any other reply exits to the world scene.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public class OnNormalFinishedHandler : IOnBattleFinishedHandler
{
    public void OnFinished(int result)
    {
        DumperManager.Instance().Dumper.DumpEndFlag();
        BattleReport.Instance().Result().SetResultCode(result);
        BattleStatisticalCounter.Instance().Finish();
        TouchManager.Instance.SetUICameraEventMask("UI");

        if (BattleController.isStory)
        {
            BattleController._isSendServerSuccess = true;
            FileHelper.RemoveFile(IBtInitializer.GetDumpPath(false));
        }
        else
            new Task(BattleManager.Instance(), WaitforAllPerformanceFinished());
    }

    private IEnumerator WaitforAllPerformanceFinished()
    {
        yield return new WaitForSeconds(0.5f);//留出间隙等待死亡动画走完

        while (true)
        {
            // Polls once per frame until no command is active, then runs the send path a single
            // time and leaves the loop.
            if (BattleController.Instance().commandScheduler.GetActivityListCommands().Count == 0)
            {
                Time.timeScale = 1.0f;
                GameObject obj = Scene.GetPool().Spawn("BattleResult", GameObject.FindWithTag("WndRoot").transform).gameObject;
                obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                battle_result server_data = BattleReport.Instance().Result().ToServerData();

                //让界面等待服务端的指令
                NetLoadingHandler.Instance().StartLoading(1.0f);
                Network.Client.finish_battle(server_data, new Thrift.Async.AsyncMethodCallback((MethodInfo mi, object result) =>
                {
                    BattleResultShow.bServerFinishback = true;
                    // Set on any reply, before ret is read, so IsSendToServerSuccess returns true
                    // even when the server returns something other than 1.
                    BattleController._isSendServerSuccess = true;
                    NetLoadingHandler.Instance().EndLoading();

                    //如果战役有损坏并且取了消都得刷新兵营
                    if (BattleController.hasWarDamaged)
                    {
                        RecruitSystem.BarrackManager.Instance.Clear();
                        RecruitSystem.BarrackManager.Instance.Init();
                    }

                    int ret = RpcResult.getResult<int>(mi, result);
                    if (ret == 1)
                    {
                        if (BattleReport.Instance().Result().resultCode ==
                            ResultCode.Win)
                        {
                            BattleController.Instance().UpdateRes();
                        }

                        UMHandle(PlaneHexMap.WorldBattle.GetInstance().battleData.island.data.Enemy_type, 
                            server_data.Defender_id, 
                            server_data.Is_attacker_won, 
                            server_data.Attacker_loses
                            );
                        FileHelper.RemoveFile(IBtInitializer.GetDumpPath(false));

                        if (PlaneHexMap.WorldBattle.GetInstance().GetBattleType() == Planet.BattleType.ResIsland
                            || PlaneHexMap.WorldBattle.GetInstance().GetBattleType() == Planet.BattleType.PVP
                            )
                            ReportParserUtil.SaveToServer(BattleReport.Instance().Data().battleID, 
                                BattleReport.Instance().ToJson());
                    }
                    else
                    {
                        BattleController.Instance().Exit();
                        WorldSceneHandler.Run(false);
                    }
                }));
                break;
            }
            else
            {
                yield return null;
            }
        }
    }

    /// <summary>
    /// won of 1 counts as a win, and any own force in the attacker's losses counts as lost troops.
    /// Example: won 0 with two lost own forces gives isWin false and isLost true, then calls
    /// FailLevel. loseForces and its Own_forces must be non-null.
    /// </summary>
    private void UMHandle(enemy_type etype, long defenderid, int won, attacker_forces loseForces)
    {
        bool isWin = (won == 1) ? true : false;
        bool isLost = (loseForces.Own_forces.Count > 0) ? true : false;

        UM.SetBattleResult((int)etype, defenderid, isWin, isLost);

        if (isWin)
            UM.FinishLevel((int)etype, defenderid);
        else
            UM.FailLevel((int)etype, defenderid);
    }

    /// <summary>
    /// Reads the shared static flag, which the abnormal handler also sets, so the value does not
    /// belong to this instance alone.
    /// </summary>
    public bool IsSendToServerSuccess()
    {
        return BattleController._isSendServerSuccess;
    }
}
