/*
 * A single guide step: a linked-list node holding one table row's settings. It moves from Ready to
 * Running once its GuidePremise check passes, and then tells GuideManager that it has started.
 */
using UnityEngine;

namespace Guide
{
	/// <summary>
	/// 引导配置对象
	/// </summary>
	public class Guide : TaskBase
	{
		public uint				TaskID;				//task 编号
		public string			SceneID;			//场景编号
		public GuideArrowType	Type;				//引导类型(配置Newbie2D,配置Newbie3D)
		public ArrowDir			Dir;				//箭头(上下左右)
		public bool				Mask;				//此引导是否有黑屏效果
		public string			Name;				//该引导信息
		public string			Param1;				//参数1
		public string			Param2;				//参数2
        public Guide(uint id)
            : base(id)
        {

        }
        /// <summary>
        /// True only when the guide's scene ID equals the current scene's name and that scene has
        /// reached LoadState.End.
        /// </summary>
        public static bool IsInIdenticalScene(Guide guide)
        {
            string curScene = Singleton<SceneManager>.Instance.curScene.SceneName;
            return guide.SceneID.Equals(curScene) && Singleton<SceneManager>.Instance.curScene.state == Scene.LoadState.End;
        }

		public virtual bool Premise()
		{
			return true;
		}

		#region Job


		public override void Run()
		{
			if(Status == GuideTaskStatus.Finish)
				return;
			if(Status == default(GuideTaskStatus))
				Status = GuideTaskStatus.Ready;

			if(Status == GuideTaskStatus.Ready && GuidePremise.HandlePremise(this) )
			{
				Status = GuideTaskStatus.Running;
                GuideManager.Instance.NotifyRunGuide(this);
			}
		}
		#endregion
	}
}
