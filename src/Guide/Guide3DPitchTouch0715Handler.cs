/*
 * Limits UI input to the GUI layer while the arrow is up and restores the UI layer once a click
 * gets through.
 */
using UnityEngine;

namespace Guide
{
    /// <summary>
    /// 指引7的最后一击: 箭头显示期间锁住2D界面,只能点提示的格子,点击后恢复界面触摸
    /// </summary>
    public class Guide3DPitchTouch0715Handler : Guide3DPitchTouchHandler
    {
        public Guide3DPitchTouch0715Handler(uint guideID, bool autoFinish, bool bShowArrow = true, float dtime = 0f)
            : base(guideID, autoFinish, bShowArrow, dtime)
        {
        }

        protected override void CreateArrow()
        {
            base.CreateArrow();
            TouchManager.Instance.SetUICameraEventMask(ConstInGame.LayerName_GUI);
        }

        public override bool OnClick(GameObject go)
        {
            // While the camera is loading, the click is refused and the GUI-only mask stays.
            if (BCameraTransController.IsLoading())
                return false;

            // The mask is restored before the base handles the click, whatever the base returns.
            TouchManager.Instance.SetUICameraEventMask(ConstInGame.LayerName_UI);
            return base.OnClick(go);
        }
    }
}
