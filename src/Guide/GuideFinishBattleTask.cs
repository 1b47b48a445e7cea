/*
 * Guide step that waits for the battle result to reach the server, then either finishes or rewinds
 * the current guide task. A win, a story battle or level 2005 finishes the step. Any other result
 * reuses the handler of every guide that was running or finished, then resets the task so it plays
 * again.
 */
using System;
using System.Collections.Generic;
namespace Guide
{
	public class GuideFinishBattleTask : GuideHandler
	{
		public GuideFinishBattleTask(GuideEnum ID) : base((uint)ID)
		{}
		
		public override void OnBegin()
		{
			base.OnBegin();
			GuideManager.UnHook();
		}
		
		public override void OnUpdate()
		{
			base.OnUpdate();
			if(BattleController._isSendServerSuccess)
			{
				// Clearing the shared flag first means each successful send is handled only once.
				BattleController._isSendServerSuccess = false;
				
				if(BattleReport.Instance().Result().resultCode == ResultCode.Win 
				   || BattleController.isStory
				   || BattleReport.Instance().Data().island.data.Level_player_id == 2005) //2005 新手引导里加的  战斗不判断输赢
				{
					LogDebug.Log("GuideFinishBattleTask FinishGuide:resultCode:" + BattleReport.Instance().Result().resultCode + " isStory:" + BattleController.isStory);
					FinishGuide();
				}
				else
				{
					LogDebug.Log("GuideFinishBattleTask Reset:resultCode:" + BattleReport.Instance().Result().resultCode + " isStory:" + BattleController.isStory);
					GuideTask curGuideTask = GuideManager.Instance.Cur;
					if(curGuideTask != null)
					{
						Dictionary<uint, Guide>.Enumerator gs = curGuideTask.Guides.GetEnumerator();
						while (gs.MoveNext())
						{
							Guide guide = gs.Current.Value;
							if(guide.IsRunning() || guide.IsFinish())
							{
								GuideHandler handler = GuideHandlerFactory.Instance().GetHandler(guide.ID, guide.Type);
								if(handler != null)
								{
									handler.Reuse();
								}
							}
						}
						curGuideTask.Reset();
					}
				}
			}
		}
		
		public override void OnUpdateUnIdentical()
		{
		}
	}
}
