using UnityEngine;
using System;
using System.Collections.Generic;
using Thrift.Async;
using Thrift.Protocol;


namespace TodoSystem
{
	public class TodoManager
	{
		/// <summary>
		/// Created lazily on the first Instance access; the public constructor still lets other
		/// code create separate instances.
		/// </summary>
		private static TodoManager instance = null;
		public static TodoManager Instance {
			get {
				if(instance == null)
				{
					instance = new TodoManager();
				}
				return instance;
			}
		}

		/// <summary>
		/// Listeners run only after a pushed completion replaces an entry; Init and the award
		/// methods do not run them.
		/// </summary>
		public List<EventDelegate> on_list_change = new List<EventDelegate>();
		List<TodoData> todo_list = new List<TodoData>();

		public TodoManager()
		{
		}
		public TodoData Get(int todo_id)
		{
			return todo_list.Find((x)=>{return x.id == todo_id;});
		}


		/// <summary>
		/// Set only inside Init's server callback, so it stays false between Init and the reply,
		/// and again after Clear.
		/// </summary>
		bool ready = false;
		public bool Ready()
		{
			return ready;
		}
		public void Clear()
		{
			todo_list.Clear();

			ready = false;
		}
		public void Init()
		{
			ready = false;
			todo_list.Clear();
			// Seeding from config first means the server reply can only update ids that the config
			// already knows about.
			GameConfigs.Config.Instance.ForEach<GameConfigs.TodoList> ((GameConfigs.TodoList x)=>{
				TodoData d = new TodoData(x.id, 0, TodoState.UNDONE);
				todo_list.Add(d);
			});
			Network.Client.get_todo_list(new AsyncMethodCallback((System.Reflection.MethodInfo mi, object client)=>{
				try {
					todo_list result = RpcResult.getResult<todo_list>(mi, client);
					for(int i = 0; i < result.Player_todo_list.Count; i++)
					{
						// An id from the server that the config lacks is logged and thrown, and
						// the catch calls Destroy; entries updated before it keep their new values
						// and ready stays false.
						TodoData data = todo_list.Find((x)=>{return x.id == result.Player_todo_list[i].Todo_list_id;});
						if(data == null)
						{
							LogDebug.LogError("找不到id: " + result.Player_todo_list[i].Todo_list_id + "的todolist");
							throw new get_todo_list_award_exception();
						}
						data.done_count = result.Player_todo_list[i].Completed_num;
						data.state = (TodoState)result.Player_todo_list[i].Status;	
					}
					ready = true;
				}catch(get_todo_list_award_exception e)
				{
					UnityEngine.Debug.LogException(e);
					Network.network.Destroy();
				}
			}));
		}

		public void RegisterTodoNotify()
		{
			Network.NotifyMgr.Register<complete_todo_list>((object o)=>{
				complete_todo_list c = o as complete_todo_list;
				if(c != null)
				{
					// Removing and then adding moves the entry to the end of the list; an id that
					// was absent is added anyway.
					todo_list.RemoveAll((x)=>{return x.id == c.Data.Todo_list_id;});

					TodoData data = new TodoData(c.Data.Todo_list_id, c.Data.Completed_num, (TodoState)c.Data.Status);
					todo_list.Add(data);
				
					EventDelegate.Execute(on_list_change);
				}else
				{
					// Any payload that is not a complete_todo_list calls Destroy before throwing.
					Network.network.Destroy();
					throw new InvalidCastException("todo_list监听事件转换失败");
				}
			});
		}
		public int GetAward(int todo_id)
		{
			int re_diamonds = 0;
			// Only DONE entries pay out; any other state returns 0 and sends no request.
			if(IsDone(todo_id))
			{
				TodoData d = Get(todo_id);
				// The state becomes INVALID before the reply arrives, so a repeated call for the
				// same id returns 0.
				d.state = TodoState.INVALID;
				re_diamonds = GameConfigs.Config.Instance.Get<GameConfigs.TodoList>(todo_id).diamond;
				Network.Client.take_todo_list_award((short)todo_id, new AsyncMethodCallback((System.Reflection.MethodInfo mi, object client)=>{
					try {
						int client_diamonds = RpcResult.getResult<int>(mi, client);
						UM.GetBonus(client_diamonds, Umeng.GA.BonusSource.TodoReward);
						GameCenterHandler.UnlockAchievement(todo_id);
						// The local amount has already been returned to the caller, so a mismatch
						// here only logs and calls Destroy.
						if(client_diamonds!= re_diamonds)
						{
							LogDebug.LogError("获取todo奖励服务端客户端不一致 id:" + todo_id);
							throw new get_todo_list_award_exception();
						}
	
					}catch(get_todo_list_award_exception e)
					{
						UnityEngine.Debug.LogException(e);
						Network.network.Destroy();
					}
				}));
				
			}
			return re_diamonds;
		}
		public int GetAwards()
		{
			int re_diamonds = 0;

			if(HasDone())
			{
				// Example: entries 3 and 7 are DONE, with config diamonds 5 and 10. The method
				// returns 15 and sends two requests, one per id.
				for(int i = 0; i < todo_list.Count; i++)
				{
					TodoData d = todo_list[i];
					if(d.state == TodoState.DONE)
					{
						d.state = TodoState.INVALID;
						int id = d.id;
						// id and diamonds are new on each iteration, so each callback checks its
						// reply against its own entry's amount.
						int diamonds = GameConfigs.Config.Instance.Get<GameConfigs.TodoList>(id).diamond;
						re_diamonds += diamonds;
						Network.Client.take_todo_list_award((short)id, new AsyncMethodCallback((System.Reflection.MethodInfo mi, object client)=>{
	
							try {
								int client_diamonds = RpcResult.getResult<int>(mi, client);
								UM.GetBonus(client_diamonds, Umeng.GA.BonusSource.TodoReward);
								if(client_diamonds!= diamonds)
								{
									LogDebug.LogError("获取todo奖励服务端客户端不一致 id:" + id);
									throw new get_todo_list_award_exception();
								}

							}catch(get_todo_list_award_exception e)
							{
								UnityEngine.Debug.LogException(e);
								Network.network.Destroy();
							}
						}));
					}
				}
			}

			return re_diamonds;
		}
		public bool HasUndone()
		{
			return todo_list.Exists((x)=>{return x.state == TodoState.UNDONE;});
		}
		public bool Valid()
		{
			// True while any entry has a state other than INVALID, which the award methods set
			// after a payout.
			return todo_list.Exists((x)=>{return x.state != TodoState.INVALID;});
		}
		public List<TodoData> GetUndoneList()
		{
			return todo_list.FindAll((x)=>{return x.state == TodoState.UNDONE;});
		}
		public List<TodoData> GetDoneList()
		{
			return todo_list.FindAll((x)=>{return x.state == TodoState.DONE;});
		}
		public bool HasDone()
		{
			return todo_list.Exists((x)=>{return x.state == TodoState.DONE;});
		}
		public bool IsDone(int todo_id)
		{
			return todo_list.Exists((x)=>{return x.state == TodoState.DONE && x.id == todo_id;});
		}
		
	}
}
