/*
 * Window show and hide animations. The base class completes both at once. CommonAnimation fades
 * the window in over 0.5 s and scales it up from half size over 0.4 s, and its quit completes at
 * once. WindowAnimationFactory holds one shared instance.
 */
using UnityEngine;

namespace UIFramework
{
    /// <summary>
    /// ui动画的接口
    /// </summary>
    public class WindowAnimation
    {
        /// <summary>
        /// 进入动画
        /// </summary>
        public virtual void EnterAnimation(GameObject window,EventDelegate.Callback onComplete)
        {
            onComplete();
        }

        /// <summary>
        /// 退出动画
        /// </summary>
        public virtual void QuitAnimation(GameObject window, EventDelegate.Callback onComplete)
        {
            onComplete();
        }

        /// <summary>
        /// 复位所有动画
        /// </summary>
        public virtual void ResetAnimation(bool forward)
        {
        }
    }

    public class CommonAnimation : WindowAnimation
    {
        public override void EnterAnimation(GameObject window, EventDelegate.Callback onComplete)
        {
            TweenUtil.Alpha(window, 0.5f, 0f, 1f,null);
            // The completion callback is attached to the scale tween only, so it fires while the
            // 0.5 s fade may still be running.
            TweenUtil.Scale(window, 0.4f, Vector3.one*0.5f, Vector3.one ,onComplete);
        }

        public override void QuitAnimation(GameObject window, EventDelegate.Callback onComplete)
        {
            onComplete();
        }

        public override void ResetAnimation(bool forward)
        {
        }
    }

    public static class WindowAnimationFactory
    {
        public static CommonAnimation common = new CommonAnimation();
    }

}
