/*
 * Prepares report playback. DataInit uses an EmptyDumper and an RptScheduleCoroutine, imports the
 * report, re-seeds the random generator with the recorded seed, and builds BattleData from the
 * imported report id, island, attacker forces and PvP data. LoadInit disables flow, installs
 * NullTouchHandler, starts the controller and announces Load_Complete.
 */
namespace Elements.Battle
{
    using PlaneHexMap;
    
    public class RptInitializer : IBtInitializer
    {
    	public RptInitializer()
    	{
			dataImporter = new ReportDataImporter();
    	}
		
		public override void DataInit()
		{
			base.DataInit();
			DumperManager.Instance().SetDumper(new EmptyDumper());
			DumperManager.Instance().Dumper.Start();
	        BattleController.Instance().SetSchedulerCoroutine(new RptScheduleCoroutine());
	        BattleController.Instance().SetExecutorScheduler(new NormalExecuteScheduler());
	        
	        // DoImport must run before the getters below, which read what it imported.
	        dataImporter.DoImport();
	        int seed = dataImporter.GetRandomSeed();
	        IRandomUtil.Init(seed);
	        
	        // The BattleData is passed to PrepareBattleData before loading, so LoadInit works on
	        // the imported battle.
	        BattleData battle = new BattleData(
	        	dataImporter.GetReportID(),
				dataImporter.GetWorldIslandData(),
				dataImporter.GetAttackerForces(),
				dataImporter.GetPVPData()        	
			);
			
		    WorldBattle.GetInstance().PrepareBattleData(battle);
		    IBtInitializer.exRoleAICamp = true;
	    }
	    
	    public override void LoadInit(bool autoPlay)
	    {
			base.LoadInit(autoPlay);
			SetFlowEnable(false);	        
	        IBSTouch.InitCreate();
	        AudioManager.Load(BattleSceneHandler.sceneName);
	        AudioManager.PlaySceneMusic(BattleSceneHandler.sceneName, false);
	        TouchManager.Instance.SetTouchHandle(new NullTouchHandler());
	        BattleController.Instance().Start(autoPlay);
	        BCameraTransController.Instance().AdjustView2(autoPlay);
	        
	        BattleEventment ment = BattleController.Instance().battleEventment;
	        ment.ShowInitObjects(EvtObjectType.EvtObj_Type_Bure);
	        ment.AdapterUpdate();
	        
	        LoadInitCom();
	        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)BattleViewHandlerEvent.Load_Complete));	        
	    }
    }
}
