/*
 * Runs a battle dialogue guide step: the battle pauses, the dialogue shows, and OnChatFinish
 * resumes the battle and completes the guide.
 */
using UnityEngine;

namespace Guide
{
    /// <summary>
    /// 指引7战斗中的对话: 暂停战斗,显示Param1("头像:方位")说出Param2(";"分隔的对话key),说完恢复战斗并完成引导
    /// </summary>
    public class Guide2007xChatHandler : GuideHandler
    {
        public Guide2007xChatHandler(uint guideID)
            : base(guideID)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();
            BattleController.Instance().Pause();

            // Param1 splits at its first colon: "hero:Left" gives portrait "hero" and side Left,
            // which is parsed by name into UIAnchor.Side.
            int index = guide.Param1.IndexOf(":");
            string portrait = guide.Param1.Substring(0, index);
            UIAnchor.Side side = (UIAnchor.Side)System.Enum.Parse(typeof(UIAnchor.Side), guide.Param1.Substring(index + 1));
            CutsceneDialog.Show(portrait, side, guide.Param2, OnChatFinish);
        }

        void OnChatFinish()
        {
            // Matches the Pause in OnBegin, so the battle stays paused for exactly the length of
            // the dialogue.
            BattleController.Instance().Resume();
            FinishGuide();
        }
    }
}
