using System;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using I2.Loc;

namespace TodoSystem
{
    public class TodoWindow : MonoBehaviour
    {
        /// <summary>
        /// Static, so one flag stops mask presses from closing the award window in every instance.
        /// </summary>
        public static bool igonreMask = false;
        public UILabel countLabel;
        public UIWidget joker;

        public UIWidget mask;

        public UIWidget task_item;
        public UIWidget award_item;
        public UIWidget empty_item;

        public GameObject task_window;
        public GameObject award_window;
        public UIWidget task_content;
        public UIWidget award_content;
        public UITable task_table;
        public UITable award_table;
        public UILabel task_title;
        /// <summary>
        /// Upper limits for the computed task and award content heights.
        /// </summary>
        int task_max_height = 335;
        int award_max_height = 275;

        bool task_show = false;
        public bool award_show = false;
        public bool intendToShow = false;

        void Awake()
        {
            // OnDestroy removes this same callback, so a destroyed window is not called back.
            EventDelegate.Set(TodoManager.Instance.on_list_change, UpdateAwardContent);
            UIEventListener.Get(mask.gameObject).onPress = (GameObject x, bool
                press) =>
            {
                // Only the press-down closes the window; the release also reaches this handler
                // with press false.
                if (press && !igonreMask)
                {
                    HideAwardWindow();
                }
            };
        }


        // Use this for initialization
        void Start()
        {
            task_window.SetActive(false);
            award_window.SetActive(false);
            if (!TodoManager.Instance.Valid())
            {
                joker.SetActive(false);
            }
            else
            {
                UpdateCountLabel();
            }
        }

        void OnDestroy()
        {
            EventDelegate.Remove(TodoManager.Instance.on_list_change, UpdateAwardContent);
        }

        public void UpdateCountLabel()
        {
            if (TodoManager.Instance.HasDone())
            {
                countLabel.text = TodoManager.Instance.GetDoneList().Count.ToString();
                countLabel.gameObject.SetActive(true);
            }
            else
            {
                countLabel.gameObject.SetActive(false);
            }
        }

        public void UpdateAwardContent()
        {
            UpdateCountLabel();

            // While the current guide step has TaskID 2000 or 2200, only the count label is
            // refreshed and the window is left untouched.
            if (Singleton<Guide.GuideManager>.Instance.GetCurGuide() != null)
            {
                if (Singleton<Guide.GuideManager>.Instance.GetCurGuide().TaskID == 2000u
                || Singleton<Guide.GuideManager>.Instance.GetCurGuide().TaskID == 2200u)
                {
                    return;
                }
            }

            if (TodoManager.Instance.Valid())
            {
                // update done
                List<TodoData> done_list = TodoManager.Instance.GetDoneList();
                // The loop ends only because childCount drops on each pass, so the child must
                // leave the table at once. Unity's Object.Destroy alone is deferred to the end of
                // the frame.
                while (award_table.transform.childCount > 0)
                {
                    NGUITools.Destroy(award_table.transform.GetChild(0).gameObject);
                    
                }

                for (int i = 0; i < done_list.Count; i++)
                {
                    // Claimable rows come first and are the only ones wired to GetAward; the
                    // pending rows added after them take no clicks.
                    var o = NGUITools.AddChild(award_table.gameObject, award_item.gameObject);
                    o.SetActive(true);
                    o.GetComponent<TodoAwardItem>().SetContent(done_list[i]);
                    UIEventListener.Get(o).onClick = GetAward;
                }


                // update undone
                List<TodoData> undone_list = TodoManager.Instance.GetUndoneList();
                for (int i = 0; i < undone_list.Count; i++)
                {
                    var o = NGUITools.AddChild(award_table.gameObject, task_item.gameObject);
                    o.SetActive(true);
                    o.GetComponent<TodoTaskItem>().SetContent(undone_list[i]);

                }
                // The table lays out on its next update, before ResetAwardWindow moves the scroll
                // a frame later.
                award_table.repositionNow = true;
                ShowAwardWindow();
            }
            else
            {
                HideAwardWindow();
            }
        }

        public void GetAward(GameObject o)
        {
            if (o.GetComponent<TodoAwardItem>() != null)
            {
                TodoAwardItem item = o.GetComponent<TodoAwardItem>();

                

                // The returned amount drives the diamond animation, which flies from the row's
                // diamond label to the player's diamond sprite.
                int ret_n = TodoManager.Instance.GetAward(item.todo_id);

                UpdateCountLabel();

                ReceiveMotionManager.Instance().Play(resource_type.DIAMOND, ret_n,
                                                     item.diamond_label.transform.position,
                                                     PlayerRes.Instance.mSpriteDiamond.worldCenter);
                
                TweenAlpha talpha = TweenAlpha.Begin(o, 0.3f, 0);
                // The row is deactivated before the relayout so the remaining rows close the gap.
                // The window hides once the table reports no children.
                talpha.SetOnFinished(() =>
                {
                    o.SetActive(false);                    
                    RepositionVariableSize(award_table);
                    if (award_table.GetChildList().Count <= 0)
                    {
                        HideAwardWindow();
                    }
                });

            }
        }


        [ContextMenu("Toggle Show")]
        public void ToggleShowWindow()
        {
            if (award_show)
            {
                HideAwardWindow();
            }
            else
            {
                UpdateAwardContent();
            }
        }

        public void HideAwardWindow()
        {
            // The flag is cleared before the tween, so a second call while closing does nothing.
            if (award_show)
            {
                award_show = false;

                TweenRotation tr = award_window.GetComponent<TweenRotation>();
                TweenAlpha ta = award_window.GetComponent<TweenAlpha>();
                tr.Play(false);
                ta.Play(false);
                // Runs when the closing rotation ends. If no valid to-do remains, the joker is
                // hidden and the finishing dialog is shown.
                tr.SetOnFinished(() =>
                {
                    award_window.SetActive(false);
                    if (!TodoManager.Instance.Valid())
                    {
                        joker.SetActive(false);
                        Guide.CutsceneDialog.Show("joker", UIAnchor.Side.BottomLeft, "FinishAllToDo", null, 0);
                    }
                });
            }
        }
        public void OnEnable()
        {
            // Completes a ShowAwardWindow call that arrived while this object was inactive.
            if (intendToShow)
            {
                intendToShow = false;
                ShowAwardWindow();
            }
        }

        public void ShowAwardWindow()
        {

            // An inactive object cannot start the coroutine below, so the request is kept in
            // intendToShow and OnEnable replays it.
            if(!this.gameObject.activeInHierarchy)
            {
                intendToShow = true;
                return;
            }
            if (!award_show)
            {
                award_show = true;
                award_window.SetActive(true);

                TweenRotation tr = award_window.GetComponent<TweenRotation>();
                TweenAlpha ta = award_window.GetComponent<TweenAlpha>();
                tr.Play(true);
                ta.Play(true);
                // SetOnFinished replaces the tween's finish callbacks, so this empty one drops the
                // callback set by HideAwardWindow. Without it, the end of the opening animation
                // would deactivate the window again.
                tr.SetOnFinished(() =>
                {
                });
            }
            // Recomputed even when the window is already open. With award_item 60 high, 3 rows
            // give 85 + 3 × 62 = 271 and stay, while 4 rows give 333 and are capped to 275.
            int all_content_height = 85 + award_table.GetChildList().Count * (award_item.height + 2);
            award_content.height = all_content_height > award_max_height ? award_max_height : all_content_height;
            StartCoroutine(ResetAwardWindow());
        }
        System.Collections.IEnumerator ResetAwardWindow()
        {
            // Yielding a plain value waits one frame, after the table has repositioned, before the
            // scroll view is moved back to its start.
            yield return 1;
            if (award_table.GetComponentInParent<UIScrollView>() != null)
            {
                award_table.GetComponentInParent<UIScrollView>().SetDragAmount(0, 0, true);
            }
        }

        public void HideWindow()
        {
            HideTaskWindow();
            HideAwardWindow();
        }

        public void HideTaskWindow()
        {

            if (task_show)
            {
                task_show = false;

                TweenRotation tr = task_window.GetComponent<TweenRotation>();
                TweenAlpha ta = task_window.GetComponent<TweenAlpha>();
                tr.Play(false);
                ta.Play(false);
                tr.SetOnFinished(() =>
                {
                    task_window.SetActive(false);
                    // Invoked by name after 0.8 s, so renaming UpdateAwardContent breaks this call
                    // without a compile error.
                    Invoke("UpdateAwardContent", 0.8f);
                });
            }
        }

        public void UpdateTaskContent()
        {
            // The list is rebuilt only when the window opens; calls while it is open just resize
            // and rescroll it.
            if (!task_show)
            {
                task_show = true;
                // delete all childs
                while (task_table.transform.childCount > 0)
                {
                    NGUITools.Destroy(task_table.transform.GetChild(0).gameObject);
                }

                // add new childs
                List<TodoData> undone_list = TodoManager.Instance.GetUndoneList();
                for (int i = 0; i < undone_list.Count; i++)
                {
                    var o = NGUITools.AddChild(task_table.gameObject, task_item.gameObject);
                    o.SetActive(true);
                    o.GetComponent<TodoTaskItem>().SetContent(undone_list[i]);
                }
                // With no pending to-dos, the empty placeholder is added so the window is never
                // blank.
                if (task_table.transform.childCount <= 0)
                {
                    var o = NGUITools.AddChild(task_table.gameObject, empty_item.gameObject);
                    o.SetActive(true);
                }
                task_window.SetActive(true);
                task_table.Reposition();
                task_title.text = ScriptLocalization.Get("TaskTitle" + UnityEngine.Random.Range(2, 2));


                TweenRotation tr = task_window.GetComponent<TweenRotation>();
                TweenAlpha ta = task_window.GetComponent<TweenAlpha>();
                tr.Play(true);
                ta.Play(true);
                tr.SetOnFinished(() =>
                {
                });
            }

            // Same scheme as the award window, with a 100 base and a 335 cap. The empty
            // placeholder counts as one row of task_item height.
            int all_content_height = 100 + task_table.GetChildList().Count * (task_item.height + 2);
            task_content.height = all_content_height > task_max_height ? task_max_height : all_content_height;
            task_table.Reposition();
            if (task_table.GetComponentInParent<UIScrollView>() != null)
            {
                task_table.GetComponentInParent<UIScrollView>().ResetPosition();
            }

        }


        /// <summary>
        /// Places the table's children in a grid of cells sized by their widget bounds. Instead of
        /// jumping, each child is tweened from its old position to the new one over 0.15 s, and the
        /// award content is resized once the first tween ends.
        /// </summary>
        protected void RepositionVariableSize(UITable table)
        {
            List<Transform> children = table.GetChildList();

            // childless holds each child's position before the layout, so the tweens can start
            // from it.
            List<Vector3> childless = children.ConvertAll(t => t.localPosition);

            float x = 0f;
            float y = 0f;
            // With 5 children and 2 columns this gives rows 3 and cols 2. With columns 0 every
            // child sits in one row, so rows is 1 and cols equals the child count.
            int rows = table.columns > 0 ? children.Count / table.columns + 1 : 1;
            int cols = table.columns > 0 ? table.columns : children.Count;
            Bounds[,] bounds = new Bounds[rows, cols];
            // boundsRow is indexed by column and collects the union of bounds in each column;
            // boundsCol is indexed by row and does the same for each row.
            Bounds[] boundsRow = new Bounds[cols];
            Bounds[] boundsCol = new Bounds[rows];

            int cw = 0;
            int ch = 0;

            for (int i = 0, imax = children.Count; i < imax; ++i)
            {
                Transform t = children[i];

                Bounds b = NGUIMath.CalculateRelativeWidgetBounds(t, !table.hideInactive);

                Vector3 scale = t.localScale;
                b.min = Vector3.Scale(b.min, scale);
                b.max = Vector3.Scale(b.max, scale);

                bounds[ch, cw] = b;
                boundsRow[cw].Encapsulate(b);
                boundsCol[ch].Encapsulate(b);

                // Wrapping needs columns above zero, so with columns 0 cw keeps growing across the
                // single row.
                if (++cw >= table.columns && table.columns > 0)
                {
                    cw = 0;
                    ++ch;
                }
            }

            cw = 0;
            ch = 0;

            Vector2 pivotOffset = NGUIMath.GetPivotOffset(table.cellAlignment);

            for (int i = 0, imax = children.Count; i < imax; ++i)
            {
                Transform t = children[i];
                Bounds b = bounds[ch, cw];
                Bounds br = boundsRow[cw];
                Bounds bc = boundsCol[ch];

                Vector3 pos = t.localPosition;
                // Each cell starts at x and is shifted inside its column by the cell alignment
                // pivot and the padding. x then advances by the column width plus padding on both
                // sides.
                pos.x = x + b.extents.x - b.center.x;
                pos.x -= (Mathf.Lerp(0f, b.max.x - b.min.x - br.max.x + br.min.x, pivotOffset.x) - table.padding.x);

                // Down places rows at growing negative y; otherwise rows stack upward.
                if (table.direction == UITable.Direction.Down)
                {
                    pos.y = -y - b.extents.y - b.center.y;
                    pos.y += (Mathf.Lerp(b.max.y - b.min.y - bc.max.y + bc.min.y, 0f, pivotOffset.y) - table.padding.y);
                }
                else
                {
                    pos.y = y + b.extents.y - b.center.y;
                    pos.y -= (Mathf.Lerp(0f, b.max.y - b.min.y - bc.max.y + bc.min.y, pivotOffset.y) - table.padding.y);
                }

                x += br.size.x + table.padding.x * 2f;
                t.localPosition = pos;

                if (++cw >= table.columns && table.columns > 0)
                {
                    cw = 0;
                    ++ch;
                    x = 0f;
                    y += (bc.size.y + table.padding.y * 2f);
                }
            }

            // Apply the origin offset
            if (table.pivot != UIWidget.Pivot.TopLeft)
            {
                // For a pivot other than top-left, every child is shifted so the chosen point of
                // the table's total bounds lands on the table origin.
                pivotOffset = NGUIMath.GetPivotOffset(table.pivot);

                Bounds b = NGUIMath.CalculateRelativeWidgetBounds(table.transform);

                float offsetX = Mathf.Lerp(0f, b.size.x, pivotOffset.x);
                float offsetY = Mathf.Lerp(-b.size.y, 0f, pivotOffset.y);

                Transform myTrans = table.transform;

                for (int i = 0; i < myTrans.childCount; ++i)
                {
                    Transform t = myTrans.GetChild(i);
                    Vector3 pos = t.localPosition;
                    pos.x -= offsetX;
                    pos.y -= offsetY;
                    t.localPosition = pos;
                }
            }

            // Only the first tween gets the finish callback, so the resize runs once per relayout.
            // With no children, no tween or callback runs.
            bool trigFinished = false;
            for (int idx = 0; idx < children.Count; idx++)
            {
                Transform t = children[idx];
                TweenPosition tp = TweenPosition.Begin(t.gameObject, 0.15f, t.localPosition);
                // Begin set the target to the new position. Resetting value and from to the old
                // one makes the row slide from where it was instead of appearing at the target.
                tp.value = tp.from = childless[idx];
                if (!trigFinished)
                {
                    trigFinished = true;
                    tp.SetOnFinished(() =>
                    {
                        // The callback sizes award_content from award_table whichever table was
                        // passed, using the same formula as ShowAwardWindow.
                        if (TodoManager.Instance.Valid())
                        {
                            int all_content_height = 85 + award_table.GetChildList().Count * (award_item.height + 2);
                            award_content.height = all_content_height > award_max_height ? award_max_height : all_content_height;
                        }
                        else
                        {
                            HideAwardWindow();
                        }
                        // Pulls the table back inside its panel's bounds, animated since the
                        // second argument is false.
                        UIPanel panel = table.GetComponentInParent<UIPanel>();
                        if (panel != null)
                        {
                            panel.ConstrainTargetToBounds(table.transform, false);
                        }
                    });
                }
            }
        }
    }
}
