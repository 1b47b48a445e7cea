/*
 * Guides in 3D space without a scene target. Each time the base class polls, it instantiates a
 * fresh GuideArrowFollow3D prefab, names it after the guide and treats it as the target.
 * SetArrowPos and SetArrowScale then place and size that instance, so they work only after the
 * base class has assigned gameObject. Ending the guide destroys the whole instance. DestroyArrow
 * also sets the base flag, which stops a new instance from being created.
 */
using System;
using UnityEngine;

namespace Guide
{
    public class Guide3DHandler : GuideArrowHandler
    {
        protected static GameObject prefabArrowFollow;

        public Guide3DHandler(uint guideID)
            : base(guideID)
        {
            if (null == Guide3DHandler.prefabArrowFollow)
            {
                Guide3DHandler.prefabArrowFollow = Resources.Load(PathConst.ResUIRoot + "NewbieGuide/GuideArrowFollow3D") as GameObject;
            }
        }

        /// <summary>
        /// Moves the whole instantiated prefab. gameObject is null until the first successful
        /// OnUpdate, so calling this earlier throws.
        /// </summary>
        public void SetArrowPos(Vector3 pos)
        {
            gameObject.transform.position = pos;
        }
        public void SetArrowScale(Vector3 scale)
        {
            // Scales the follow widget rather than the root object, so the arrow's target area
            // changes size while the root transform stays the same.
            GuideArrowFollow3D arrowFollow = gameObject.GetComponentInChildren<GuideArrowFollow3D>();
            arrowFollow.followWidget.gameObject.transform.localScale = scale;
        }

        public override GameObject FindGameObject()
        {
            // A fresh copy is made each time this runs. The base class calls it only while
            // gameObject is null and the arrow has not been destroyed.
            var go = UnityEngine.Object.Instantiate(Guide3DHandler.prefabArrowFollow) as GameObject;
            var guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            go.name = guide.Name;
            return go;
        }

        protected override void CreateArrow()
        {
            var guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // Finds the GuideArrowFollow3D component on the instance or on one of its active
            // children. It is expected to come from the prefab loaded in the constructor.
            GuideArrowFollow3D arrowFollow = gameObject.GetComponentInChildren<GuideArrowFollow3D>();

            arrowFollow.ArrowDenote(gameObject.name, guide.Dir);
        }

        protected override void DestroyArrow()
        {
            base.DestroyArrow();
            // Destroying the instance also removes the arrow it carries. Unity then compares
            // gameObject equal to null, but the flag set in base.DestroyArrow keeps OnUpdate from
            // instantiating another one.
            GameObject.Destroy(gameObject);
        }

        public override bool OnClick(GameObject go)
        {
            DestroyArrow();
            FinishGuide();
            return false;
        }
    }
}
