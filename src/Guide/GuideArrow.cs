/*
 * Places an arrow widget against one edge of a target widget and sets the endpoints of its bobbing
 * TweenPosition. Each Follow method sets pivot and rotation for the direction, takes the midpoint
 * of the target edge the arrow points at, places the arrow there and moves the tween end back
 * along the direction by ArrowMotionSpace. FollowWidget converts world corners through the UI
 * camera. The 3D variants use the target's local corners, and FollowWidget3D_Ex places the arrow
 * without touching the tween.
 */
using UnityEngine;

namespace Guide
{
    public class GuideArrow : MonoBehaviour
    {
        /// <summary>
        /// Length of the bob motion in local units.
        /// </summary>
        public float ArrowMotionSpace = 40;

        public void FollowWidget(UIWidget follow, ArrowDir dir)
        {
            UIWidget w = GetComponent<UIWidget>();
            w.depth += 888; //make sure this widget is the topest
            SetWidgetPivot(w, dir);

            Camera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));

            Vector3 world_center_pos = GetWorldCenterPos(follow, dir);
            // The world point is re-expressed relative to the UI camera's transform before it is
            // used as the arrow's localPosition.
            world_center_pos = cam.transform.InverseTransformPoint(world_center_pos);

            transform.localPosition = world_center_pos;

            // GetArrowDir returns the opposite of the pointing direction, so the bob backs away
            // from the target: with the default 40, an arrow pointing Right at x=100 moves toward
            // x=60.
            Vector3 d = GetArrowDir(dir);
            Vector3 motion_to = world_center_pos + d * ArrowMotionSpace;

            TweenPosition tp = GetComponent<TweenPosition>();
            tp.from = world_center_pos;
            tp.to = motion_to;
        }

        public void FollowWidget3D(UIWidget follow, ArrowDir dir)
        {
            UIWidget w = GetComponent<UIWidget>();
            SetWidgetPivot(w, dir);


            Vector3 local_center_pos = GetLocalCenterPos(follow, dir);
            transform.localPosition = local_center_pos;

            Vector3 d = GetArrowDir(dir);
            Vector3 motion_to = local_center_pos + d * ArrowMotionSpace;

            TweenPosition tp = GetComponent<TweenPosition>();
            tp.from = local_center_pos;
            tp.to = motion_to;
        }

        public void FollowWidget3D_Ex( UIWidget follow, ArrowDir dir)
        {
			UIWidget w = GetComponent<UIWidget>();
			SetWidgetPivot(w, dir);
			
			
			Vector3 local_center_pos = GetLocalCenterPos(follow, dir);
			transform.localPosition = local_center_pos;
			
			Vector3 d = GetArrowDir(dir);
			Vector3 motion_to = local_center_pos + d * ArrowMotionSpace;
        }

        /// <summary>
        /// The pivot is always set to Right and only the Z rotation varies (90 for Up, 180 for
        /// Left, -90 for Down), so the unrotated sprite points right; Right leaves the current
        /// rotation unchanged.
        /// </summary>
        void SetWidgetPivot(UIWidget w, ArrowDir dir)
        {
            w.pivot = UIWidget.Pivot.Right;
            if (dir == ArrowDir.Right)
            {
                w.pivot = UIWidget.Pivot.Right;
            }
            else if (dir == ArrowDir.Up)
            {

                w.gameObject.transform.localEulerAngles = new Vector3(0, 0, 90);
            }
            else if (dir == ArrowDir.Left)
            {
                w.gameObject.transform.localEulerAngles = new Vector3(0, 0, 180);
            }
            else if (dir == ArrowDir.Down)
            {
                w.gameObject.transform.localEulerAngles = new Vector3(0, 0, -90);
            }
        }

        Vector3 GetArrowDir(ArrowDir dir)
        {
            if (dir == ArrowDir.Right)
            {
                return Vector3.left;
            }
            else if (dir == ArrowDir.Up)
            {
                return Vector3.down;
            }
            else if (dir == ArrowDir.Left)
            {
                return Vector3.right;
            }
            else if (dir == ArrowDir.Down)
            {
                return Vector3.up;
            }
            return Vector3.zero;
        }

        void SetArrowDir(ArrowDir dir)
        {
            string str = string.Empty;
            if (dir == ArrowDir.Right)
            {
                str = "right";
            }
            else if (dir == ArrowDir.Up)
            {
                str = "up";
            }
            else if (dir == ArrowDir.Left)
            {
                str = "left";
            }
            else if (dir == ArrowDir.Down)
            {
                str = "down";
            }
            GetComponent<UISprite>().spriteName = str;
        }

        /// <summary>
        /// Takes the midpoint of the edge being pointed at, using NGUI's corner order bottom-left,
        /// top-left, top-right, bottom-right. Right uses the left edge (0 and 1), Up the bottom
        /// edge (3 and 0), Left the right edge (2 and 3) and Down the top edge (1 and 2). Any other
        /// value gives the origin.
        /// </summary>
        Vector3 GetWorldCenterPos(UIWidget w, ArrowDir dir)
        {
            if (dir == ArrowDir.Right)
            {
                return (w.worldCorners[0] + w.worldCorners[1]) / 2;
            }
            else if (dir == ArrowDir.Up)
            {
                return (w.worldCorners[3] + w.worldCorners[0]) / 2;
            }
            else if (dir == ArrowDir.Left)
            {
                return (w.worldCorners[2] + w.worldCorners[3]) / 2;
            }
            else if (dir == ArrowDir.Down)
            {
                return (w.worldCorners[1] + w.worldCorners[2]) / 2;
            }
            return Vector3.zero;
        }

        /// <summary>
        /// Same edge choice as GetWorldCenterPos, taken from localCorners in the target widget's
        /// own space.
        /// </summary>
        Vector3 GetLocalCenterPos(UIWidget w, ArrowDir dir)
        {
            if (dir == ArrowDir.Right)
            {
                return (w.localCorners[0] + w.localCorners[1]) / 2;
            }
            else if (dir == ArrowDir.Up)
            {
                return (w.localCorners[3] + w.localCorners[0]) / 2;
            }
            else if (dir == ArrowDir.Left)
            {
                return (w.localCorners[2] + w.localCorners[3]) / 2;
            }
            else if (dir == ArrowDir.Down)
            {
                return (w.localCorners[1] + w.localCorners[2]) / 2;
            }
            return Vector3.zero;
        }
    }


}
