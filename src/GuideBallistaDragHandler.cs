/*
 * Guide step that teaches dragging the ballista. On begin it attaches a drag hint to the current
 * army unit, locks UI touches to the GUI layer and readies the ballista to attack. Progress comes
 * from outside through the two static setters, and OnUpdate reacts to them. A finished drag
 * removes the hint and its touch hook, and a later press-up finishes the step and restores the UI
 * layer.
 */
using UnityEngine;
using Guide;
using PlaneHexMap;

public class GuideBallistaDragHandler : GuideHandler
{
    public GuideBallistaDragHandler(uint guide)
        : base(guide)
    {
        
    }
    /// <summary>
    /// These are static, so they are shared by every instance and keep their value between steps
    /// until the setters change them.
    /// </summary>
    static bool _guideDragNujianFinished = false;
    static bool _guideDragOnPressUpFinished = false;
    private GameObject _objDragHander = null;
    private ArmyUnit unit;
    public override void OnBegin()
    {
        base.OnBegin();
        unit = HubDataUtil.Get_CurArmyUnit();
        GuideDragNujian();
    }

    public override void FinishGuide()
    {
      
        base.FinishGuide();
        
    }

    public override void OnUpdate()
    {
        base.OnUpdate();
        if (_guideDragNujianFinished && _objDragHander != null)
        {
            ((Ballista2Behavior)unit.behavior).GetBallisa()._hookTouchClickHandler -= OnHookTouchHandler;
            GameObject.Destroy(_objDragHander);
        }
        
        if(_guideDragOnPressUpFinished)
        {
            FinishGuide();
            _guideDragOnPressUpFinished = false;
            //解锁2D界面的触摸 
            TouchManager.Instance.SetUICameraEventMask(ConstInGame.LayerName_UI);
        }
    }

    
    private void GuideDragNujian()
    {
        // Runs only while no hint exists and the drag is not done. The arrow tweens straight down,
        // from (35, -120) to (35, -280).
        if (_objDragHander == null && _guideDragNujianFinished == false)
        {
            //锁住2D界面的触摸
            TouchManager.Instance.SetUICameraEventMask(ConstInGame.LayerName_GUI);
            GameObject Prefab = Resources.Load("Prefab/UI/NewbieGuide/GuideDragFollow3D") as GameObject;
            _objDragHander = GameObject.Instantiate(Prefab) as GameObject;
            
            _objDragHander.transform.parent = unit.behavior.transform;
            _objDragHander.transform.localPosition = Vector3.zero;
            _objDragHander.transform.localScale = new Vector3(1f, 1f, 1f);
            GameObject.Destroy(_objDragHander.GetComponent<BoxCollider>());

            GuideDragFollow3D arrow = _objDragHander.GetComponentInChildren<GuideDragFollow3D>();
           
            ArmyOperatePanel.DestroyPanel();
            //选中弩炮
            ((Ballista2Behavior)unit.behavior).DoReadyforAttack();
            arrow.ArrowDenote(_objDragHander.name, ArrowDir.Down, 35f, -120f, -280f);
            ((Ballista2Behavior)unit.behavior).GetBallisa()._hookTouchClickHandler += OnHookTouchHandler;
        }
    }

    public static void SetGuideNujianDragFinished(bool bFinished)
    {
        _guideDragNujianFinished = bFinished;
    }

    public static void SetGuideDragOnPressFinished(bool finished)
    {
        // A press-up counts only after the drag has been reported finished; earlier calls are
        // ignored.
        if(_guideDragNujianFinished == true)
             _guideDragOnPressUpFinished = finished;
    }

    /// <summary>
    /// While the hint is up and the drag is unfinished, a tap on the ballista shows a tip instead.
    /// </summary>
    private void OnHookTouchHandler()
    {
        if (_objDragHander != null && _guideDragNujianFinished == false)
        {
            TipShow.MsgTipInfo(I2.Loc.ScriptLocalization.Get("NewbieGuide_DragStoneUnValid"));
        }
    }

}
