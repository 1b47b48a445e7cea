/*
 * Drives the step-back and swap buttons in the battle HUD. Awake subscribes eight handlers to
 * BattleController's event system under this component's hash code, and OnDestroy removes them
 * with the same key. UIINITSTART caches where the buttons sit. Unit selection and command
 * completion slide the swap button in or out with a tween. Auto-play, round swap and command-made
 * events recompute whether step-back is shown. The swap button's resting spot depends on whether
 * step-back is visible. Every handler returns early unless IBtInitializer.IsNormal().
 */
using UnityEngine;
using I2.Loc;

//记录下moan状态
public class BattleUIStatus
{
    /// <summary>
    /// Records whether the bottom unit bar is stretched. BottomMenu.OnStretchClick flips it, and
    /// BottomMenu.UpdateGridItemsStatus only acts while it is true.
    /// </summary>
    public static bool isBottomMenuStretched = false;
}

public class BottomLeftMenu : MonoBehaviour {
    
    public UIButton btnStepBack;
    public UIButton btnSwap;
    private UISprite swapSprite;
    /// <summary>
    /// True while swap mode was entered from the button. Selection changes, command completion and
    /// the end of a swap tween reset it and the sprite.
    /// </summary>
    private bool statusOnPress = false;

	// Use this for initialization
	void Awake () {

        EventManager eventSys = BattleController.Instance().eventSys;
        // GetHashCode is the listener key here and again in RemoveAllEventsOnListener, so both
        // must use the same value.
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.AUTOPLAY_SWITCH, GetHashCode(), OnAutoPlayEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.ROUNDSWAP, GetHashCode(), OnRoundSwapeEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.BEFRROUNDSWAPANIMATION, GetHashCode(), OnBeforRoundSwapAnimEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.COMMANDMAKESUCCESS, GetHashCode(), OnCmdMakeSuccessEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.UIINITSTART, GetHashCode(), OnUIInitStartEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.BATTLE_FINISHED, GetHashCode(), OnBattleFinished); 
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.UNITSELECT, GetHashCode(), OnUnitSelectEvent);
        EventDispatcher.RegisterEvent(eventSys, BattleEvents.COMMANDEXECUTEFINISH, GetHashCode(), OnCommandExecuteFinishEvent);
        
        // Both buttons stay hidden until events show them.
        SetSwapButtonVisible(false);
        SetStepBackButtonVisible(false);
        
        return;
	}
	
    void Start()
    {
        EventDelegate.Add(btnSwap.onClick, delegate() { this.OnBtnSwapClick(); });
        EventDelegate.Add(btnStepBack.onClick, delegate() { this.OnBtnStepBackClick(); });

        // The handlers that reset the sprite use swapSprite, so they rely on Start having run.
        swapSprite = btnSwap.GetComponent<UISprite>();
    }

	void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, GetHashCode());
    }
    
    // 初始化计算好布局
    Vector3 toPos0 = Vector3.zero;
    /// <summary>
    /// toPos0 is the swap button's shown spot beside step-back, and toPos1 is step-back's own spot,
    /// where swap rests when step-back is hidden. Each start position lies 1.5 widths to the left
    /// of its target.
    /// </summary>
    Vector3 startPos0 = Vector3.zero;
    Vector3 toPos1 = Vector3.zero;
    Vector3 startPos1 = Vector3.zero;
    private void OnUIInitStartEvent(ZentafenEventArgs args)
    {
        if (!IBtInitializer.IsNormal())
        {
            return;
        }

        if (args == null || args.eventID != BattleEvents.UIINITSTART)
        {
            return;
        }

        //Swap
        toPos0 = btnSwap.transform.localPosition;
        // Example: swap at x 200 with width 100 gives startPos0.x = 200 - 150 = 50.
        startPos0 = new Vector3(toPos0.x - btnSwap.GetComponent<UIWidget>().width * 1.5f, toPos0.y, toPos0.z);

        //Step Back
        toPos1 = btnStepBack.transform.localPosition;
        startPos1 = new Vector3(toPos1.x - btnStepBack.GetComponent<UIWidget>().width * 1.5f, toPos1.y, toPos1.z);
    }


    private void OnBattleFinished(ZentafenEventArgs args) {
        if (!IBtInitializer.IsNormal())
        {
            return;
        }
        
        if (args == null || args.eventID != BattleEvents.BATTLE_FINISHED)
        {
            return;
        }
        
        gameObject.SetActive(false);
    }

    private void OnUnitSelectEvent(ZentafenEventArgs args)
    {
        if (!IBtInitializer.IsNormal())
        {
            return;
        }
        
        if (args == null || args.eventID != BattleEvents.UNITSELECT)
            return;

        // These casts assume the event always carries "selected" and "unitID".
        bool selected = (bool)args.argumets["selected"];
        int unitid = (int)args.argumets["unitID"];

        // Any selection change cancels swap mode first, so a swap started for one unit never
        // carries over to another.
        statusOnPress = false;
        swapSprite.spriteName = "btnSwapNormal";
        NormalSTouch.SwapCancel();

        // The button is wanted only for a selected unit that NormalSTouch accepts for swapping.
        // The tween runs only when that differs from the current active state, so repeated events
        // do not replay it.
        bool matched = selected && NormalSTouch.IsMatchforSwap(HubDataUtil.Get_ArmyUnit(unitid));
        if (matched != btnSwap.gameObject.activeInHierarchy) {
            ShowSwapButton(matched);
        }
    }

    private void OnCommandExecuteFinishEvent(ZentafenEventArgs args)
    {
        if (!IBtInitializer.IsNormal())
        {
            return;
        }
        
        if (args == null || args.eventID != BattleEvents.COMMANDEXECUTEFINISH)
            return;

        int unitid = HubDataUtil.Get_CurArmyUnitID();

        statusOnPress = false;
        swapSprite.spriteName = "btnSwapNormal";
        NormalSTouch.SwapCancel();

        bool matched = NormalSTouch.IsMatchforSwap(HubDataUtil.Get_ArmyUnit(unitid));
        if (matched != btnSwap.gameObject.activeInHierarchy) {
            ShowSwapButton(matched);
        }
    }

    private void ShowSwapButton(bool bShow) {
        // The button is activated even when hiding so the slide-out is visible. The tween's finish
        // callback decides its final state.
        SetSwapButtonVisible(true);

        var tpos = btnSwap.gameObject.GetComponent<TweenPosition>();
        if (tpos == null) {
            tpos = btnSwap.gameObject.AddComponent<TweenPosition>();
        }

        tpos.ResetToBeginning();
        // The start and end points depend on step-back being active. Showing slides from a start
        // position to its target; hiding plays the reverse.
        tpos.@from = bShow ? (btnStepBack.gameObject.activeInHierarchy ? startPos0 : startPos1) : (btnStepBack.gameObject.activeInHierarchy ? toPos0 : toPos1);
        tpos.to = bShow ? (btnStepBack.gameObject.activeInHierarchy ? toPos0 : toPos1) : (btnStepBack.gameObject.activeInHierarchy ? startPos0 : startPos1);
        tpos.duration = 0.3f;
        
        var tweenFinished = new EventDelegate(delegate()
        {
            statusOnPress = false;
            swapSprite.spriteName = "btnSwapNormal";

            // The button stays active only if it ends at or right of toPos0.x; otherwise it is
            // deactivated. The tween component is destroyed so the next call adds a fresh one.
            bool visible = btnSwap.transform.localPosition.x >= toPos0.x;
            SetSwapButtonVisible(visible);
            Destroy(btnSwap.GetComponent<TweenPosition>());
        });

        tpos.SetOnFinished(tweenFinished);
        tpos.PlayForward();
    }
    
    private void OnAutoPlayEvent(ZentafenEventArgs args)
    {
        if (!IBtInitializer.IsNormal())
        {
            return;
        }
        
        if (args == null || args.eventID != BattleEvents.AUTOPLAY_SWITCH)
            return;

        SetBackTrackCtrlVisible();
    }

    private void OnRoundSwapeEvent(ZentafenEventArgs args)
    {
        if (!IBtInitializer.IsNormal())
        {
            return;
        }
        
        if (args == null || args.eventID != BattleEvents.ROUNDSWAP)
            return;

        SetBackTrackCtrlVisible();
    }
    
    private void OnBeforRoundSwapAnimEvent(ZentafenEventArgs args)
    {
        if (!IBtInitializer.IsNormal())
        {
            return;
        }

        if (args == null || args.eventID != BattleEvents.BEFRROUNDSWAPANIMATION)
            return;

        SetStepBackButtonVisible(false);
    }
    
    private void OnCmdMakeSuccessEvent(ZentafenEventArgs args)
    {
        if (!IBtInitializer.IsNormal())
        {
            return;
        }

        if (args == null || args.eventID != BattleEvents.COMMANDMAKESUCCESS)
            return;

        SetSwapButtonVisible(false);
        SetBackTrackCtrlVisible();
    }
    
    private void SetBackTrackCtrlVisible()
    {
        var autoPlay = BattleController.Instance().autoPlay;
        var isMyOpt  = BattleController.Instance().isMyOperation;
        // Step-back is offered only on the player's own turn, with auto-play off, outside newbie
        // levels.
        bool visible = !autoPlay && isMyOpt && !NewbiewLevelUtil.CurrentLevelIsNewbiewLevel();
        
        SetStepBackButtonVisible(visible);
    }

    /// <summary>
    /// After toggling step-back, an active swap button jumps to toPos0 or toPos1 to match. An
    /// inactive swap button is left where it is.
    /// </summary>
    private void SetStepBackButtonVisible(bool visible)
    {
        btnStepBack.gameObject.SetActive(visible);

        if (visible && btnSwap.gameObject.activeInHierarchy) 
        {
            btnSwap.transform.localPosition = toPos0;
        } else if (!visible && btnSwap.gameObject.activeInHierarchy) 
        {
            btnSwap.transform.localPosition = toPos1;
        }
    }

    private void SetSwapButtonVisible(bool visible)
    {
        btnSwap.gameObject.SetActive(visible);
    }

    /// <summary>
    /// Checks run in order and each failure shows a localised error and stops. A step limit of 0
    /// means unlimited. The next checks are that a last executed command exists, its actor is alive
    /// and not AI-controlled, the command allows backtracking, and the actor is not busy in
    /// ActivityAssistScheduler. The backtrack itself runs only if the player confirms the dialog.
    /// </summary>
    public void OnBtnStepBackClick()
    {
        // 还原步数是否有限制
        if (BattleConf.backTrackStepLimit != 0 && 
            BattleController.Instance().backTracker.backTrackStepCounter >= BattleConf.backTrackStepLimit)
        {
            TipShow.MsgTipError(ScriptLocalization.Get("Battle/LackRetreateStepError"));
            return;
        }

        // 还原命令
        var cmd = (ZentafenCommand)BattleController.Instance().commandScheduler.GetLastExecutedCommand();
        if (cmd != null)
        {
            ArmyUnit actor = HubDataUtil.Get_ArmyUnit(cmd.actorID);
            if (actor == null || actor.IsDestroied()) 
            {
                TipShow.MsgTipError(ScriptLocalization.Get("Battle/ArmyDeaddoError"));
                return;
            }

            ComAttribute com = actor.GetAttribute<ComAttribute>();
            if (com.isAI)
            {
                TipShow.MsgTipError(ScriptLocalization.Get("Battle/BacktrapErrorTip"));
                return;
            }

            if (cmd.IsCanBackTrack())
            {
                if (!ActivityAssistScheduler.Instance().IsActive(actor))
                {
                    ConfirmWindow.GetDialog().ShowDialog(true, ScriptLocalization.Get("Battle/SureforRetreatStep"), (bOK) => {
                        if (bOK)
                        {
                            BattleController.Instance().DoCommandBackTrack();
                        }
                    });
                }
                else
                {
                    TipShow.MsgTipError(ScriptLocalization.Get("Battle/ArmyBusyNow"));
                }
            }
            else 
            {
                TipShow.MsgTipError(ScriptLocalization.Get("Battle/CannotRetreatStep"));
            }
        }
        else {
            TipShow.MsgTipError(ScriptLocalization.Get("Battle/NoOprtOccur"));
        }
    }

    /// <summary>
    /// Each click toggles swap mode for the current unit, switching the sprite between "btnSwaping"
    /// and "btnSwapNormal".
    /// </summary>
    private void OnBtnSwapClick()
    {
        if (!statusOnPress) {
            statusOnPress = true;
            swapSprite.spriteName = "btnSwaping";
            NormalSTouch.SwapEnter(true, HubDataUtil.Get_ArmyUnit(HubDataUtil.Get_CurArmyUnitID()));
        }
        else
        {
            swapSprite.spriteName = "btnSwapNormal";
            statusOnPress = false;
            NormalSTouch.SwapCancel();
        }
    }
}
