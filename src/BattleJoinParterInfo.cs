/*
 * Shows one battle participant's level, medal and name, read from the battle report when the UI
 * initialization event fires; attackParter chooses which side is read.
 */
using UnityEngine;


public class BattleJoinParterInfo : MonoBehaviour
{
    public UILabel labelLevel;
    public UILabel labelName;
    public UILabel labelMedal;
    public bool attackParter = true;

    /// <summary>
    /// The listener is keyed by this object's hash code, the same key OnDestroy uses to remove it.
    /// </summary>
    void Awake()
    {
        EventDispatcher.RegisterEvent(BattleController.Instance().eventSys, (int)EventID.UIInitStart,
            GetHashCode(), new EventListener.EventNotifyFunc(this.OnUIInitStartEvent));
    }

    void OnDestroy()
    { 
       EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, GetHashCode());
    }

    /// <summary>
    /// Hides the parent objects of the level and medal labels, and the name label itself.
    /// </summary>
    public void ShowThirdUI()
    {
        labelLevel.parent.gameObject.SetActive(false);
        labelName.gameObject.SetActive(false);
        labelMedal.parent.gameObject.SetActive(false);
    }

    private void OnUIInitStartEvent(ZentafenEventArgs args)
    {
        // Acts only when the battle is a report and the event is UIInitStart; if no participant is
        // returned, the labels keep their old text.
        if (!IBtInitializer.IsReport() || args == null || args.eventID != (int)EventID.UIInitStart)
        {
            return;
        }

        JoinParter parter = BattleReport.Instance().GetJoinParter(attackParter);
        if (parter != null)
        {
            labelLevel.text = "lv." + parter._level.ToString();
            labelMedal.text = parter._medal.ToString();
            labelName.text = parter._name.ToString();
        }
    }
}
