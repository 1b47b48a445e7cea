/*
 * Replays recorded per-round dump nodes, one node per tick, waiting each time until the command
 * scheduler is idle. The first node of the current round is converted through the data importer
 * and removed. When a round's list empties, the coroutine moves to the next round and bumps the
 * controller's round index. Once all rounds are used up it stops, then either resumes autoplay or,
 * if a side has already won, dispatches Battle_Finished.
 */
namespace Elements.Battle
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
	
    public class AbScheduleCoroutine : IDPScheduleCoroutine
    {
        /// <summary>
        /// Index into mlstRoundDumpNodes of the round being replayed; it only ever increases.
        /// </summary>
        private int curIndex;
        public AbScheduleCoroutine()
        {
        }

        protected override void CommandTickScheduler()
        {
        	// With no recorded rounds at all, the coroutine stops on its first tick and reports a
        	// result only if one is already decided.
        	if(mlstRoundDumpNodes == null)
        	{
        		Stop();
        		int abnormalFinished = IsAbnormalBattleFinished();
        		if(abnormalFinished != -1)
        		{
					AbnormalBattleFinishedNotify(abnormalFinished);
        		}
        		return;
        	}
        	
            CommandScheduler commandScheduler = BattleController.Instance().commandScheduler;
            // Waiting for an idle scheduler means the commands produced by one converted node
            // finish before the next node is converted.
            if ((mlstRoundDumpNodes != null) && !commandScheduler.IsBusyNow())
            {
                if (curIndex >= mlstRoundDumpNodes.Count)
                {
                	Stop();
                	int finish = IsAbnormalBattleFinished();
                	if(finish == -1)
                	{
						BattleController.Instance().AutoPlay(true);
                	}
                	else
                	{
                		AbnormalBattleFinishedNotify(finish);
                	}                	                	
                    return;
                }
                List<DumpNodeInfo> lstDumpOneCommand = mlstRoundDumpNodes[curIndex];
                if(lstDumpOneCommand.Count > 0)
                {
                	DumpNodeInfo node = lstDumpOneCommand[0];
					IBtInitializer.Ptr().GetDataImporter().GetDataCovert().Convert(node.data);
					mlstRoundDumpNodes[curIndex].Remove(node);
                }

                if (mlstRoundDumpNodes[curIndex].Count == 0)
                {
                    curIndex++;
                    BattleController.Instance().IncRoundIndex();
                }
            }
        }
        
        /// <summary>
        /// Returns -1 while undecided. Attacker victory is checked first: a city that exists and is
        /// destroyed, or Is_AllArmyUnitsDeathOnLogic(true); &amp;&amp; binds tighter than ||, so
        /// either condition suffices. Defender victory follows when
        /// Is_AllArmyUnitsDeathOnLogic(false) holds.
        /// </summary>
        public static int IsAbnormalBattleFinished()
        {
        	int finishedResult = -1;
        	ArmyUnit city = HubDataUtil.Get_CityArmyUnit();
        	if(city != null && city.IsDestroied() || HubDataUtil.Is_AllArmyUnitsDeathOnLogic(true))
        	{
        		finishedResult = (int)BattleCSharpEvent.AttackerVictory;
        	}
        	else if (HubDataUtil.Is_AllArmyUnitsDeathOnLogic(false))
        	{
        		finishedResult = (int)BattleCSharpEvent.DefenderVictory;
        	}
        	return finishedResult;
        }
        public static void AbnormalBattleFinishedNotify(int result)
        {
        	// The result code goes under the "result" key of the Battle_Finished event arguments.
        	System.Collections.Hashtable args = new System.Collections.Hashtable();        	
        	args.Add("result", result);
        	EventDispatcher.OnEvent(BattleController.Instance().eventSys, new ZentafenEventArgs((int)BattleViewHandlerEvent.Battle_Finished, args));
        	Debug.Log("后台战斗计算结果：" + result);
        }
    }
}
