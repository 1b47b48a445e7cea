/*
 * Plays back recorded rounds from BattleReport. On each tick where the coroutine is started and
 * the command scheduler is idle, it fetches the round at currentRoundIndex and queues one side's
 * commands. Sides are taken in the order attacker, attacker assister, defender, one per idle tick.
 * nextOrptExuector remembers which side comes next, and once it is Unknown the round index
 * advances. The UI hears about new round numbers and about switches to the assister or defender
 * side.
 */
namespace Elements.Battle
{
    using System.Collections;
    
    public class RptScheduleCoroutine : ISchedulerCoroutine
    {
        /// <summary>
        /// Index into BattleReport's rounds; it advances as soon as the current round has no side
        /// left to queue.
        /// </summary>
        private int currentRoundIndex;
        private OprtExecutor currentOprtExecutor;
        /// <summary>
        /// Unknown means the next idle tick starts a fresh round rather than continuing the current
        /// one.
        /// </summary>
        private OprtExecutor nextOrptExuector;
        private BattleRound currentRound;
        public RptScheduleCoroutine()
        {
        }

        public override bool TickSchedule()
        {
            if (base.TickSchedule())
            {
                CommandScheduler commandScheduler = BattleController.Instance().commandScheduler;
                if (!commandScheduler.IsBusyNow())
                {
                    // Refetched on every idle tick. While sides remain the index is unchanged, so
                    // the same round comes back.
                    currentRound = BattleReport.Instance().GetRoundData(currentRoundIndex);
                    if (currentRound == null)
                    {
                        // Past the last round nothing is queued, but true is still returned and
                        // polling continues.
                        return true;
                    }
                    DoCommandScheduler();
                    return true;
                }
            }
            return false;
        }
		
		private void DoCommandScheduler()
		{
			if (nextOrptExuector == OprtExecutor.Unknown)
            {
            	DoRoundStartExecutor();
            }
            else
            {
            	// The controller's round index is bumped on each side switch within a round, not
            	// when a round starts.
            	BattleController.Instance().IncRoundIndex();
				DoNextStartOprtExecutor();
            }
		}
		
		private void DoRoundStartExecutor()
		{
            CommandScheduler commandScheduler = BattleController.Instance().commandScheduler;
            // Example: attacker 3, assister 0, defender 2. The first tick queues the attacker
            // commands and sets next to Defencer. The next idle tick queues the defender commands,
            // sets next to Unknown and advances the round. A defender-only round finishes in a
            // single tick.
            if (currentRound.lstAttackerCommands.Count > 0)
            {
                commandScheduler.AddCommandRange(currentRound.lstAttackerCommands);
                BattleController.Instance().SetCurOperation(Operation.Mine);
                currentOprtExecutor = (currentRound.lstAttackerCommands.Count > 0) ? OprtExecutor.Attacker : OprtExecutor.Unknown;
                nextOrptExuector = (currentRound.lstAssisterCommands.Count > 0) ? OprtExecutor.Attacker_Assister : OprtExecutor.Defencer;
            }
            else if (currentRound.lstAssisterCommands.Count > 0)
            {
                commandScheduler.AddCommandRange(currentRound.lstAssisterCommands);
                BattleController.Instance().SetCurOperation(Operation.Mine);
                currentOprtExecutor = (currentRound.lstAssisterCommands.Count > 0) ? OprtExecutor.Attacker_Assister : OprtExecutor.Unknown;
                nextOrptExuector = (currentRound.lstDefencerCommands.Count > 0) ? OprtExecutor.Defencer : OprtExecutor.Unknown;
            }
            else
            {
                commandScheduler.AddCommandRange(currentRound.lstDefencerCommands);
                BattleController.Instance().SetCurOperation(Operation.Enemy);
                currentOprtExecutor = (currentRound.lstDefencerCommands.Count > 0) ? OprtExecutor.Defencer : OprtExecutor.Unknown;
                nextOrptExuector = OprtExecutor.Unknown;
				// Only this branch announces the executor at round start, since attacker turns are
				// never announced.
				UINotifyOnRoundExecutorChanged();
            }
            
            if (nextOrptExuector == OprtExecutor.Unknown)
            {
                currentRoundIndex++;
            }
            // The round number is announced only at round start, one-based; recorded index 0 shows
            // as 1.
            UINotifyOnRoundPlayChanged();
		}
		
		private void DoNextStartOprtExecutor()
		{
            CommandScheduler commandScheduler = BattleController.Instance().commandScheduler;
            if (nextOrptExuector == OprtExecutor.Attacker_Assister)
            {
                currentOprtExecutor = (currentRound.lstAssisterCommands.Count > 0) ? OprtExecutor.Attacker_Assister : OprtExecutor.Unknown;
                // Defencer is set next even when the defender list is empty. AddCommandRange
                // ignores empty lists, so the scheduler stays idle and the following tick starts
                // the next round.
                nextOrptExuector = OprtExecutor.Defencer;
                commandScheduler.AddCommandRange(currentRound.lstAssisterCommands);
                // The operation is read before it is switched to Mine, so the assister switch is
                // announced only when coming from the enemy's turn.
                bool isEnemyOperation = BattleController.Instance().isEnemyOperation;
                BattleController.Instance().SetCurOperation(Operation.Mine);
                if (isEnemyOperation)
                {
                    UINotifyOnRoundExecutorChanged();
                }
            }
            else if (nextOrptExuector == OprtExecutor.Defencer)
            {
                currentOprtExecutor = (currentRound.lstDefencerCommands.Count > 0) ? OprtExecutor.Defencer : OprtExecutor.Unknown;
                nextOrptExuector = OprtExecutor.Unknown;
                commandScheduler.AddCommandRange(currentRound.lstDefencerCommands);
                BattleController.Instance().SetCurOperation(Operation.Enemy);
                UINotifyOnRoundExecutorChanged();
            }

            if (nextOrptExuector == OprtExecutor.Unknown)
            {
                currentRoundIndex++;
            }			
		}
		

        private void UINotifyOnRoundPlayChanged()
        {
            Hashtable hashtable = new Hashtable();
            hashtable.Add("roundIndex", currentRound.roundIndex + 1);
            EventManager eventSys = BattleController.Instance().eventSys;
            EventDispatcher.OnEvent(eventSys, new ZentafenEventArgs((int)BattleViewHandlerEvent.SetRoundIndex, hashtable));
        }

        private void UINotifyOnRoundExecutorChanged()
        {
            // Only switches to the assister or defender are sent; attacker turns raise no event.
            if ((currentOprtExecutor == OprtExecutor.Attacker_Assister) || (currentOprtExecutor == OprtExecutor.Defencer))
            {
                Hashtable hashtable = new Hashtable();
                hashtable.Add("oprator", currentOprtExecutor);
                EventManager eventSys = BattleController.Instance().eventSys;
                EventDispatcher.OnEvent(eventSys, new ZentafenEventArgs((int)BattleViewHandlerEvent.RoundExecutorChanged, hashtable));
            }
        }

        /// <summary>
        /// Resets playback to the first round, with no side queued.
        /// </summary>
        public override void Clear()
        {
            base.Clear();
            currentRoundIndex = 0;
            currentOprtExecutor = OprtExecutor.Unknown;
            nextOrptExuector = OprtExecutor.Unknown;
            currentRound = null;
        }
    }
}
