/*
 * Prepares a live battle. DataInit installs a BattleDumper, a never-starting coroutine and the
 * normal executor. It seeds the random generator and records the player id, report id, seed,
 * forces, mode, island, PvP, strategy and additional data. LoadInit enables flow, starts audio,
 * installs BattleTouchHandler, starts the controller and camera, and finally announces
 * Load_Complete.
 */
namespace Elements.Battle
{
	using PlaneHexMap;
	using System;

	public class NormalInitializer : IBtInitializer
	{
		public NormalInitializer()
		{
			dataImporter = new NormalDataImporter(); ;
		}

		public override void DataInit()
		{
			base.DataInit();
			DumperManager.Instance().SetDumper(new BattleDumper());
			DumperManager.Instance().Dumper.Start();
			BattleController.Instance().SetSchedulerCoroutine(new NullScheduleCoroutine());
			BattleController.Instance().SetExecutorScheduler(new NormalExecuteScheduler());

			// This one seed goes to the random generator, the report and the dump; RptInitializer
			// later re-seeds from the seed its importer returns.
			int seed = System.Environment.TickCount;
			IRandomUtil.Init(seed);

			BattleReport.Instance().InitStart(seed);
			Player player = DataManager.Instance().Player;
			// A missing player is recorded as id 0.
			DumperManager.Instance().Dumper.DumpPlayerID((player != null) ? player.Player_id : 0);
			DumperManager.Instance().Dumper.DumpReportId(BattleReport.Instance().Data().battleID);
			DumperManager.Instance().Dumper.DumpRandomSeed(seed);

			BattleData battle = WorldBattle.GetInstance().battleData;
			DumperManager.Instance().Dumper.DumpForces(battle.forces);
			DumperManager.Instance().Dumper.DumpBattleMode((int)WorldBattle.GetInstance().GetBattleType());
			DumperManager.Instance().Dumper.DumpIslandData(battle.island);
			DumperManager.Instance().Dumper.DumpPVPDatas(battle.pvp_objs);
			DumperManager.Instance().Dumper.DumpStrategyData();
			DumperManager.Instance().Dumper.DumpAdditionalData();
		}

		public override void LoadInit(bool autoPlay)
		{
			base.LoadInit(autoPlay);
			SetFlowEnable(true);
			AudioManager.Load(BattleSceneHandler.sceneName);
			AudioManager.PlaySceneMusic(BattleSceneHandler.sceneName, false);
			TouchManager.Instance.SetTouchHandle(new BattleTouchHandler());
	        BattleController.Instance().Start(autoPlay);
	        BCameraTransController.Instance().AdjustView2(autoPlay);
	        NewbiewLevelUtil.Load();
	        
	        BattleEventment ment = BattleController.Instance().battleEventment;
	        ment.ShowInitObjects(EvtObjectType.EvtObj_Type_Bure);
	        ment.AdapterUpdate();
	        
	        // init camera
	        VectorLine.SetCamera(UnityEngine.Camera.main);
	        
	        LoadInitCom();
	        // Load_Complete is dispatched last, after LoadInitCom, so listeners see a fully set-up
	        // scene.
	        EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)BattleViewHandlerEvent.Load_Complete));
		}
	}
}
