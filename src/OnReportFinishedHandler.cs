/*
 * Ends a report playback without contacting the server. It ignores the result code, waits frame by
 * frame for active commands to drain, then instantiates the report result window under the window
 * root and restores the UI event mask. IsSendToServerSuccess returns true because nothing is sent.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class OnReportFinishedHandler : IOnBattleFinishedHandler
{
    public void OnFinished(int result)
    {
        new Task(BattleManager.Instance(), WaitforAllPerformanceFinished());
    }

    private IEnumerator WaitforAllPerformanceFinished()
    {
        while (true)
        {
            if (BattleController.Instance().commandScheduler.GetActivityListCommands().Count == 0)
            {
                GameObject obj = UnityEngine.Object.Instantiate(Resources.Load(PathConst.ResUIRoot + "Battle/ReportBattleResult")) as GameObject;
                obj.transform.parent = GameObject.FindWithTag("WndRoot").transform;
                obj.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);

                TouchManager.Instance.SetUICameraEventMask("UI");

                break;
            }
            else
            {
                yield return null;
            }
        }
    }

    public bool IsSendToServerSuccess()
    {
        return true;
    }
}
