/*
 * Guides the player to a UI element, found by the guide's name anywhere under the NGUI UI root.
 * The arrow itself is not owned by this handler: the shared GuideArrowFollow2D instance creates
 * and removes it. A click removes the arrow and ends the guide.
 */
using UnityEngine;
using Guide;
using Thrift.Async;

namespace Guide
{
    public class Guide2DHandler : GuideArrowHandler
    {
        public Guide2DHandler(uint guideID)
            : base(guideID)
        {
        }

        public override GameObject FindGameObject()
        {
            var guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);

            return Finder.GetGameObjectFromUIRoot(guide.Name);
        }

        protected override void CreateArrow()
        {
            var guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // Hands the target, its name and the arrow direction to the shared 2D follower, so
            // only one such arrow can exist at a time.
            GuideArrowFollow2D.Instance.ArrowDenote(gameObject, guide.Name, guide.Dir);
        }

        protected override void DestroyArrow()
        {
            base.DestroyArrow();
            GuideArrowFollow2D.Instance.DestroyArrow();
        }

        public override bool OnClick(GameObject go)
        {
            DestroyArrow();
            FinishGuide();
            return false;
        }
    }
}
