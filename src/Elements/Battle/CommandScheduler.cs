/*
 * Queues battle commands and feeds them each frame, through Update, to an IExecuteScheduler. The
 * async pass offers every eligible command; the sync pass offers only the head. Update then ticks
 * the attached ISchedulerCoroutine. Executed commands stay in lstCommands, flagged isExecuted,
 * until RemoveCommand drops them. In normal or report mode their ids are also kept in
 * lstActiveCommands until then. The round coroutines poll IsBusyNow before feeding more commands,
 * so playback only advances once commands have been removed.
 */
namespace Elements.Battle
{
    using Guide;
    using System;
    using System.Collections.Generic;

    public class CommandScheduler
    {
        /// <summary>
        /// Exposed through asyncSchedule and set false by Clear. Update takes its own async
        /// argument, so this field does not choose the pass itself.
        /// </summary>
        private bool bAsync = true;

        private List<ICommand> lstCommands = new List<ICommand>();
        private List<int> lstActiveCommands = new List<int>();
        private List<ICommand> lstLastExecutedCommands = new List<ICommand>();

        /// <summary>
        /// Set true when a RoundReady command is reached with no active commands. From then on,
        /// outside abnormal mode, AsyncScheduler skips every remaining command until Clear or
        /// SetWaitingforRoundReadyCommandExecuteOver resets it.
        /// </summary>
        private bool _waitforRoundReadyCommandExecuteOver;

        private ISchedulerCoroutine mCoroutineScheduler;
        private IExecuteScheduler mExecuteScheduler;

        /// <summary>
        /// Ticks of the GMT-converted local time, recorded by SetScheduleTickStart.
        /// </summary>
        private long timeStampSchedulerStart;
        
        public CommandScheduler()
        {
        }

        /// <summary>
        /// Nothing runs while the controller is inactive. The coroutine ticks after the command
        /// pass, so it sees this frame's executions when it checks IsBusyNow.
        /// </summary>
        public void Update(bool async)
        {
            if (BattleController.Instance().isActive)
            {
                if (async)
                {
                    AsyncScheduler();
                }
                else
                {
                    SyncScheduler();
                }
                if (mCoroutineScheduler != null)
                {
                    mCoroutineScheduler.TickSchedule();
                }
            }
        }
		
		public void SetScheduleTickStart()
		{
			timeStampSchedulerStart = TimeUtil.Local2GMT().Ticks; 
		}
		
		public long GetScheduleTickStart()
		{
			return timeStampSchedulerStart;
		}
		
        public void SetSchedulerCoroutine(ISchedulerCoroutine schedulerCoroutine)
        {
            mCoroutineScheduler = schedulerCoroutine;
        }
        
        public bool IsCoroutineSchedulerActive()
        {
            return (mCoroutineScheduler != null) && mCoroutineScheduler.IsActive();
        }

        public IExecuteScheduler executeScheduler
        {
            get
            {
                return mExecuteScheduler;
            }
            set
            {
                mExecuteScheduler = value;
            }
        }

        public void SetCoroutineSchedulerEnable(bool enable)
        {
            if (mCoroutineScheduler != null)
            {
                if (enable)
                {
                    mCoroutineScheduler.Start();
                }
                else
                {
                    mCoroutineScheduler.Stop();
                }
            }
        }
        
        public ISchedulerCoroutine GetSchedulerCoroutine()
        {
            return mCoroutineScheduler;
        }

        public void AddCommand(ICommand command)
        {
            if (command != null)
            {
                lstCommands.Add(command);
            }
        }

        public void AddCommandRange(List<ICommand> lstcmds)
        {
            if ((lstcmds != null) && (lstcmds.Count > 0))
            {
                lstCommands.AddRange(lstcmds);
            }
        }

        /// <summary>
        /// Removes the first matching entry from the queue and from the active ids. The execute
        /// scheduler is then told the command finished, even if no entry matched.
        /// </summary>
        public void RemoveCommand(int commandID)
        {
            for (int i = 0; i < lstCommands.Count; i++)
            {
                ICommand command = lstCommands[i];
                if (command.Id == commandID)
                {
                    lstCommands.Remove(command);
                    break;
                }
            }
            for (int i = 0; i < lstActiveCommands.Count; i++)
            {
                int cid = lstActiveCommands[i];
                if (cid == commandID)
                {
                    lstActiveCommands.Remove(cid);
                    break;
                }
            }
            
            if(mExecuteScheduler != null)
            {
            	mExecuteScheduler.OnExecuteFinish(commandID);
            }
        }

        /// <summary>
        /// Besides emptying all three lists and the RoundReady wait flag, this quits the execute
        /// scheduler and clears the coroutine, which also stops it.
        /// </summary>
        public void Clear()
        {
            bAsync = false;
            lstCommands.Clear();
            lstActiveCommands.Clear();
			lstLastExecutedCommands.Clear();
			_waitforRoundReadyCommandExecuteOver = false;
            if(mExecuteScheduler!=null)
            {
                mExecuteScheduler.Quit();
            }
            if (mCoroutineScheduler != null)
            {
                mCoroutineScheduler.Clear();
            }
        }
        
        public bool IsBusyNow()
        {
        	// Busy while anything is queued, including executed but unremoved commands, or while
        	// any executed id is still active.
        	return ((lstCommands.Count > 0) || (lstActiveCommands.Count>0));
        }
        
        public bool Contains(int commandID)
        {
            for (int i = 0; i < lstCommands.Count; i++)
            {
                ICommand command = lstCommands[i];
                if (command.Id == commandID)
                {
                    return true;
                }
            }
            return false;
        }

        public ICommand GetCommand(int commandID)
        {
        	
            for (int i = 0; i < lstCommands.Count; i++)
            {
                ICommand command = lstCommands[i];
                if (command.Id == commandID)
                {
                    return command;
                }
            }
            return null;
        }

        public void AsyncScheduler()
        {
            if ((executeScheduler != null) && (lstCommands.Count > 0))
            {
                for (int i = 0; i < lstCommands.Count; i++)
                {
                    ICommand command = lstCommands[i];
                    // The pause check runs per command; once paused, the loop breaks and the
                    // remaining commands wait for a later frame.
                    GreatWarShowHandler.DoCheckPause(command.Id);
					if (BattleController.Instance().isPaused)
					{
						break;
					}
					if (command.isExecuted)
					{
                        continue;
                    }
                    // In abnormal mode the RoundReady, dependency and relation checks are all
                    // skipped, and every unexecuted command is offered to the execute scheduler in
                    // queue order.
                    if(!IBtInitializer.IsAmbormal())
                    {
	                    if (!_waitforRoundReadyCommandExecuteOver)
	                    {
	                        if(command.type == CommandType.RoundReady_Command)
	                        {
	                            // A RoundReady command waits until every previously executed
	                            // command has been removed; only then does it run and raise the
	                            // wait flag.
	                            if(lstActiveCommands.Count==0)
	                            {
	                                _waitforRoundReadyCommandExecuteOver = true;
	                            }
	                            else
	                            {
	                                continue;
	                            }
	                        }
	                    }
	                    else
	                    {
	                        continue;
	                    }
                    
	                    // Commands blocked by a queued dependency or by the global relation cache
	                    // are retried on later frames.
	                    if (IsDependOntherCommand(command)
							|| GlobalExecuteRelationCache.IsNeedWaittingfor(command))
	                    {
	                        continue;
	                    }
                    }
                    // Only a successful Execute marks the command. A false return leaves it
                    // unexecuted, to be offered again next frame.
                    if (mExecuteScheduler.Execute(command))
                    {
                        command.isExecuted = true;
                        GlobalExecuteRelationCache.Execute(command);
                        SaveExecutedCommand(command);
                    }
                }
            }
        }
        
        /// <summary>
        /// True when any other command still in the queue has an id listed in lstIdDepends. For
        /// example, depends [5] with command 5 queued blocks until RemoveCommand(5).
        /// </summary>
        private bool IsDependOntherCommand(ICommand command)
        {
            bool depend = false;
            if (command.lstIdDepends.Count <= 0)
            {
                return depend;
            }
            for (int i=0;i<lstCommands.Count;i++)
            {
                int cid = lstCommands[i].Id;
	            if ((command.Id != cid) && command.lstIdDepends.Contains(cid))
	            {
                    depend = true;
                    break;
	            }
            }
            return depend;
        }

        /// <summary>
        /// Executes only the first unexecuted command the execute scheduler accepts. Unlike
        /// AsyncScheduler, it makes no pause, RoundReady or dependency checks.
        /// </summary>
        public void ResumeOnce()
        {
            if ((executeScheduler != null) && (lstCommands.Count > 0))
            {
                for (int i = 0; i < lstCommands.Count; i++)
                {
                    ICommand command = lstCommands[i];
                    if (command.isExecuted)
                    {
                        continue;
                    }
                    LogDebug.Log(new object[] { "Resume command'ID: " + command.Id });
                    if (mExecuteScheduler.Execute(command))
                    {
                        command.isExecuted = true;
                        SaveExecutedCommand(command);
                        break;
                    }
                }
            }
        }
        
        public void SyncScheduler()
        {
            if (executeScheduler != null)
            {
                if (lstCommands.Count > 0)
                {
                    // Only the head is considered. If it is already executed but not yet removed,
                    // the sync pass stalls until RemoveCommand takes it out.
                    ICommand command = lstCommands[0];
                    GreatWarShowHandler.DoCheckPause(command.Id);
					if (BattleController.Instance().isPaused)
					{
						return;
					}
                    if (command.isExecuted)
                    {
                        return;
                    }
                    if (mExecuteScheduler.Execute(command))
                    {
                        command.isExecuted = true;
						SaveExecutedCommand(command);
                    }
                }
                else if(IBtInitializer.IsAmbormal())
                {
                	// 后台模式（正常、日志回放），执行命令播放结束 
                	mExecuteScheduler.Execute(null);
                }
            }

        }


        /// <summary>
        /// Records history only in normal or report mode. Id 0 is never tracked as active but still
        /// goes into the history. A non-zero id is marked active once, and only while its command
        /// is still queued.
        /// </summary>
        private void SaveExecutedCommand(ICommand command)
        {
			if(IBtInitializer.IsNormal() || IBtInitializer.IsReport())
			{
	            if (command.Id != 0)
	            {
	                if (!lstActiveCommands.Contains(command.Id))
	                {
	                    for (int i = 0; i < lstCommands.Count; i++)
	                    {
	                        if (lstCommands[i].Id == command.Id)
	                        {
	                            lstActiveCommands.Add(command.Id);
	                            break;
	                        }
	                    }
	                }
	            }
	            lstLastExecutedCommands.Add(command);
            }
        }

        public ICommand GetLastExecutedCommand()
        {
            int cnt = lstLastExecutedCommands.Count;
            if (cnt > 0)
            {
                return lstLastExecutedCommands[cnt - 1];
            }
            return null;
        }

        /// <summary>
        /// Removes only the first history entry whose id matches; later entries with the same id
        /// remain.
        /// </summary>
        public void RevocateLastCommand(ZentafenCommand command)
        {
            for (int i = 0; i < lstLastExecutedCommands.Count; i++)
            {
                ICommand cmd = lstLastExecutedCommands[i];
                if (cmd.Id == command.Id)
                {
                    lstLastExecutedCommands.Remove(cmd);
                    break;
                }
            }
        }

        /// <summary>
        /// Empties only the queue; active ids and history remain, so IsBusyNow stays true while any
        /// active id is left.
        /// </summary>
        public void StopScheduler()
        {
            lstCommands.Clear();
        }

        public ICommand GetCurCommand()
        {
            if ((lstCommands != null) && (lstCommands.Count > 0))
            {
                return lstCommands[0];
            }
            return null;
        }
        
        public bool asyncSchedule
        {
            get
            {
                return bAsync;
            }
            set
            {
                bAsync = value;
            }
        }

        /// <summary>
        /// Returns the scheduler's own list, so callers that modify it change the live queue.
        /// </summary>
        public List<ICommand> GetListCommands()
        {
            return lstCommands;
        }

        public List<ICommand> GetExecutedListCommands()
        {
            return lstLastExecutedCommands;
        }

        public List<int> GetActivityListCommands()
        {
            return lstActiveCommands;
        }
        
        public void SetWaitingforRoundReadyCommandExecuteOver(bool val)
        {
        	_waitforRoundReadyCommandExecuteOver = val;
        }
    }
}
