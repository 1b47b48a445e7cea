/*
 * Prepares an investigation battle: an empty dumper, a null schedule coroutine and no executor
 * scheduler. On load it disables the camera's PlaneFowEffect, plays reconnaissance music, installs
 * the investigation touch handler and camera view, runs the shared scene setup and fires the
 * drag-selected event.
 */
using UnityEngine;
using Elements.Battle;

public class InvesInitializer : IBtInitializer
{    
    public InvesInitializer()
        :base()
    {}

    public override void DataInit()
    {
        base.DataInit();

        DumperManager.Instance().SetDumper(new EmptyDumper());
        BattleController.Instance().SetSchedulerCoroutine(new NullScheduleCoroutine());
        BattleController.Instance().SetExecutorScheduler(null);
    }

    public override void LoadInit(bool autoPlay)
    {
        base.LoadInit(autoPlay);
        SetFlowEnable(false);
        
        AudioManager.Load(BattleSceneHandler.sceneName);
        AudioManager.PlaySceneMusic("reconnaissance", true);

        TouchManager.Instance.SetTouchHandle(new BattleInvesTouchHandler());
        BCameraTransController.Instance().AdjustView1();
        LoadInitCom();

        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs(AppEventType.BATTLE_INVER_ARMY_DRAG_SELECTED, null));
    }
}
