/*
 * Guides the player to a named object found under a parent object and attaches an arrow to it. The
 * arrow prefab is loaded once and shared by every instance. The caller must set gameObjectParent
 * before the base class polls FindGameObject; until then the search returns null and no arrow is
 * made. Once a target is found, CreateArrow adds an arrow as its child that follows the target's
 * UIWidget in the guide's direction. A click removes the arrow and ends the guide.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Guide
{
    public class Guide23DHandler : GuideArrowHandler
    {
        protected static GameObject prefabArrow;

        protected GameObject Arrow;


        public GameObject gameObjectParent;
        public Guide23DHandler(uint guideID)
            : base(guideID)
        {
            // The prefab is static, so only the first handler constructed pays for the
            // Resources.Load.
            if (prefabArrow == null)
            {
                prefabArrow = Resources.Load(PathConst.ResUIRoot + "NewbieGuide/GuideArrow") as GameObject;
            }
        }

        public override GameObject FindGameObject()
        {
            if (gameObjectParent == null)
            {
                return null;
            }

            var guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            List<Transform> findBuilding;
            // This is a depth-first search of the parent's descendants; the parent itself is never
            // tested. The first object whose name exactly matches guide.Name is used.
            Finder.Find(gameObjectParent.transform, out findBuilding, new GameObjectFinderByIteration(new FinderForIterationByName(guide.Name)));
            if (findBuilding.Count > 0)
            {
                return findBuilding[0].gameObject;
            }
            return null;
        }

        protected override void CreateArrow()
        {
            var guide = Singleton<GuideManager>.Instance.GetGuide(GuideID);
            // The arrow becomes a child of the found target, so it moves with the target and is
            // destroyed along with it.
            Arrow = NGUITools.AddChild(gameObject, prefabArrow);
            UIWidget followWidget = gameObject.GetComponent<UIWidget>();
            GuideArrow followArrow = Arrow.GetComponent<GuideArrow>();
            followArrow.FollowWidget3D(followWidget, guide.Dir);
        }

        protected override void DestroyArrow()
        {
            base.DestroyArrow();
            // Only the arrow is destroyed. The found target stays in the scene.
            GameObject.Destroy(Arrow);
        }

        public override bool OnClick(GameObject go)
        {
            DestroyArrow();
            FinishGuide();
            // Returns false after ending the guide, the same result as the base OnClick.
            return false;
        }
    }
}
