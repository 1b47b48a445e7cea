/*
 * Points at a 3D object that must exist, active, somewhere in the scene, found by the guide's
 * name. The arrow is drawn on a GuideArrowPanel prefab placed under gameObjectParent, not on the
 * found object. FindGameObject only tests that the named object exists. If it does, it creates the
 * panel and returns it as the handler's gameObject. CreateArrow then configures the
 * GuideArrowFollow3D under gameObjectParent and shrinks the panel. gameObjectParent must be set
 * before polling starts, or nothing is created.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Guide
{
    public class Guide3DWithColliderHandler : GuideArrowHandler
    {

        public GameObject gameObjectParent;

        public Guide3DWithColliderHandler(uint guideID) : base(guideID)
        { }

        public void SetArrowPos(Vector3 pos)
        {
            gameObject.transform.position = pos;
        }
        public void SetArrowScale(Vector3 scale)
        {
            // Unlike Guide3DHandler, this scales the panel's root transform.
            gameObject.transform.localScale = scale;
        }

        public override GameObject FindGameObject()
        {
            if (gameObjectParent == null)
            {
                return null;
            }

            List<Transform> findBuilding;
            var guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);

            // GameObject.Find sees only active objects, so an inactive target counts as not found.
            // Polling then simply retries on the next update.
            Finder.FindByName(guide.Name, out findBuilding);

            if (findBuilding.Count > 0)
            {
                // The prefab is loaded from Resources each time a panel is created, not cached.
                // The returned panel, not the found object, becomes gameObject.
                GameObject go = NGUITools.AddChild(gameObjectParent, Resources.Load(PathConst.ResUIRoot + "NewbieGuide/GuideArrowPanel") as GameObject);
                go.layer = LayerMask.NameToLayer("GUI"); //指引统一放在GUI层
                return go;
            }
            else
            {
                return null;
            }
        }

        protected override void CreateArrow()
        {
            var guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // The follower is searched under gameObjectParent, so the first GuideArrowFollow3D
            // found there is the one used. It can be on the parent itself, the new panel, or
            // another child.
            GuideArrowFollow3D arrowFollow = gameObjectParent.GetComponentInChildren<GuideArrowFollow3D>();
            // The follow widget is set to 2 by 2 units, and the panel is then scaled by 0.006. For
            // example, a widget of width 2 under that scale covers 0.012 world units, if the
            // panel's parent is unscaled.
            arrowFollow.followWidget.width = arrowFollow.followWidget.height = 2;
            arrowFollow.ArrowDenote(gameObject.name, guide.Dir);

            SetArrowScale(Vector3.one * 0.006f);
        }

        protected override void DestroyArrow()
        {
            base.DestroyArrow();
            // Destroys the panel, and with it any arrow parented inside it.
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
