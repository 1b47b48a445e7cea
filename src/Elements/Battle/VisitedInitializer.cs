/*
 * Sets up a view-only visit of the battle scene. There is no dumping, the coroutine never starts,
 * and no execute scheduler is set, so both CommandScheduler passes execute nothing. LoadInit
 * disables flow, loads battle audio but plays the major city music, and installs
 * VistedTouchHandler and camera view 1. It does not start the controller, and it announces
 * Load_Complete.
 */
namespace Elements.Battle
{
    using PlaneHexMap;
    
    public class VisitedInitializer : IBtInitializer
    {
    	public VisitedInitializer()
    	{
    	}
    	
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
	        AudioManager.PlaySceneMusic(MajorCitySceneHandler.sceneName, false);
	        TouchManager.Instance.SetTouchHandle(new VistedTouchHandler());
	        BCameraTransController.Instance().AdjustView1();
	        LoadInitCom();
	        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)BattleViewHandlerEvent.Load_Complete));	        
	    }
    }
}
