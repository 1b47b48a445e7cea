/*
 * Guide step: beginning opens the name window, OnClick answers false for every object, and
 * OnUpdate watches for the window to close.
 */
using UnityEngine;

namespace Guide
{
    /// <summary>
    /// 输入姓名: 打开改名窗口,点击确定的点击放行;服务器接受名字、窗口关闭后完成引导
    /// </summary>
    public class PlayerNameGuide : GuideHandler
    {
        public PlayerNameGuide(uint guideID)
            : base(guideID)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();
            NickNameWindow.Open();
        }

        public override bool OnClick(GameObject go)
        {
            return false;
        }

        public override void OnUpdate()
        {
            // Any NickNameWindow still in the scene keeps the guide open; the bFinish check stops
            // FinishGuide from running on later updates.
            if (!bFinish && Object.FindObjectOfType<NickNameWindow>() == null)
            {
                FinishGuide();
            }
        }
    }
}
