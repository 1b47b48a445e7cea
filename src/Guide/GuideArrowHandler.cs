/*
 * Base class for handlers that poll for a target object and attach an arrow to it. Each update,
 * until a target is found, it asks the subclass's FindGameObject. It calls CreateArrow once when a
 * target appears. DestroyArrow sets a flag that stops any further searching, even if the target is
 * later destroyed.
 */
using UnityEngine;

namespace Guide
{
    public class GuideArrowHandler : GuideHandler
    {
        public GuideArrowHandler(uint guideID) : base(guideID)
        {
        }

        public override void OnUpdate()
        {
            // Unity's null comparison also treats a destroyed target as null, so bDestroyArrow is
            // what stops the search from restarting after a subclass destroys its own target.
            if (null == gameObject && false == bDestroyArrow)
            {
                gameObject = FindGameObject();

                if (null != gameObject)
                {
                    CreateArrow();
                }
            }
        }

        protected virtual void CreateArrow()
        {

        }

        protected virtual void DestroyArrow()
        {
            bDestroyArrow = true;
        }
    }
}
