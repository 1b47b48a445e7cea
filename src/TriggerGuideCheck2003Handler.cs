/*
 * Runs level 2003 guide checks on one helper object. Two battle events trigger cutscene dialogs,
 * and every frame the helper tries to set up a drag hint for the catapult stone. Load creates the
 * helper and registers both events under the instance's hash code, and OnDestroy removes every
 * listener under that code. The drag hint appears once the current guide reaches a given ID and is
 * torn down after SetGuideStoneRockFinsih reports success.
 */
using System.Collections;
using Guide;
using HoneyComb;
using PlaneHexMap;
using UnityEngine;

public class TriggerGuideCheck2003Handler : MonoBehaviour
{
    /// <summary>
    /// The first two flags are private and only ever set to true in this class, so each dialog
    /// sequence plays at most once per run of the app.
    /// </summary>
    private static bool _triggerCatapultAttackFinised = false;
    private static bool _fisrtRoundFinishedTrigger = false;
    private static bool _guideStoneRockFinished = false;
    private static TriggerGuideCheck2003Handler _instance;
    private GameObject objDragHander;
    /// <summary>
    /// _obj is never cleared, but Unity makes a destroyed object compare equal to null, so Load can
    /// recreate the helper.
    /// </summary>
    private static GameObject _obj = null;
    public static void Load(long levelID)
    {
        if (IBtInitializer.IsNormal() && NewbiewLevelUtil.IsNewbiewLevel2003(levelID) && _obj == null)
        {
            _obj = new GameObject();
            _obj.name = "TriggerGuideCheck2003Handler";
            _instance = _obj.AddComponent<TriggerGuideCheck2003Handler>();

            EventManager eventSys = BattleController.Instance().eventSys;
            EventDispatcher.RegisterEvent(eventSys, (int) EBTEvent.EB_OnCatapultAttackFinished, _instance.GetHashCode(), _instance.OnCatapultAttackFinisheEvent, ListenerPriority.Priority_Normal);

            EventDispatcher.RegisterEvent(eventSys, (int) EBTEvent.EB_OnSwapBattleOperation, _instance.GetHashCode(), _instance.OnSwapBattleOperation, ListenerPriority.Priority_Normal);

        }
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveAllEventsOnListener(BattleController.Instance().eventSys, this.GetHashCode());
    }

    void OnCatapultAttackFinisheEvent(ZentafenEventArgs args)
    {
        if (args != null && args.eventID == (int)EBTEvent.EB_OnCatapultAttackFinished)
        {
            if (_triggerCatapultAttackFinised == false)
            {
                // The unitID argument is passed to Get_ArmyUnit. Only a Toushiche unit starts the
                // two-part dialog, and OnChatFinishHandler shows the second part when the first
                // closes.
                int belongHexIndex = (int)args.argumets["unitID"];
                ArmyUnit unit = HubDataUtil.Get_ArmyUnit(belongHexIndex);

                if (unit != null && unit.GetAttribute<FightAttribute>().armyType == CArmyType.Toushiche)
                {
                    _triggerCatapultAttackFinised = true;                    
                    Guide.CutsceneDialog.Show(ArmyUtil.GetProtrait(101, CampBelongType.Camp_Mine) + "_e", UIAnchor.Side.BottomLeft, "newbie_guide_10_001", OnChatFinishHandler);
                }
            }
        }
    }

    void OnSwapBattleOperation(ZentafenEventArgs args)
    {
        if (args != null && args.eventID == (int)EBTEvent.EB_OnSwapBattleOperation)
        {
            if (_fisrtRoundFinishedTrigger == false)
            {
                _fisrtRoundFinishedTrigger = true;
                // The battle stays paused until the interlude animation ends and the dialog shown
                // after it is closed.
                BattleController.Instance().Pause();
                new Task(WaitforTransFinsihed());
            }
        }
    }

    IEnumerator WaitforTransFinsihed()
    {
        while (true)
        {
            if (InterludeAnimation.IsActiveNow() == false)
                break;

            yield return null;
        }

        Guide.CutsceneDialog.Show(ArmyUtil.GetProtrait(101, CampBelongType.Camp_Mine) + "_e", UIAnchor.Side.BottomLeft, "newbie_guide_10_003", () => BattleController.Instance().Resume());
        // Destroying the helper also unregisters both events through OnDestroy, so the catapult
        // dialog can no longer trigger after this.
        Destroy(gameObject);
    }

    void OnChatFinishHandler()
    {
        Guide.CutsceneDialog.Show(ArmyUtil.GetProtrait(401, CampBelongType.Camp_Mine) + "_a", UIAnchor.Side.BottomLeft, "newbie_guide_10_002");
    }

    private void GuideDragStoneRock()
    {
        if (objDragHander == null && _guideStoneRockFinished == false)
        {
            // Called every frame from Update, so the hint is built on the first frame the current
            // guide has the matching ID.
            Guide.Guide g = GuideManager.Instance.GetCurGuide();

            if (g.ID == 201099)
            {
                //锁住2D界面的触摸
                TouchManager.Instance.SetUICameraEventMask(ConstInGame.LayerName_GUI);
                GameObject Prefab = Resources.Load("Prefab/UI/NewbieGuide/GuideDragFollow3D") as GameObject;
                objDragHander = GameObject.Instantiate(Prefab) as GameObject;
                //Prefab 上添加了Animation，需要修改层级，否则无法隐藏
                objDragHander.transform.parent = this.transform;
                objDragHander.transform.localPosition = Vector3.zero;
                objDragHander.transform.localScale = new Vector3(1f, 1f, 1f);
                NGUITools.SetLayer(transform.gameObject, LayerMask.NameToLayer("GUI"));
                Destroy(objDragHander.GetComponent<BoxCollider>());

                GuideDragFollow3D arrow = objDragHander.GetComponentInChildren<GuideDragFollow3D>();

                // The arrow tweens from (180, -100) to (350, -230). The helper itself moves above
                // hex 135, offset by -0.2 in x and 0.8 in z, at height 0.5.
                arrow.ArrowDenote(objDragHander.name, ArrowDir.Down, 180f, 350f, -100f, -230f);
                HexNode nodeFrom = WorldUtil.GetHexNode(135);
                Vector3 v3 = new Vector3(nodeFrom.GetWorldPos().x - 0.2f, 0.5f, nodeFrom.GetWorldPos().y + 0.8f);
                transform.position = v3;

                ArmyUnit unit = HubDataUtil.Get_CurArmyUnit();
                ((CatapultBehavior)unit.behavior).GetCatapult()._hookTouchClickHandler += OnHookTouchHandler;
            }
        }
    }
    public static void SetGuideStoneRockFinsih(bool bFinished)
    {
        _guideStoneRockFinished = bFinished;
        // Also unhooks the catapult touch handler from the current unit while _instance is still
        // set.
        ArmyUnit unit = HubDataUtil.Get_CurArmyUnit();
        if (_instance != null && unit != null)
        {
            ((CatapultBehavior)unit.behavior).GetCatapult()._hookTouchClickHandler -= _instance.OnHookTouchHandler;
        }

    }

    void Update()
    {
        GuideDragStoneRock();
        // Once finished, the hint is destroyed and _instance is cleared, which also stops
        // SetGuideStoneRockFinsih from unhooking through it.
        if (_guideStoneRockFinished)
        {
            Destroy(objDragHander);
            _instance = null;
        }
    }

    /// <summary>
    /// While the hint is up and the drag is unfinished, a tap on the catapult shows a tip.
    /// </summary>
    private void OnHookTouchHandler()
    {
        if (objDragHander != null && _guideStoneRockFinished == false)
        {
            TipShow.MsgTipInfo(I2.Loc.ScriptLocalization.Get("NewbieGuide_DragStoneUnValid"));
        }
    }

}
