/*
 * Speed button for the battle scene. Each press asks BattleController to change the report play
 * speed and shows the resulting timeScale as x followed by the value. The button deactivates
 * itself when the battle finishes.
 */
using System;
using UnityEngine;

public class AssertSpeedMenu : MonoBehaviour
{
    public Transform labelSpeedTrans;

    /// <summary>
    /// Registers for BattleFinished under this object's hash code, the same key OnDestroy uses to
    /// remove the listener; the label starts at x 1.
    /// </summary>
    void Start()
    {
        iCount++;
        EventManager evtSystem = BattleController.Instance().eventSys;
        EventDispatcher.RegisterEvent(evtSystem, (int)EventID.BattleFinished,
            GetHashCode(), new EventListener.EventNotifyFunc(this.OnBattleFinishedEvent));

        String ts = "x 1";
        UILabel lableReport = labelSpeedTrans.GetComponent<UILabel>();
        lableReport.text = ts;
    }

    private static int iCount = 0;
    void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, GetHashCode());
    }

    /// <summary>
    /// 可调节战斗场景战斗与Action的速度
    /// </summary>
    public void AssertSpeed()
    {
        BattleController.Instance().SetReportPlaySpeed();

        String ts = "x " + BattleController.Instance().timeScale;
        UILabel lableReport = labelSpeedTrans.GetComponent<UILabel>();
        lableReport.text = ts;
    }

    public void OnBattleFinishedEvent(ZentafenEventArgs args)
    {
        if (args != null && args.eventID == (int)EventID.BattleFinished)
        {
            gameObject.SetActive(false);
        }
    }
}
