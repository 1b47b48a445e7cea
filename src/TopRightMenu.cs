/*
 * Top-right battle controls: retreat, switch to auto play, switch to manual, and an auto-speed
 * button with its label. The UI-init and manual-swap handlers set visibility from
 * BattleController's autoPlay flag, so at most one of the auto and manual buttons shows, and only
 * when the simulator is active or auto fight is open outside newbie levels. Clicks change the
 * controller's mode or speed; AutoPlayUINotify then refreshes the buttons and broadcasts the
 * auto-done and switch events. Retreat exits straight to the world when no army units remain, and
 * otherwise may ask for confirmation.
 */
using UnityEngine;
using System.Collections;
using HoneyComb;

public class TopRightMenu : MonoBehaviour
{

    public GameObject btnRetreat;

    public GameObject btnAutoPlay;

    public GameObject btnManual;

    public GameObject btnAutoAcce;

    public UILabel labelAutoSpeed;

    void Awake()
    {
        EventManager sys = BattleController.Instance().eventSys;
        EventDispatcher.RegisterEvent(sys, (int)BattleEventEnum.BEE_BATTLE_UI_INIT_START, this.GetHashCode(), OnUIInitStartEvent, ListenerPriority.Priority_Normal);
        EventDispatcher.RegisterEvent(sys, (int)BattleEventEnum.BEE_BATTLE_MANUAL_SWAPED, this.GetHashCode(), OnRoundSwapeEvent, ListenerPriority.Priority_Normal);
        EventDispatcher.RegisterEvent(sys, (int)BattleEventEnum.BEE_BATTLE_FINISH_DONE, this.GetHashCode(), OnBattleFinished, ListenerPriority.Priority_Normal);
	}

    void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, this.GetHashCode());
    }

    void OnUIInitStartEvent(ZentafenEventArgs args)
    {
        if (args == null || args.eventID != (int)BattleEventEnum.BEE_BATTLE_UI_INIT_START)
            return;

        //设置BtnAutoPlay、BtnManualAttack、BtnManualDefence是否可见
        bool bAutoPlayVisible = BattleController.Instance().autoPlay;
        SetAutoButtonVisible(!bAutoPlayVisible);
        SetManualButtonVisible(bAutoPlayVisible);
        SetRetreatBackVisible(true);
    }

    void OnBattleFinished(ZentafenEventArgs args)
    {
        if (!IBtInitializer.IsNormal() ||
    		args == null || args.eventID != (int)BattleEventEnum.BEE_BATTLE_FINISH_DONE)
            return;
        gameObject.SetActive(false);
    }

	void SetAutoButtonVisible(bool bVisible)
    {
		// && binds tighter than ||, so the button shows when bVisible holds and either the
		// simulator is active or auto fight is open on a non-newbie level.
		bVisible = bVisible && (BattleSimulator.IsSimulatorActive() || BattleConf.IsAutoFightOpenned() && 
        			!NewbiewLevelUtil.CurrentLevelIsNewbiewLevel());
        btnAutoPlay.SetActive(bVisible);

		// The speed button shows only when the auto button is hidden and the speed-text option is
		// on; in all other cases it is hidden.
		if (!bVisible && BattleConf.IsAutoAcceTextOpened ())
			bVisible = true;
		else
			bVisible = false;
		SetAutoSpeedText (bVisible);
    }

	void SetAutoSpeedText(bool vis)
	{
		btnAutoAcce.SetActive (vis);
		if (vis) {
			labelAutoSpeed.text = BattleController.Instance ().timeScale.ToString ();
		}
	}

    void SetManualButtonVisible(bool bVisible)
    {
		bVisible = bVisible && (BattleSimulator.IsSimulatorActive() || BattleConf.IsAutoFightOpenned() &&
                    !NewbiewLevelUtil.CurrentLevelIsNewbiewLevel());
        btnManual.SetActive(bVisible);
    }

    void SetRetreatBackVisible(bool bVisible)
    {
        // Retreat is hidden on newbie levels whatever bVisible is.
        btnRetreat.SetActive(bVisible && !NewbiewLevelUtil.CurrentLevelIsNewbiewLevel());
    }

    public void OnRetreatClick()
    {
        // Newbie levels and battles flagged as non-retreatable show an error and stop here.
        if (NewbiewLevelUtil.CurrentLevelIsNewbiewLevel() ||
			PlaneHexMap.WorldBattle.GetInstance().battleData.battleCanNotRetreat)
        {
            TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("Battle/Retrate/Error/NewbieGuideLevel"));
            return;
        }

        if (AIController.Instance().isRetreating)
        {
            TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("Battle/RetreatingNow"));
            return;
        }

        // When Get_DictArmyUnits returns empty for both false and true, the battle is exited and
        // the world scene loaded without a dialog.
        if (HubDataUtil.Get_DictArmyUnits(false).Count == 0 &&
            HubDataUtil.Get_DictArmyUnits(true).Count == 0)
        {
			BattleController.Instance().Exit();

            WorldSceneHandler.Run(false);
        }
        else
        {
            // The confirm dialog is skipped only while the result is still Unknown and the
            // controller is inactive.
            bool bResult = (BattleReport.Instance().Result().resultCode == ResultCode.Unknown &&
                            !BattleController.Instance().isActive);
            if (!bResult)
            {
                ConfirmWindow.GetDialog().ShowDialog(
                    true, I2.Loc.ScriptLocalization.Get("Battle/BattleExitConfirm"), OnExitConfirm);
            }
        }
    }

    public void OnExitConfirm(bool bOK)
    {
        // The confirm callback does nothing once all units for the false argument are dead in
        // logic, or once a result exists and the controller is inactive.
        if (HubDataUtil.Is_AllArmyUnitsDeathOnLogic(false))
            return;

        if (BattleReport.Instance().Result().resultCode != ResultCode.Unknown &&
            !BattleController.Instance().isActive)
            return;

        // Retreat proceeds only on OK with a retreat strategy set. It hides this menu, broadcasts
        // the quit event, closes the operate panel, blocks UI camera events, then issues the
        // retreat command.
        if (bOK == true && AIController.Instance().curRetreatStrategy != EnumRetreatStrategy.UNKNOWN)
        {
            gameObject.SetActive(false);
            EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)BattleEventEnum.BEE_RETRAET_QUIT, null));
            ArmyOperatePanel.DestroyPanel();
            TouchManager.Instance.SetUICameraEventMask("Nothing");
            XCommandBuilder.Instance().MakeRetreateBack();
        }
    }

    void OnRoundSwapeEvent(ZentafenEventArgs args)
    {
        if (args == null || args.eventID != (int)BattleEventEnum.BEE_BATTLE_MANUAL_SWAPED)
            return;

        //设置BtnAutoPlay、BtnManualAttack、BtnManualDefence是否可见
        bool bAutoPlayVisible = BattleController.Instance().autoPlay;
        SetAutoButtonVisible(!bAutoPlayVisible);
        SetManualButtonVisible(bAutoPlayVisible);
        SetRetreatBackVisible(true);
    }

    void OnBeforRoundSwapAnimEvent(ZentafenEventArgs args)
    {
		if (args == null || args.eventID != (int)BattleEventEnum.BEE_ROUND_BEFOR_SWAP_ANIM)
			return;
		SetRetreatBackVisible(false);
        SetAutoButtonVisible(false);
        SetManualButtonVisible(false);
    }

    public void btnAutoPlayClick()
    {
        if (AIController.Instance().isRetreating)
        {
            TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("Battle/RetreatingNow"));
            return;
        }
		// The speed is applied first, and lastStatus is read before AutoPlay(true), so listeners
		// receive both the old and the new mode.
		BattleController.Instance().SetAutoBattleSpeed ();
		bool lastStatus = BattleController.Instance().autoPlay;
		//设置自动状态，并设置当前轮是否可手动操作
		BattleController.Instance().AutoPlay(true);	
        AutoPlayUINotify (lastStatus, true);

		BattleStatisticalCounter.Instance ().AutoBattleCount ();
    }

	public void btnAcceSppedClick()
	{
		BattleController.Instance ().SetAutoBattleSpeed ();

		// After each speed change, the speed button and label follow the speed-text option.
		bool isOpened = BattleConf.IsAutoAcceTextOpened ();
		SetAutoSpeedText (isOpened);
	}

    public void btnManualClick()
    {
        if (AIController.Instance().isRetreating)
        {
            TipShow.MsgTipError(I2.Loc.ScriptLocalization.Get("Battle/RetreatingNow"));
            return;
        }
        bool lastStatus = BattleController.Instance().autoPlay;
        //设置自动状态，并设置当前轮是否可手动操作
        BattleController.Instance().AutoPlay(false);
        AutoPlayUINotify (lastStatus, false);

		// The label is refreshed to the current timeScale even when the speed button is hidden.
		labelAutoSpeed.text = BattleController.Instance().timeScale.ToString();
    }

    void AutoPlayUINotify(bool lastStatus, bool curStatus)
    {
        SetAutoButtonVisible(!curStatus);
        SetManualButtonVisible(curStatus);
        SetRetreatBackVisible(true);

        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)BattleEventEnum.BEE_BATTLE_AUTO_DONE, null));

        System.Collections.Hashtable Args = new System.Collections.Hashtable();
        // Listeners of the switch event read these exact keys.
        Args.Add("lasStatus", lastStatus);
        Args.Add("curStatus", curStatus);
        EventDispatcher.OnEvent(BattleController.Instance().eventSys,
            new ZentafenEventArgs((int)BattleEventEnum.BEE_BATTLE_AUTOSWITCH_DONE, Args));
    }
}
