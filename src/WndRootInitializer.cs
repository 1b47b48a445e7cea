/*
 * Sets up the battle HUD when the battle UI event arrives. Awake stores the singleton and
 * registers OnUIInitStartEvent for event 1004, and that handler picks investigation, visit, PVP or
 * story, report or normal battle, activating one group of the inspector-assigned menu transforms
 * and hiding the others. Showing the normal UI also slides its menus in from off-screen with
 * position tweens. PlayTweenPositionReadyforStart slides the three investigation menus out and
 * counts their finish callbacks down, so the caller's handler runs once, after the last one ends.
 * ShowReportThirdActive loads a sign-in prefab and pins it near the UI's top-left corner.
 */
using System;
using UnityEngine;
using HoneyComb;

public class WndRootInitializer : MonoBehaviour
{
    public Transform topLeftMenu;            // 左上角按钮区域
    public Transform topRightMenu;           // 右上角按钮区域
    public Transform bottomMenu;             // 中间添加部队区域
    public Transform bottomRightMenu;        // 右下角按钮区域
    public Transform bottomLeftMenu;         // 左下角按钮区域
    public Transform reportExitMenu;         // 重置界面
    public Transform battleReportTip;        // 战报提示
    public Transform assertSpeedMenu;        // 战斗加速
    public Transform topCenterMenu;          // 上中间
    public Transform invesTopLeftMenu;       // 侦查显示的左上角
    public Transform invesBotLeftMenu;       // 侦查显示的左下角
    public Transform invesBotRightMenu;      // 侦查显示的右下角
    public Transform visitBotRightMenu;      // 造访显示的右下角
    public Transform visitTopLeftMenu;       // 造访显示左上角
    public Transform visitPlayRes;			 // 造访玩家资源
    public Transform ReportTLeftMenu;        // 战报左上角
    public Transform ReportRightMenu;        // 战报右侧  

    /// <summary>
    /// Set in Awake and returned by Instance(); null before any Awake has run.
    /// </summary>
    private static WndRootInitializer instance = null;

    /// <summary>
    /// Number of slide-out tweens still running; each finish callback lowers it by one.
    /// </summary>
    private int _uiMovingCounter;
    private OnVoidHandler _finishedHandler1;

    void Awake()
    {
        instance = this;

        EventManager battleEventSys = BattleController.Instance().eventSys;
        // Registered under this object's hash code; if this has not happened before event 1004 is
        // raised, the menu groups keep whatever state the scene gave them.
        EventDispatcher.RegisterEvent(battleEventSys, 1004,                                                                          // 事件类型
                                       this.GetHashCode(),                                                                           // 监听者
                                       new EventListener.EventNotifyFunc(OnUIInitStartEvent), ListenerPriority.Priority_Hight);      // 注册回调处理，优先级
    }

    void OnDestory()
    {
        instance = null;
    }

    public static WndRootInitializer Instance()
    {
        return instance;
    }
    
    private void OnUIInitStartEvent(ZentafenEventArgs args)
    {
        if (args != null && args.eventID == 1004)			// 战斗UI显示
        {
            if (IBtInitializer.IsInvesigation())			// 侦查
            {
            	ShowInvestigatioinUI();
            }
            else if (IBtInitializer.IsVisited())			// 造访
            {
				ShowVistedUI();
            }
            else
            {
                // Investigation and visit menus are hidden first so only one mode's group ends up
                // active.
                ShowVisitUI(false);
                ShowInvestigatioinUI(false);

                // PVP and story battles show neither the normal nor the report menus; story adds
                // the sign-in overlay on top.
                if (BattleSimulator.simulatorType == SimulatorType.Simulator_PVP || BattleController.isStory)
                {
                    ShowNormalUI(false);
                    ShowReportUI(false);

                    if (BattleController.isStory)
                    {
                        ShowReportThirdActive();
                    }
                }
                else if (IBtInitializer.IsReport())
                {
                    ShowNormalUI(false);
                    ShowReportUI(true);
                    // Report mode turns topCenterMenu back on after ShowNormalUI(false) has hidden
                    // it with the rest of the normal group.
                    topCenterMenu.gameObject.SetActive(true);
                }
                else
                {
                    ShowNormalUI(true);
                    ShowReportUI(false);
                }
            }       
        }
    }

    // 位置动画。(父节点，from, to,  持续时间)
    private void TweenPosPlay(GameObject obj, Vector3 from, Vector3 to, float during, EventDelegate.Callback callback = null)
    {
        // from is the start and to the end; callback may be null, as PlayTweenPositionInStart
        // passes.
        TweenPosition tp = obj.AddComponent<TweenPosition>();
        tp.ResetToBeginning();
        tp.from = from;
        tp.to = to;
        tp.duration = during;  
        tp.SetOnFinished(callback);
        tp.PlayForward();  //  可以执行onFinished中的回调函数

    }

    public void PlayTweenPositionReadyforStart(OnVoidHandler handler)			// 侦查造访时，界面缩进
    {
        // Must equal the number of TweenPosPlay calls below, because the handler fires only when
        // the counter reaches 0.
        _uiMovingCounter = 3;
        this._finishedHandler1 = handler;
        //  左上角
        Vector2 screenSize = NGUITools.screenSize;					// 屏幕尺寸
        Vector3 morepos = Vector3.zero;								// 起始pos
        Vector3 frompos = Vector3.zero;							    // 目的pos
		                                                          
		
		 float during = 0.5f;										// tween 的时间
        // offset is the gap from the menu to half the screen width; the target moves left by twice
        // that. Example: screen 1280 wide and menu x -500 give offset 1140 and target x -2780.
        float offset = screenSize.x / 2 - invesTopLeftMenu.localPosition.x; 
        morepos = invesTopLeftMenu.localPosition;
        frompos.Set(invesTopLeftMenu.localPosition.x - offset * 2, invesTopLeftMenu.localPosition.y, invesTopLeftMenu.localPosition.z  );

        TweenPosPlay(invesTopLeftMenu.gameObject, morepos, frompos, during, TwpInvesReadyforFinished);

        //  左下角
        offset = screenSize.x / 2 - invesBotLeftMenu.localPosition.x;
        morepos = invesBotLeftMenu.localPosition;
        frompos.Set(invesBotLeftMenu.localPosition.x - offset * 2, invesBotLeftMenu.localPosition.y, invesBotLeftMenu.localPosition.z  );

        TweenPosPlay(invesBotLeftMenu.gameObject.gameObject, morepos, frompos, during, TwpInvesReadyforFinished);

        //  右下角
        during = 0.4f;
        offset = screenSize.x/2 - invesBotRightMenu.localPosition.x;
        morepos = invesBotRightMenu.localPosition;
        // The right menu moves right by 4.6 offsets in 0.4 s. Example: screen 1280 and x 500 give
        // offset 140 and target x 1144.
        frompos.Set(invesBotRightMenu.localPosition.x + offset * 4.6f, invesBotRightMenu.localPosition.y, invesBotRightMenu.localPosition.z  );

        TweenPosPlay(invesBotRightMenu.gameObject.gameObject, morepos, frompos, during, TwpInvesReadyforFinished);
    }

    private void TwpInvesReadyforFinished()
    {
         _uiMovingCounter--;
        // Only the last of the three callbacks reaches 0 and runs the handler.
        if (_uiMovingCounter == 0)
        {
            Debug.Log("UI界面已全部缩进, 启用云切屏");
            if (_finishedHandler1 != null)
                _finishedHandler1();
        }
    }

    void OnDestroy()
    {
        // Removes every listener registered under this object's hash code, including the event
        // 1004 handler.
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, this.GetHashCode());
    }
    
    // 显示ui 
    private void ShowNormalUI(bool bActive)
    {
        topCenterMenu.gameObject.SetActive(bActive);
        topLeftMenu.gameObject.SetActive(bActive);
        topRightMenu.gameObject.SetActive(bActive);
        bottomRightMenu.gameObject.SetActive(bActive);
        battleReportTip.gameObject.SetActive(bActive);
        bottomLeftMenu.gameObject.SetActive(bActive);

        if (bActive)
        {
            // Only showing plays the slide-in; hiding just deactivates the menus.
            PlayTweenPositionInStart();
        }
    }

    // 播放ui动画，开始时
    private void PlayTweenPositionInStart()
    {
        Vector2 screenSize = NGUITools.screenSize;
        Vector3 morepos = Vector3.zero;								// 起始pos
        Vector3 curpos = Vector3.zero;								// 目的pos
		float duringStart = 0.7f;
		
		//  左上角
         float offset = screenSize.x/2 - topLeftMenu.localPosition.x;
        curpos = topLeftMenu.localPosition;
        morepos.Set(topLeftMenu.localPosition.x - offset * 0.5f, topLeftMenu.localPosition.y, topLeftMenu.localPosition.z  );

        TweenPosPlay(topLeftMenu.gameObject, morepos, curpos, duringStart, null);
        
        //  中间上
        offset = screenSize.y/2 - topCenterMenu.localPosition.y;
        curpos = topCenterMenu.localPosition;
        // Top center starts higher by the gap to the top edge: screen height 720 and y 300 give
        // offset 60 and start y 360.
        morepos.Set(topCenterMenu.localPosition.x, topCenterMenu.localPosition.y + offset, topCenterMenu.localPosition.z  );

        TweenPosPlay(topCenterMenu.gameObject, morepos, curpos, duringStart);

        //  右上角
        offset = screenSize.x/2 - topRightMenu.localPosition.x;
        curpos = topRightMenu.localPosition;
        morepos.Set(topRightMenu.localPosition.x + offset, topRightMenu.localPosition.y, topRightMenu.localPosition.z  );

        TweenPosPlay(topRightMenu.gameObject, morepos, curpos, duringStart);

        //  左下角
        offset = screenSize.x / 2 - bottomLeftMenu.localPosition.x;
        curpos = bottomLeftMenu.localPosition;
        morepos.Set(bottomLeftMenu.localPosition.x - offset * 0.5f, bottomLeftMenu.localPosition.y, bottomLeftMenu.localPosition.z  );

        TweenPosPlay(bottomLeftMenu.gameObject.gameObject, morepos, curpos, duringStart);

        //  右下角
        offset = screenSize.x / 2 - bottomRightMenu.localPosition.x;
        curpos = bottomRightMenu.localPosition;
        // Bottom right starts two offsets further right, so it travels farther than the top-right
        // menu.
        morepos.Set(bottomRightMenu.localPosition.x + offset * 2, bottomRightMenu.localPosition.y, bottomRightMenu.localPosition.z  );
        TweenPosPlay(bottomRightMenu.gameObject, morepos, curpos, duringStart);
    }

    // 战报ui
    public void ShowReportUI(bool bActive)
    {
        reportExitMenu.gameObject.SetActive(bActive);
        assertSpeedMenu.gameObject.SetActive(bActive);
        ReportTLeftMenu.gameObject.SetActive(bActive);
        ReportRightMenu.gameObject.SetActive(bActive);
    }

    // 战报官方账户名显示
    public void ShowReportThirdActive()
    {
        // The delegate receives the loaded object and builds the overlay from it.
        Asset.Load(PathConst.ResUIRoot + "UIGoogleSignin/GoogleSignIn.prefab",
            delegate(UnityEngine.Object obj)
            {
                GameObject o = Instantiate(obj) as GameObject;
                UIWidget widget = o.GetComponent<UIGoogleSignIN>().btnSignIn.GetComponent<UIWidget>();
                float tipHeight = o.GetComponent<UIGoogleSignIN>().labTip.GetComponent<UIWidget>().height;

                o.transform.parent = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI")).transform;
                o.transform.localScale = new Vector3(1, 1, 1);

                UIPanel panel = NGUITools.GetUIRoot().GetComponent<UIPanel>();
                // NGUI corner 0 is bottom-left, 1 top-left and 3 bottom-right, so these
                // differences are the panel's width and height.
                float width = (panel.localCorners[3] - panel.localCorners[0]).x;
                float height = (panel.localCorners[1] - panel.localCorners[0]).y;
                // Keeps the button 10 units in from the left edge and the tip label's height plus
                // 10 below the top. Example: width 1280 and a button 200 wide give x -640 + 100 +
                // 10 = -530.
                o.transform.localPosition = new Vector3(-width * 0.5f + widget.width * 0.5f + 10, height * 0.5f - widget.height * 0.5f - tipHeight - 10, 0);
            });
    }

    // 侦查UI
    // 现实侦查UI
    public void ShowInvestigatioinUI()
    {
        // Hides the other groups before showing the investigation menus, so only this group is
        // active.
        ShowVisitUI(false);
        ShowNormalUI(false);
        ShowReportUI(false);
        ShowInvestigatioinUI(true);
    }

    //  显示侦查UI
    public void ShowInvestigatioinUI(bool bActive)
    {
        invesTopLeftMenu.gameObject.SetActive(bActive);
        invesBotLeftMenu.gameObject.SetActive(bActive);
        invesBotRightMenu.gameObject.SetActive(bActive);
    }

    // 造访UI
    public void ShowVisitUI(bool bActive)
    {
        visitBotRightMenu.gameObject.SetActive(bActive);
        visitTopLeftMenu.gameObject.SetActive(bActive);
		visitPlayRes.gameObject.SetActive(bActive);
    }

    public void ShowVistedUI()
    {
        // Visit mode shows only the visit menus and hides the investigation, normal and report
        // groups.
        ShowVisitUI(true);
		ShowInvestigatioinUI(false);
		ShowNormalUI(false);
        ShowReportUI(false);
    }
   
}
