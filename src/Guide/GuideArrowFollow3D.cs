/*
 * A MonoBehaviour that draws a guide arrow under the ArrowPanel transform and makes it track the
 * UIWidget on its own object. ArrowDenote must be called after Awake, which loads the prefab, and
 * after ArrowPanel is assigned. DestroyArrow removes the current arrow. The static Instance points
 * to whichever component ran Awake last.
 */
using UnityEngine;

namespace Guide
{
    public class GuideArrowFollow3D : MonoBehaviour
    {
        public static GuideArrowFollow3D Instance;
        public Transform ArrowPanel;
        private GameObject ArrowPrefab;
        private GameObject arrow;

        public UIWidget followWidget;    //Target widget
        public ArrowDir arrowDir;

        private void Awake()
        {
            // Every new component overwrites Instance, so with several in a scene only the most
            // recently awakened one is reachable through it.
            Instance = this;
            ArrowPrefab = Resources.Load(PathConst.ResUIRoot + "NewbieGuide/GuideArrow") as GameObject;
        }

        public void ArrowDenote(string name, ArrowDir dir)
        {
            // The widget to follow is always this object's own UIWidget. The name argument does
            // not select it.
            followWidget = GetComponent<UIWidget>();
            arrowDir = dir;

            // Each call creates a new arrow under ArrowPanel and stores it in the arrow field.
            arrow = NGUITools.AddChild(ArrowPanel.gameObject, ArrowPrefab);
            
            ArrowFollow();
        }

        private void ArrowFollow()
        {
            if (null == arrow)
            {
                return;
            }

            GuideArrow followArrow = arrow.GetComponent<GuideArrow>();

            followArrow.FollowWidget3D(followWidget, arrowDir);
        }

        public void DestroyArrow()
        {
            if (arrow != null)
            {
                NGUITools.Destroy(arrow);
                // Clearing the reference makes a second DestroyArrow call do nothing, and makes
                // ArrowFollow return early.
                arrow = null;
            }
        }
    }
}
