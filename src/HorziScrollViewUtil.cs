/*
 * Appends copies of a template widget in a horizontal row inside the scroll view's panel, and
 * removes them with a short slide that closes the gap. CreateItem places each new copy one
 * template width to the right of the rightmost active child, and can stretch the panel's right
 * edge to reach it. RemoveItem hides the item, slides the later items left and destroys it.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(UIScrollView))]
public class HorziScrollViewUtil : MonoBehaviour
{

    public UIWidget child_item;

    public List<UIWidget> items = new List<UIWidget>();

    public bool clip_panel = true;

    [ContextMenu("Create")]
    public UIWidget CreateItem()
    {
        UIPanel panel = GetComponent<UIPanel>();


        // Starts at the panel's left edge. Example: a left corner of -300 and a width of 100 put
        // the first item at x -250 and the next at -150.
        float start_x = panel.localCorners[0].x;

        if (CountActiveChildren(panel.transform) <= 0)
        {
            start_x += child_item.width / 2;
        }
        else
        {
            for (int i = 0; i != panel.transform.childCount; ++i)
            {
                Transform item = panel.transform.GetChild(i);

                if (item.localPosition.x > start_x && item.gameObject.activeSelf)
                {
                    start_x = item.localPosition.x;
                }
            }

            start_x += child_item.width;
        }


        GameObject child = NGUITools.AddChild(panel.gameObject, child_item.gameObject);

        child.SetActive(true);


        child.transform.SetLocalPositionX(start_x);

        if (clip_panel)
        {

            // Anchors the panel's right edge to the newest item, evaluates the anchors once, and
            // after that updates them only on start.
            panel.rightAnchor.target = child.transform;
            panel.rightAnchor.absolute = 0;

            panel.ResetAndUpdateAnchors();

            panel.updateAnchors = UIRect.AnchorUpdate.OnStart;
        }

        return child.GetComponent<UIWidget>();
    }

    private int CountActiveChildren(Transform parent)
    {
        int count = 0;
        for (int i = 0; i != parent.childCount; ++i)
        {
            if (parent.GetChild(i).gameObject.activeSelf)
            {
                ++count;
            }
        }
        return count;
    }

    private Vector3 TargetPosition(Transform t)
    {
        TweenPosition tween = t.GetComponent<TweenPosition>();
        // While a slide is running, its destination is used, so removals made mid-slide are
        // measured against final positions.
        return (tween != null && tween.enabled) ? tween.to : t.localPosition;
    }

    public void RemoveItem(UIWidget item)
    {

        UIPanel panel = GetComponent<UIPanel>();


        bool find = false;

        for (int i = 0; i != panel.transform.childCount; ++i)
        {

            Transform loop_item = panel.transform.GetChild(i);

            if (item.transform == loop_item)
            {

                find = true;
            }


        }


        if (find)
        {
            item.gameObject.SetActive(false);

            for (int i = 0; i != panel.transform.childCount; ++i)
            {

                Transform loop_item = panel.transform.GetChild(i);

                if (item.transform != loop_item)
                {
                    // Only items to the right of the removed one move, each by the removed item's
                    // width over 0.08 seconds.
                    if (TargetPosition(loop_item).x > TargetPosition(item.transform).x)
                    {
                        TweenPosition.Begin(loop_item.gameObject, 0.08f, TargetPosition(loop_item) + Vector3.left * item.width);
                    }
                }

            }

            Destroy(item.gameObject);
        }

    }
}
