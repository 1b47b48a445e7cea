/*
 * A guide task holds its Guide steps both in a dictionary keyed by guide ID and as a linked chain.
 * Fini fixes Head, Tail and Cur from that chain, and Run advances Cur one step at a time, marking
 * the task finished after the tail.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Guide
{
	/// <summary>
	/// Guide task,引导任务的管理
	/// </summary>
	public class GuideTask : TaskBase
	{
		public GuidePriority			Priority;			//优先级
		protected Guide					Cur = null;			//当前运行的引导
        public Guide Head = null;					//引导链始节点
        public Guide Tail = null;					//引导链尾节点
		

        public Dictionary<uint, Guide> Guides = new Dictionary<uint, Guide>();		//（key:引导ID,value:引导实体）

		public GuideTask(uint id,GuidePriority pri = GuidePriority.Normal)
            :base(id)
		{
			Priority = pri;
		}
		//任务完成引导读表，防止指针断掉
		public void Fini()
		{
			Cur = null;
			Status = GuideTaskStatus.Sleep;
			// A task with no guides is finished right away. Otherwise the first enumerated guide
			// serves as the start, because the walk reaches both ends of its chain.
			if(Guides.Count == 0)
			{
				SetFinish();
			    return;
			}
			Guide t = null;
			foreach(KeyValuePair<uint,Guide> kv in Guides)
			{
				t = kv.Value;
				break;
			}
            Head = TaskBase.GetHeadTask(t) as Guide;
            Tail = TaskBase.GetTailTask(t) as Guide;
			Cur = Head;
		}

		public void Reset()
		{
			foreach(KeyValuePair<uint,Guide> kv in Guides)
			{
				kv.Value.Status = GuideTaskStatus.Sleep;
			}
			Fini();
		}
		//获取当前引导
		public Guide GetCurGuide()
		{
			return Cur;
		}
		public Guide GetGuide(uint guideID)
		{
			if(!CheckGuideID(guideID))
			{
				return null;
			}
			return Guides[guideID];
		}
		public bool SetCurGuide(uint guideID)
		{
			if(!CheckGuideID(guideID))
			{
				return false;
			}
			Cur = Guides[guideID] as Guide;
			return true;
		}
		public void FinishGuide(uint guideID)
		{
			// Only the current guide can be finished; Run then moves on at once instead of waiting
			// for the next tick.
			if(Cur == null || Cur.ID != guideID)
			{
				return;
			}
			Cur.SetFinish();
			Run();
		}
		//检查引导id
		private bool CheckGuideID(uint id)
		{
			if(!Guides.ContainsKey(id))
			{
				return false;
			}
			return true;
		}
		#region Job
		public override void Run()
		{
			if(IsFinish())
			{
				return;
			}
			//改变任务状态引导就绪,根据优先级是否立即引导
			Status = GuideTaskStatus.Ready;
			//如果有上游引导任务，立即运行
			if(Cur.TaskPre != null)
			{
				// A task past its first guide stays Running between guides, so IsInGuiding and the
				// manager's check of the next task see it as in progress.
				SetRunning();
			}
			if(Cur.IsFinish())
			{
                Cur = Cur.TaskNxt as Guide;
				if(Cur == null)
				{
					SetFinish();
					return;
				}
			}
			Cur.Run();
			//如果该引导正在引导更改任务状态
			if(Cur.IsRunning())
			{
				SetRunning();
			}
		}
		#endregion

	}
}
