/*
 * A node of a doubly linked chain, shared by tasks and guides, with a status and helpers that find
 * the chain's ends and splice nodes in.
 */
using UnityEngine;

namespace Guide
{
	/// <summary>
	/// 引导链表节点
	/// </summary>
	public class TaskBase
	{
		public uint				ID;					//编号
		public GuideTaskStatus	Status;				//状态
		public TaskBase			TaskNxt;			//下游节点
		public TaskBase			TaskPre;			//上游节点

		public TaskBase(uint id)
		{
			ID = id;
		}

		public bool IsFinish()
		{
			return Status == GuideTaskStatus.Finish;
		}

		public void SetFinish()
		{
			Status = GuideTaskStatus.Finish;
		}

		public bool IsRunning()
		{
			return Status == GuideTaskStatus.Running;
		}

		public void SetRunning()
		{
			Status = GuideTaskStatus.Running;
		}

		//获取链表头节点
		public static TaskBase GetHeadTask(TaskBase task)
		{
			TaskBase head = task;
			// Ends are found by following links until null, so a one-way link made with link false
			// is visible only from its source side.
			while(head.TaskPre != null)
			{
				head = head.TaskPre;
			}
			return head;
		}

		//获取链表尾节点
		public static TaskBase GetTailTask(TaskBase task)
		{
			TaskBase tail = task;
			while(tail.TaskNxt != null)
			{
				tail = tail.TaskNxt;
			}
			return tail;
		}

		//插入到当前节点之前,link为false时只设置task的下游
		public void InsertBefore(TaskBase task, bool link = true)
		{
			if(link)
			{
				task.TaskNxt = this;
				task.TaskPre = TaskPre;
				if(TaskPre != null)
				{
					TaskPre.TaskNxt = task;
				}
				TaskPre = task;
			}
			else
			{
				task.TaskNxt = this;
			}
		}

		//插入到当前节点之后,link为false时只设置当前节点的下游
		public void InsertAfter(TaskBase task, bool link = true)
		{
			if(link)
			{
				task.TaskNxt = TaskNxt;
				task.TaskPre = this;
				if(TaskNxt != null)
				{
					TaskNxt.TaskPre = task;
				}
				TaskNxt = task;
			}
			else
			{
				// One-way link: task.TaskPre is left untouched, so walking back from task does not
				// reach this node.
				TaskNxt = task;
			}
		}

		public virtual void Run()
		{
		}
	}
}
