/*
 * Shows the battle's round label and a fading tip label, driven by battle events. Awake subscribes
 * four handlers under this object's hash code, and OnDestroy removes them all. mRoundSwapeTipStr
 * holds a tip deferred to the next round swap: the auto-switch handler may store text there,
 * OnRoundSwapeEvent shows it, and SetAutoSwitchTipCtrlShow clears it through its ref parameter so
 * it appears only once. The retreat handler drops any pending tip and shows its own tip without
 * fading it.
 */
using UnityEngine;

public class TopRoundInfo : MonoBehaviour
{

    public UILabel labelRoundInfo;
    public UILabel labelAutoTip;

    public GameObject roundStartTipObj;
    public GameObject autoSwitchTip;
    
    [HideInInspector]
    public string mRoundSwapeTipStr = string.Empty;
    
    private void Awake()
    {
        EventManager eventSys = BattleController.Instance().eventSys;
        EventDispatcher.RegisterEvent(eventSys, (int)BattleEvent.BattleRoundSwapAnim, GetHashCode(),
            OnRoundSwapeEvent, ListenerPriority.Priority_Normal);
        EventDispatcher.RegisterEvent(eventSys, (int)BattleEvent.BattleBeginAutoSwitch, GetHashCode(),
            OnAutoSwitchEvent, ListenerPriority.Priority_Normal);
		EventDispatcher.RegisterEvent(eventSys, (int)BattleEvent.BattleStartRetreating, GetHashCode(),
			OnStartRetreatingEvent, ListenerPriority.Priority_Normal);
        EventDispatcher.RegisterEvent(eventSys, (int)BattleEvent.BattleFinished, GetHashCode(),
            OnBattleFinished, ListenerPriority.Priority_Normal);

    }

    void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, GetHashCode());
    }

    private void Start()
    {
        // Sets the label once at start, since the round-swap event only updates it on later
        // rounds.
        int index = BattleController.Instance().RoundIndex;
        labelRoundInfo.text = GetRoundInfo(index);
    }

    public void OnRoundSwapeEvent(ZentafenEventArgs args)
    {
            // Handled only while the battle controller is active; the "roundIndex" argument is
            // unboxed straight to int.
            if (args != null &&
                args.argumets != null &&
                args.eventID == (int)BattleEvent.BattleRoundSwapAnim &&
                BattleController.Instance().isActive)
            {
                int index = (int) args.argumets["roundIndex"];
                if (labelRoundInfo != null)
                {
                    labelRoundInfo.text = GetRoundInfo(index);
                }
                // During a retreat the pending tip stays stored and is not shown.
                if (!AIController.Instance().isRetreating)
                {
                    SetAutoSwitchTipCtrlShow(ref mRoundSwapeTipStr, new Color(0.12f, 190.0f / 255, 1.0f));
                }
         
            }
    }

    /// <summary>
    /// Report playback formats the round index together with the total round count from
    /// BattleReport; live battles format the index alone.
    /// </summary>
    private string GetRoundInfo(int roundIndex)
    {
        string roundInfo = string.Empty;
        if (IBtInitializer.IsReport())
        {
            roundInfo = string.Format(I2.Loc.ScriptLocalization.Get("Battle/RoundInfoFormat1"), roundIndex,
                        BattleReport.Instance().GetRoundCount());
        }
        else
        {
            roundInfo = string.Format(I2.Loc.ScriptLocalization.Get("Battle/RoundInfoFormat"), roundIndex);
        }
        return roundInfo;
    }

    /// <summary>
    /// 切换战斗模式（自动/手动）
    /// 包括没有执行完毕，半途切换
    /// args.eventID = BattleEvent.BattleBeginAutoSwitch;
		  /// args.argumets["lasStatus"] = lasAutoPlay; args.argumets["curStatus"] = autoPlay;
    /// </summary>
    public void OnAutoSwitchEvent(ZentafenEventArgs args)
    {
        if (args != null && args.eventID == (int)BattleEvent.BattleBeginAutoSwitch)
        {
            // lasStatus true means the battle was in auto mode before this switch.
            bool lasStatus = (bool)args.argumets["lasStatus"];
            bool curStatus = (bool)args.argumets["curStatus"];

            UpdateRoundSwitchTipString(lasStatus, curStatus);
        }
    }

    void OnBattleFinished(ZentafenEventArgs args)
    {
        // Only normal battles hide this bar when the battle finishes; other modes keep it visible.
        if (!IBtInitializer.IsNormal())
        {
            return;
        }
        if (args == null || args.eventID != (int)BattleEvent.BattleFinished)
        {
            return;
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Restarts the TweenAlpha on trans from the given alpha to the target over the given seconds;
    /// trans must carry a TweenAlpha.
    /// </summary>
    private void SetTipShow(Transform trans, float from, float to, float time)
    {

        TweenAlpha alphaAnim = trans.GetComponent<TweenAlpha>();
        alphaAnim.ResetToBeginning();
        alphaAnim.from = from;
        alphaAnim.to = to;
        alphaAnim.duration = time;
        alphaAnim.enabled = true;
        alphaAnim.PlayForward();
    }

    /// <summary>
    /// Picks the tip to show now and the tip to defer. From auto to manual while the enemy
    /// operates, the manual-operation tip shows now and the auto-finish tip waits for the next
    /// round swap. From auto to manual on our turn, auto-finish shows now and nothing is deferred.
    /// From manual to auto, auto-begin shows now and any pending tip is dropped. curStatus is not
    /// read.
    /// </summary>
    private void UpdateRoundSwitchTipString(bool lasStatus, bool curStatus)
    {
        string tipString = string.Empty;
        bool isEnemyOperation = BattleController.Instance().isEnemyOperation;
        if (lasStatus) // 自动 变 手动
        {
            
            if (isEnemyOperation)
            {
                tipString = I2.Loc.ScriptLocalization.Get("Battle/ManulOprtTip");
                mRoundSwapeTipStr = I2.Loc.ScriptLocalization.Get("Battle/AutoPlayFinish");
            }
            else
            {
                tipString = I2.Loc.ScriptLocalization.Get("Battle/AutoPlayFinish");
                mRoundSwapeTipStr = string.Empty;
            }
        }
        else   // 手动 变 自动
        {
            tipString = I2.Loc.ScriptLocalization.Get("Battle/AutoPlayBegin");
            mRoundSwapeTipStr = string.Empty;
        }
        //设置控件的显示
        SetAutoSwitchTipCtrlShow(ref tipString, new Color(0.12f, 190.0f / 255, 1.0f));

    }

    /// <summary>
    /// An empty string returns early, which is how an empty pending tip shows nothing on a round
    /// swap. With alpha true the label fades from 1 to 0 over 4 seconds; with false it tweens 1 to
    /// 1 and stays fully visible.
    /// </summary>
    private void SetAutoSwitchTipCtrlShow(ref string strTip, Color cl, bool alpha = true)
    {
        if (strTip == string.Empty)
        {
            return;
        }
        if (autoSwitchTip.activeInHierarchy == false)
        {
            autoSwitchTip.SetActive(true);
        }
        labelAutoTip.text = strTip;
        labelAutoTip.color = cl;
        SetTipShow(autoSwitchTip.transform, 1.0f, alpha ? 0 : 1, 4.0f);
        // Clears the caller's string, so a pending tip stored in mRoundSwapeTipStr is used up.
        strTip = string.Empty;
    }

	public void OnStartRetreatingEvent(ZentafenEventArgs args)
	{
		if (args != null && args.eventID == (int)BattleEvent.BattleStartRetreating)
		{
			string tipString = I2.Loc.ScriptLocalization.Get("Battle/Retreating");
			mRoundSwapeTipStr = string.Empty;
			// Passes false so the retreat tip stays on screen instead of fading.
			SetAutoSwitchTipCtrlShow(ref tipString, new Color(1.0f, 94.0f / 255, 94.0f / 255), false);
		}
	}
}
