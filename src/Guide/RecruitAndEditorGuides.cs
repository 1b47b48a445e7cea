/*
 * Tutorial step handlers for recruiting and map editing, plus a UI component that animates a drag
 * hint for the terrain editor. The recruit steps poll RecruitSystem.BarrackManager every frame and
 * finish when a barrack reaches camp_status.FULL. Some steps finish on the first click instead.
 * Several editor steps only override OnClick to return a fixed value and leave everything else to
 * Guide2DHandler. TerrainEditorGuide.ShowGuide adds a prefab under the NGUI root and starts a
 * looping tween from the begin position to the end position.
 */
using UnityEngine;
using Construction;

namespace Guide
{
    //集合建造引导
    #region Construct

    /// <summary>
    /// 新手引导 招募
    /// </summary>
    public class RecruitGuide : Guide2DHandler
    {
        army_type recruit_type;

        public RecruitGuide(uint guide_id)
            : base(guide_id)
        {
        }

        public override void OnBegin()
        {
            base.OnBegin();
        }

        /// <summary>
        /// Any click removes the arrow and clears the city selection without finishing the step.
        /// Completion comes from OnUpdate.
        /// </summary>
        public override bool OnClick(GameObject go)
        {
            DestroyArrow();
            NewMajorCity.Instance.SelectedModel = null;

            return false;
        }

        public override void OnUpdate()
        {
            base.OnUpdate();

            Guide guide = GuideManager.Instance.GetGuide(GuideID);

            // Param1 is the barrack id and is parsed on every frame. A non-numeric value throws
            // here.
            var barrack = RecruitSystem.BarrackManager.Instance.Get(int.Parse(guide.Param1));

            // Once that barrack is full, the arrow is removed, the step finishes, the barrack
            // window is hidden if one is open, and the selection is cleared.
            if (barrack.status == camp_status.FULL)
            {
                DestroyArrow();
                FinishGuide();

                if (RecruitSystem.BarrackWindow.current != null)
                {
                    RecruitSystem.BarrackWindow.current.HideWindow();
                }
                NewMajorCity.Instance.SelectedModel = null;
            }
        }
    }

    /// <summary>
    /// 提示2203【已完成攻坚手维护】：点击进入“兵营”
    /// </summary>
    public class RecruitGuideIngnoreWait : RecruitGuide
    {
        public RecruitGuideIngnoreWait(uint id)
            : base(id)
        { }

        /// <summary>
        /// Finishes on the first click instead of waiting for the barrack to fill. It then runs the
        /// base handler, which clears the selection and returns false.
        /// </summary>
        public override bool OnClick(GameObject go)
        {
            DestroyArrow();
            FinishGuide();

            return base.OnClick(go);
        }
    }
    /// <summary>
    /// 提示2205【提示提速兵种进入”招募中“】
    /// </summary>
    public class RecruitSpeedupGuide : Guide2DHandler
    {
        public RecruitSpeedupGuide(uint guide_id)
            : base(guide_id)
        { }

        public override void OnUpdate()
        {
            base.OnUpdate();
            if (RecruitSystem.BarrackManager.Instance != null)
            {
                var recruitList = RecruitSystem.BarrackManager.Instance.Get();

                // The first FULL barrack of this army type ends the step.
                foreach (RecruitSystem.Barrack barrack in recruitList)
                {
                    if (barrack.cur_army_type == army_type.GONGJIANSHOU && barrack.status == camp_status.FULL)
                    {
                        DestroyArrow();
                        FinishGuide();
                        break;
                    }
                }
            }
        }
    }

    public class OnekeyRecruitGuide : Guide2DHandler
    {
        public OnekeyRecruitGuide(uint guide_id)
            : base(guide_id)
        { }

        public override void OnUpdate()
        {
            base.OnUpdate();
            // While the handler's object sits under an NGUI UIPanel, the arrow panel's depth is
            // set to 16 on every frame. NGUI draws panels with a higher depth over those with a
            // lower one.
            if (gameObject != null && NGUITools.FindInParents<UIPanel>(gameObject) != null)
            {
                GuideArrowFollow2D.Instance.ArrowPanel.GetComponent<UIPanel>().depth = 16;

            }
        }
    }

    #endregion

    #region Edit

    public class TerrainEditorGuide : MonoBehaviour
    {
        public UISprite thumb;
        public UISprite arrow;

        public UITweenerUtil util;

        /// <summary>
        /// Loads the prefab from Resources, adds it under the UI root and starts the animation. The
        /// prefab must carry a TerrainEditorGuide component somewhere in its hierarchy.
        /// </summary>
        public static TerrainEditorGuide ShowGuide(
            Vector3 begin_pos,
            Vector3 end_pos
        )
        {
            GameObject obj = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject, Resources.Load("TerrainEditor/TerrainEditorGuide") as GameObject);
            obj.name = "TerrainEditorGuide";

            TerrainEditorGuide guide = obj.GetComponentInChildren<TerrainEditorGuide>();
            guide.BeginGuide(begin_pos, end_pos);

            return guide;
        }

        public void BeginGuide(Vector3 begin_pos, Vector3 end_pos)
        {
            // The thumb's parent moves toward end_pos over 3 seconds, while the arrow sprite is
            // stretched to span begin to end and rotated from up to that direction. Example: begin
            // (0,0,0) and end (0,100,0) give a height of 100, an identity rotation, and a tween
            // from (0,-30,0) to (0,100,0).
            TweenPosition position_tween = TweenPosition.Begin(thumb.transform.parent.gameObject, 3.0f, end_pos);
            arrow.transform.localPosition = begin_pos;

            arrow.height = Mathf.RoundToInt(Mathf.Abs(Vector3.Distance(end_pos, begin_pos)));
            Vector3 dir_vec = end_pos - begin_pos;
            Quaternion target_rotation = Quaternion.FromToRotation(Vector3.up, dir_vec.normalized);

            arrow.transform.rotation = target_rotation;
            // Both from and the current value are set, so the tween starts 30 units below
            // begin_pos from its very first frame.
            position_tween.from = position_tween.value = begin_pos - Vector3.up * 30;

            position_tween.animationCurve = util.curve;
            // With Loop style the thumb jumps back to from at the end of each cycle, and its
            // timing follows the curve held by util.
            position_tween.style = UITweener.Style.Loop;
        }
    }

    /// <summary>
    /// 引导点击编辑
    /// </summary>
    public class ToEditorGuide : Guide2DHandler
    {
        public ToEditorGuide(uint guide_id)
            : base(guide_id)
        { }

        /// <summary>
        /// The first click removes the arrow and ends the step.
        /// </summary>
        public override bool OnClick(GameObject go)
        {
            DestroyArrow();
            FinishGuide();
            return false;
        }
    }

    public class SaveEditorGuide : Guide2DHandler
    {
        public SaveEditorGuide(uint guide_id)
            : base(guide_id)
        { }

        /// <summary>
        /// Returns true for every click and never finishes the step itself.
        /// </summary>
        public override bool OnClick(GameObject go)
        {
            return true;
        }
    }

    public class DragItemToMap : Guide2DHandler
    {
        public DragItemToMap(uint guide_id)
            : base(guide_id)
        { }

        /// <summary>
        /// Empty override, so base.OnUpdate is not called for this step.
        /// </summary>
        public override void OnUpdate()
        {

        }
        public override bool OnClick(GameObject go)
        {
            return false;
        }
    }

    public class DragModelGuide : Guide2DHandler
    {
        public DragModelGuide(uint guide_id)
            : base(guide_id)
        { }

        /// <summary>
        /// Returns true for every click and never finishes the step itself.
        /// </summary>
        public override bool OnClick(GameObject go)
        {
            return true;
        }
    }

    /// <summary>
    /// 进入战场地图
    /// </summary>
    public class ToBattleFieldGuide : CutsceneGuide
    {
        public ToBattleFieldGuide(uint guide_id)
            : base(guide_id)
        {
        }

        public override void FinishGuide()
        {
            base.FinishGuide();
        }
    }


    #endregion

    #region OtherCity


    public class ToMajorCityGuide : Guide2DHandler
    {
        public ToMajorCityGuide(uint guide_id)
            : base(guide_id)
        {
        }
    }
    #endregion

}
