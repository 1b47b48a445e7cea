/*
 * Moves the guide's target cell to the living enemy nearest the Param1 cell, then starts the base
 * pitch-touch step.
 */
using UnityEngine;

namespace Guide
{
    /// <summary>
    /// 指引10的最后一击: 敌人会移动,箭头指向离Param1格子最近的活着的敌人所在格子(没有敌人时仍用Param1)
    /// </summary>
    public class Guide3D0815PitchHandler : Guide3DPitchTouchHandler
    {
        public Guide3D0815PitchHandler(uint guideID, bool autoFinish, bool bShowArrow = true, float dtime = 0f)
            : base(guideID, autoFinish, bShowArrow, dtime)
        {
        }

        public override void OnBegin()
        {
            // The configured cell is both the fallback target and the point distances are measured
            // from.
            int target = int.Parse(guide.Param1);
            PlaneHexMap.HexNode from = WorldUtil.GetHexNode(target);
            float best = float.MaxValue;
            foreach (var kv in HubDataUtil.Get_DictArmyUnits(false))
            {
                if (kv.Value.IsDestroied())
                    continue;
                int idx = kv.Value.GetAttribute<ComAttribute>().curPosIdx;
                PlaneHexMap.HexNode node = WorldUtil.GetHexNode(idx);
                // Cells without a hex node are skipped; if the Param1 cell has none, no enemy is
                // considered at all.
                if (from == null || node == null)
                    continue;
                // Squared distance ranks the same as distance without a square root: enemies 3 and
                // 2 units away score 9 and 4, and the second wins.
                float d = (node.GetWorldPos() - from.GetWorldPos()).sqrMagnitude;
                if (d < best)
                {
                    best = d;
                    target = idx;
                }
            }
            // Param1 is rewritten on the shared guide object before base.OnBegin, so the base step
            // starts with the chosen cell in place, and a later run measures from it.
            guide.Param1 = target.ToString();
            base.OnBegin();
        }
    }
}
