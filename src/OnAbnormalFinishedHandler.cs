/*
 * Finishes an abnormal battle once: it records the result code, closes statistics, clears the
 * barracks after war damage and sends the result to the server. The reply callback marks the send
 * as successful whatever the reply. Only a return of 1 applies a win, deletes the dump file and
 * saves the report JSON for resource-island and PVP battles.
 */
using System.Reflection;
using UnityEngine;

public class OnAbnormalFinishedHandler : IOnBattleFinishedHandler
{
    bool bFinished = false;
    bool bSendToServerSuccess = false;

    public void OnFinished(int result)
    {
        // Guards against a second call, so each handler sends its result only once.
        if (bFinished)
            return;

        bFinished = true;
        BattleReport.Instance().Result().SetResultCode(result);
        BattleStatisticalCounter.Instance().Finish();

        battle_result server_data = BattleReport.Instance().Result().ToServerData();

        //如果战役有损坏并且取了消都得刷新兵营
        if (BattleController.hasWarDamaged)
        {
            // The barracks are only cleared here, whereas the normal handler also re-initializes
            // them.
            RecruitSystem.BarrackManager.Instance.Clear();
        }

        Network.Client.finish_battle(server_data, new Thrift.Async.AsyncMethodCallback((MethodInfo mi, object res) =>
        {
            int ret = RpcResult.getResult<int>(mi, res);
            bSendToServerSuccess = true;

            BattleResultShow.bServerFinishback = true;
            BattleController._isSendServerSuccess = true;

            if (ret == 1)
            {
                if (BattleReport.Instance().Result().resultCode == ResultCode.Win)
                {
                    AbBattleController.SetAbCaculateWin(true);
                    BattleController.Instance().UpdateRes();
                }
                
                FileHelper.RemoveFile(IBtInitializer.GetDumpPath(false));

                if (PlaneHexMap.WorldBattle.GetInstance().GetBattleType() == Planet.BattleType.ResIsland
                    || PlaneHexMap.WorldBattle.GetInstance().GetBattleType() == Planet.BattleType.PVP
                    )
                    ReportParserUtil.SaveToServer(BattleReport.Instance().Data().battleID, BattleReport.Instance().ToJson());
            }
        }));
    }

    public bool IsSendToServerSuccess()
    {
        return bSendToServerSuccess;
    }
}
