/*
 * Slides a unit-info button in and out and drives ArmyInfoWindow in response to battle events.
 * Outside newbie levels, Awake registers four handlers and derives the slide positions from the
 * button's layout. DoShowUnitInfo tweens between those positions. bShowed keeps the target state,
 * and the tween's finish callback applies it, so sliding out ends with the button deactivated.
 * Start wires the click to open the window and hides the button.
 */
using UnityEngine;

public class UnitInfoMenu : MonoBehaviour
{
	void Awake()
	{
		if(!NewbiewLevelUtil.CurrentLevelIsNewbiewLevel()){
			EventManager eventSys = BattleController.Instance().eventSys;
			EventDispatcher.RegisterEvent(eventSys, (int)BattleEvent.BattleViewUnitInfo, GetHashCode(),
				OnViewUnitDetailInfoEvent, ListenerPriority.Priority_Normal);
			EventDispatcher.RegisterEvent(eventSys, (int)BattleEvent.BattleAutoPlay, GetHashCode(),
				OnAutoBattleEvent, ListenerPriority.Priority_Normal);
			EventDispatcher.RegisterEvent(eventSys, (int)BattleEvent.BattleFinished, GetHashCode(),
				OnBattleFinished, ListenerPriority.Priority_Normal);
			EventDispatcher.RegisterEvent(eventSys, (int)BattleEvent.BattleCmdExecuteFinished, GetHashCode(),
				OnCmdExecuteFinishedEvent, ListenerPriority.Priority_Normal);
			
			//这些数值通过ui.prefab获取是不准确的，修改成代码中动态初始化
			toPos = btnUnitInfo.transform.localPosition;
			// Places the off-screen start 1.5 button widths right of the resting spot. For
			// example, x 200 and width 100 give a start x of 350.
			startPos = new Vector3(toPos.x + (btnUnitInfo.GetComponent<UIWidget>().width) * 1.5f, toPos.y, toPos.z);
		}
	}

	#region BaseFunction
	void Start()
	{
		EventDelegate.Add(btnUnitInfo.onClick,
		() =>
		{
			ArmyInfoWindow.Show3();
		});
		btnUnitInfo.gameObject.SetActive(false);
	}

	void OnDestroy()
	{
		EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, GetHashCode());
	}
	#endregion

	void OnAutoBattleEvent(ZentafenEventArgs args)
	{
		if (args != null && args.eventID == (int)BattleEvent.BattleAutoPlay)
		{
			ArmyInfoWindow.Hide();
			btnUnitInfo.gameObject.SetActive(false);
		}
	}


	void OnCmdExecuteFinishedEvent(ZentafenEventArgs args)
	{
		// Ignored when no unit is current, in auto play, or on the enemy's turn.
		if(args == null || args.eventID != (int)BattleEvent.BattleCmdExecuteFinished
			|| HubDataUtil.Get_CurArmyUnit() == null
			|| BattleController.Instance().autoPlay
            || BattleController.Instance().isEnemyOperation)
		{
			return;
		}
        
        ArmyUnit unit = HubDataUtil.Get_CurArmyUnit();
        // A destroyed current unit hides the button at once, with no slide.
        if (unit.behavior.IsDestroied())
        {
            btnUnitInfo.gameObject.SetActive(false);
            return;
        }

		//某人自动切换兵种或者刚刚进入boss推进（因为现在boss推进也是自动战斗流程）不会弹出单位详情窗口
		if(!btnUnitInfo.gameObject.activeInHierarchy)
		{
			// Slides in only when the button is inactive, so a button that is already showing is
			// not animated again.
			DoShowUnitInfo(true);
		}
        //制作相同单位不退出详情窗口bug
        ArmyInfoWindow.SetClientID(HubDataUtil.Get_CurArmyUnitID());
	}

    void OnBattleFinished(ZentafenEventArgs args)
    {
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

	void OnViewUnitDetailInfoEvent(ZentafenEventArgs args)
	{
		if (args != null && args.eventID == (int)BattleEvent.BattleViewUnitInfo)
		{
			bool bShow = (bool)args.argumets["selected"];
			bool isBuilding = (bool)args.argumets["isBuilding"];
            
            // An "argEx" flag set to true suppresses the whole event.
            if (args.argumets.Contains("argEx") && (bool)args.argumets["argEx"])
            {
                return;
            }

			// Buildings leave the button alone, but the window below is still shown or hidden for
			// them.
			if (!isBuilding)
			{
				DoShowUnitInfo(bShow);
			}

			if (bShow )
			{
				int clientID = (int)args.argumets["clientID"];
				UIPanel uiroot = NGUITools.GetUIRoot().GetComponent<UIPanel>();
				float uiH = uiroot.localCorners[1].y - uiroot.localCorners[0].y;
                // Offsets the window down by half the UI root height, then back up by half the
                // window height plus 10. For example, a height of 720 and a window height of 200
                // give -360 + 100 + 10 = -250.
                Vector3 posOffset = new Vector3(0, -uiH * 0.5f + ArmyInfoWindow.GetWidget().height* 0.5f + 10, 0);
                ArmyInfoWindow.Show(clientID, ArmyInfoWindow.IsVisibleNow(), posOffset);
			}
			else
			{
				ArmyInfoWindow.Hide();
			}
		}
	}

	#region

	public UIButton btnUnitInfo;
	


	private Vector3 toPos = Vector3.zero;
	private Vector3 startPos = Vector3.zero;
	
	#endregion


	
	
    private bool bShowed = false;
    void DoShowUnitInfo(bool bShow)
    {
        // Stored so the finish callback applies the latest requested state, not the one from when
        // it was created.
        bShowed = bShow;

        // Activated first so the slide is visible in both directions; the finish callback hides it
        // again if needed.
        btnUnitInfo.gameObject.SetActive(true);

        TweenPosition t = (btnUnitInfo.gameObject.GetComponent<TweenPosition>() );
        if (t == null)
        {
            t = btnUnitInfo.gameObject.AddComponent<TweenPosition>();
        }
        t.ResetToBeginning();

        t.from = bShow ? startPos : toPos;
        t.to = bShow ? toPos : startPos;
        t.duration = 0.3f;

        t.SetOnFinished(new EventDelegate(
        () =>
        {
            btnUnitInfo.gameObject.SetActive(bShowed);
        }));
        t.PlayForward();
    }
}
