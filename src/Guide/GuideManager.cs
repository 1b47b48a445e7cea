/*
 * Runs the newbie guide. Init turns Newbie_Guide table rows into GuideTask objects, each holding a
 * chain of Guide steps. Apart from the scene-switch task, tasks with IDs of 9000 and up are linked
 * into one main chain, and lower IDs become high-priority tasks kept apart. SetCurTask then picks
 * the start from saved progress. Each FixedUpdate, Run advances Cur and splices in any
 * high-priority task that starts running. The static Running and HookName are shared with the
 * click hook.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace Guide
{
	/// <summary>
	/// 新手引导管理器
	/// </summary>
	public class GuideManager : Singleton<GuideManager>
	{
		/// <summary>
		/// 开关
		/// </summary>
		public static bool Running = true;
		/// <summary>
		/// 记录类似OnClick当前点击的gameobject名称,用来相应
		/// </summary>
		public static string HookName = string.Empty;

        /// <summary>
        /// Init registers this task before the table is read, so rows with this task ID fill that
        /// task rather than joining the main chain.
        /// </summary>
        public static uint GoSceneTaskID = 9800;
        protected GuideGoScene GoSceneFactory = new GuideGoScene();

		/// <summary>
		/// 引导Task集合
		/// </summary>
		public Dictionary<uint,GuideTask> Tasks = new Dictionary<uint, GuideTask>();
		/// <summary>
		/// 当前引导Task
		/// </summary>
		public GuideTask Cur = null;
		/// <summary>
		/// 头部Task
		/// </summary>
		public GuideTask FirstTask = null;
		/// <summary>
		/// 尾部Task
		/// </summary>
		public GuideTask LastTask = null;
		/// <summary>
		/// 主线任务引导完成
		/// </summary>
		public OnVoidHandler	OnMainTaskFinish;
		private bool mIsMainTaskFinish = false;
		/// <summary>
		/// Each set raises OnMainTaskFinish, whatever the value.
		/// </summary>
		public bool IsMainTaskFinish
		{
			get{return mIsMainTaskFinish;}
			set
			{
				mIsMainTaskFinish = value;
				if(OnMainTaskFinish != null)
				{
					OnMainTaskFinish();
				}
			}
		}

		private List<GuideTask> mHighTasks = null;

        #region Static Method

        public static void Play()
        {
            Running = true;
        }
        public static void Stop()
        {
            Running = false;
        }

        public static bool mOpen = true;

        public static void Open() { mOpen = true; }
        public static void Close() { mOpen = false; }

        public static bool Enabled()
        {
            return Running;
        }

		/// <summary>
		/// Unity Message Hook
		/// 目前只用在OnClick
		/// </summary>
		public static bool HookMessage(GameObject go,string funcName,object obj)
		{
			// Objects in ModelLayer are never intercepted; beyond that, the hook acts only while
			// Running is set and the game is connected.
			if(go != null && go.layer == LayerMask.NameToLayer("ModelLayer"))
			{
				return false;
			}

			//引导功能打开并且服务器连接状态
			if(Running && Game.Instance != null && Game.Instance.isConnected)
			{
				if(funcName == "OnClick")
				{
					if(GuideEvent.Instance() != null)
					{
						GuideEvent.Instance().OnGameObjectClick(go);
					}
					if (!System.String.IsNullOrEmpty(HookName))
					{
						LogDebug.Log(funcName + ":" + go.name + " HookName:" + HookName );
					}
				}

				//点击响应
				if(funcName == "OnClick" && HookName.Length > 0)
				{
					LogDebug.Log(funcName + ":" + go.name + " HookName:" + HookName );
					// Only the object named HookName passes, and its result comes from
					// GuideEvent.OnGuideClick. Any other click returns true, showing a tip first
					// when the current guide runs under a GuideArrowHandler.
					if(go.name.Equals(HookName))
					{
						if(GuideEvent.Instance() != null)
						{
							return GuideEvent.Instance().OnGuideClick(go);
						}
					}
					else //如果是2d引导,点在其他地方有提示
					{
						Guide g = Singleton<GuideManager>.Instance.GetCurGuide();
						if(g != null && g.IsRunning())
						{
							GuideHandler h = GuideEvent.GetGuideSceneHandler(g.ID);
							if(h != null)
							{
								GuideArrowHandler a = h as GuideArrowHandler;
								if(a != null)
								{
									TipShow.MsgTipInfo(I2.Loc.ScriptLocalization.Get("NewbieGuide_ClickIndicateArea"));
								}
							}
						}
						//如果是引导中
						return true;
					}
				}
			}
			return false;
		}
		/// <summary>
		/// 钩引导层的触发消息
		/// </summary>
		public static void Hook(string name)
		{
			HookName = name;
		}
		/// <summary>
		/// 解引导层的触发消息
		/// </summary>
		public static void UnHook()
		{
			HookName = string.Empty;
		}
		/// <summary>
		/// 暂停或恢复引导
		/// </summary>
		public static void HookEnable(bool enable)
		{
			Running = enable;
		}
		#endregion

		#region Public Method
		public void OnLogOut()
		{
			// The field is set directly, so OnMainTaskFinish is not raised; disabling the
			// component stops FixedUpdate.
			mIsMainTaskFinish = false;
			this.enabled = false;
		}
		/// <summary>
		/// The pair comes from saved progress: preTaskID 0, or a step outside the table (the opening
		/// story's steps), means no task has started yet.
		/// </summary>
		public bool SetCurTask(uint preTaskID,uint preGuideID)
		{
            LogDebug.Log("PreTaskID:" + preTaskID + " PreGuideID:" + preGuideID);
			//还没触发某个引导任务
			if(preTaskID == 0 || !Tasks.ContainsKey(preTaskID))
			{
				Cur = FirstTask;
			}
			else
			{
				// A saved guide equal to the task's tail moves on to the next task, and no next
				// task means the main chain is done. Any other saved guide keeps the same task.
				GuideTask preTask = Tasks[preTaskID] as GuideTask;
				//触发的是上个引导任务的最后一个Guide
				if(preTask.Tail.ID == preGuideID)
				{
					Cur = preTask.TaskNxt as GuideTask;
					if(Cur == null)
					{
						//主任务结束
						IsMainTaskFinish = true;
						return true;
					}
				}
				else
				{
					Cur = preTask;
				}
			}
			// The task always restarts at its head guide: a save of (task A, A's second guide)
			// resumes A at its first guide.
			if(Cur.SetCurGuide(Cur.Head.ID) == false)
			{
				return false;
			}
            LogDebug.Log("CurTaskID:" + Cur.ID + " CurGuideID:" + Cur.Head.ID);
			return true;
		}

		#endregion
		
		#region Local Method
		void Awake()
		{
		}
		/// <summary>
		/// 初始初始化
		/// </summary>
		public void Init()
		{
			// Order matters here: the scene-switch task must be in Tasks before InitTask runs, and
			// InitTask must fill Tasks before GetHighTasks collects from it.
			enabled = true;
			UnHook();

            GoSceneFactory = new GuideGoScene();

			Tasks = new Dictionary<uint, GuideTask>();

            GuideTask task = new GuideAutoSwitchSceneTask();
            // With no guides yet, Fini marks this task finished; InitGuide calls Fini again after
            // adding any rows with this task ID.
            task.Fini();
            Tasks[task.ID] = task;

			InitTask();

			mHighTasks = GetHighTasks();

			//清掉男主出场时会触发 生化欧米茄用的引导处理器
            GuideHandlerFactory.Instance().OnLogOut();

			//初始化前提
			GuidePremise.Init();

			//设置主线任务
            uint preTaskID = (uint)GuideDataLoad.guide.Main_task.Main_step;
            uint preGuideID = (uint)GuideDataLoad.guide.Main_task.Sub_step;
			SetCurTask(preTaskID,preGuideID);
			//读表完毕后终极开关
			Running = mOpen;
		}
		/// <summary>
		/// 构建Task树
		/// </summary>
		private void InitTask()
		{
			GuideTask preTask = null;
            ConfigTable table = GameConfig.GeneralConfig[ConfigTableName.Newbie_Guide];
			foreach(KeyValuePair<string,ConfigRow> kv in table)
			{
                // Row keys are guide IDs; rows that map to the same task ID share one GuideTask,
                // created by the first such row.
                uint guideIndex = uint.Parse(kv.Key);
                uint taskId = Newbie_Guide.GetTaskID(guideIndex);
				if(!Tasks.ContainsKey(taskId))
				{
                    GuideTask task = new GuideTask(taskId);
                    Tasks[taskId] = task;
                    // For example, task 1000 becomes High and is kept apart, while task 9100 stays
                    // Normal and is chained.
                    if (task.ID < 9000)
                        task.Priority = GuidePriority.High;
					if(task.Priority != GuidePriority.Normal)
					{
                        // A High task saved as finished is removed from Tasks, so it is never
                        // loaded or run.
                        task.Status = GuideDataLoad.TriggerTaskStatus( (int)taskId );
						//引导读表时不读队列
						if(task.IsFinish())
						{
                            Tasks.Remove(taskId);
						}
					}
					else
					{
						// Normal tasks are chained in table enumeration order; the first becomes
						// FirstTask and the last becomes LastTask.
						if(preTask != null)
						{
							preTask.InsertAfter(task);
						}
						else
						{
                            FirstTask = task;
						}
                        preTask = task;
					}
				}
			}

            LastTask = TaskBase.GetTailTask(FirstTask) as GuideTask;

			InitGuide();
		}

		private void InitGuide()
		{
			foreach(KeyValuePair<uint,GuideTask> kv in Tasks)
			{
                InitGuide(kv.Value);
			}
		}

        private void InitGuide(GuideTask task)
		{
			Guide preGuide = null;
            ConfigTable table = GameConfig.GeneralConfig[ConfigTableName.Newbie_Guide];
            foreach (KeyValuePair<string, ConfigRow> kv in table)
			{
                uint id = uint.Parse(kv.Key);
                if (task.ID != Newbie_Guide.GetTaskID(id))
                {
                    continue;
                }

                if (!task.Guides.ContainsKey(id))
				{
                    Guide guide = new Guide(id);
                    InitGuide(guide);
                    task.Guides[id] = guide;

					// Guides are linked in table enumeration order; Fini then sets Head, Tail and
					// Cur from that chain.
					if(preGuide != null)
					{
						preGuide.InsertAfter(guide);
					}
                    preGuide = guide;
				}
			}
            task.Fini();
		}

        private void InitGuide(Guide guide)
        {
            uint id = guide.ID;
            guide.TaskID = Newbie_Guide.GetTaskID(id);
            guide.SceneID = Newbie_Guide.GetSceneID(id);
            guide.Type = Newbie_Guide.GetType(id);
            guide.Dir = Newbie_Guide.GetArrowDir(id);
            guide.Mask = Newbie_Guide.Mask(id);
            guide.Name = Newbie_Guide.GetName(id);
            guide.Param1 = Newbie_Guide.GetParam1(id);
            guide.Param2 = Newbie_Guide.GetParam2(id);
        }

        public Guide GetCurGuide()
        {
            if (Cur == null)
                return null;
            return Cur.GetCurGuide();
        }

        public bool IsInGuiding()
        {
            // True only while the current task is Running, which GuideTask.Run sets once a guide
            // starts or the task is past its first guide.
            if (Cur != null && Cur.IsRunning())
            {
                return true;
            }
            return false;
        }

        public Guide GetGuide(uint guideID)
		{
			foreach(KeyValuePair<uint,GuideTask> kv in Tasks)
			{
				if(kv.Value.Guides.ContainsKey(guideID))
				{
					return kv.Value.Guides[guideID];
				}
			}
			return null;
		}

        public GuideTask GetGoSceneTask()
        {
            return Tasks[GoSceneTaskID];
        }
		#endregion

		#region Job

		void FixedUpdate()
		{
			// Nothing advances until the current scene has finished loading.
			if (Running && Singleton<SceneManager>.Instance.curScene != null && Singleton<SceneManager>.Instance.curScene.state == Scene.LoadState.End)
			{
                Run();
			}
		}

		private void Run()
		{
			if(Cur == null && RunHighTask() == false)
			{
				return;
			}
			Cur.Run();
			if(Cur.IsFinish())
			{
                //Cur为最后一个引导任务
				if(Cur.ID == LastTask.ID)
				{
					IsMainTaskFinish = true;
				}
				//检查是否要切换到任务链
				GuideTask nxt = Cur.TaskNxt as GuideTask;
                // A next task that is already Running is taken over. Otherwise a started
                // high-priority task comes first, and only then does Cur move to TaskNxt, which is
                // null after the last task.
                if (nxt != null && nxt.IsRunning())
				{
					Cur = nxt;
				}
				else if(!RunHighTask() )
				{
					Cur = Cur.TaskNxt as GuideTask;
				}
			}
		}

		//尝试运行优先级高的任务
		private bool RunHighTask()
		{
			GuideTask task = TraversalHighTasks();

			if(task != null)
			{
				//尾节点插入当前引导节点尾部
				GuideTask tail = TaskBase.GetTailTask(task) as GuideTask;
				// The high chain's tail gets a one-way link to Cur's successor, so when that chain
				// finishes, Run returns to the main chain where it left off. With Cur null, the
				// tail is left untouched.
				if(Cur != null)
				{
					tail.InsertAfter(Cur.TaskNxt, false);
				}
				//运行高级任务
				Cur = task;
				return true;
			}
			return false;
		}
		//遍历高级任务
		private GuideTask TraversalHighTasks()
		{
            if (mHighTasks == null)
                return null;

			// Unfinished high tasks are run in list order, which evaluates their premises; the
			// first that ends up Running is returned, and later ones wait for the next frame.
			for(int i = 0;i < mHighTasks.Count;i++)
			{
				GuideTask task = mHighTasks[i];
				if(task.IsFinish())
				{
					continue;
				}
				task.Run();
				if(task.IsRunning())
				{
					return task;
				}
			}
			return null;
		}
		//从优先级队列中去出优先级高的任务
		public List<GuideTask> GetHighTasks()
		{
            List<GuideTask> list = new List<GuideTask>();
			foreach(KeyValuePair<uint,GuideTask> kv in Tasks)
			{
				if(kv.Value.Priority == GuidePriority.High)
				{
					list.Add(kv.Value as GuideTask);
				}
			}
			return list;
		}
        public void NotifyRunGuide(Guide guide)
        {
            LogDebug.Log("NotifyRunGuide:" + guide.ID);
            // Guides of the scene-switch task never start another switch.
            if (guide.TaskID == GoSceneTaskID)
            {
                return;
            } 
            // Both scene names must appear in sceneNameList, or an exception is thrown.
            if (!guide.SceneID.Equals(Singleton<SceneManager>.Instance.curScene.SceneName))
            {
                int preSceneIndex = Singleton<SceneManager>.Instance.sceneNameList.FindIndex(o => { return o.Equals(Singleton<SceneManager>.Instance.curScene.SceneName); });
                if (preSceneIndex == -1)
                {
                    throw new Exception("Invalid SceneName:" + Singleton<SceneManager>.Instance.curScene.SceneName);
                }
                int curSceneIndex = Singleton<SceneManager>.Instance.sceneNameList.FindIndex(o => { return o.Equals(guide.SceneID); });
                if (curSceneIndex == -1)
                {
                    throw new Exception("Invalid SceneName:" + guide.SceneID);
                }
                
                // If the factory builds a switch, the scene-switch task gets Cur as its one-way
                // successor, becomes Cur and runs at once. When it finishes, Run takes the
                // original task back if that task is still Running.
                if (GoSceneFactory.MakeGoSceneGuide(preSceneIndex, curSceneIndex))
                {
                    GuideTask task = Singleton<GuideManager>.Instance.GetGoSceneTask();
                    task.InsertAfter(Cur, false);
                    Cur = task;
                    Run();
                }
            }
        }
        public void FinishGuide(uint guideID)
        {
            LogDebug.Log("FinishGuide:" + guideID);
            Cur.FinishGuide(guideID);
        }
		#endregion
    }
}
