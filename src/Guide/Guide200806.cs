/*
 * Guide step that shows a single dialog with army 401's own-camp portrait and key
 * newbie_guide_08_003, then finishes the guide when it closes; no auto time is given, so the
 * dialog waits for a click.
 */
using UnityEngine;

namespace Guide
{
    /// <summary>
    /// 图纸获得引导
    /// </summary>
    public class Guide200806 : GuideHandler
    {
        public delegate void Waitfordelegate(int tempID, string key, OnVoidHandler finish);
        public Guide200806(uint guideID)
            : base(guideID)
        {
        }
        
        public override void OnBegin()
        {
            base.OnBegin();
            string str = ArmyUtil.GetProtrait(401, CampBelongType.Camp_Mine);
            CutsceneDialog.Show(str, UIAnchor.Side.BottomLeft, "newbie_guide_08_003",FinishGuide);
        }
    }
}
