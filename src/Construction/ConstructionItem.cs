/*
 * A draggable UI slot that shows one object type and holds a queue of instance ids for it. Enqueue
 * and Dequeue keep a count label in step with the queue. Clicking shows a localized tooltip, plays
 * a short scale pulse and, for armies, plays a sound. Press, Drag and ResetPosition share the drag
 * accumulators: a vertical drag past the threshold ends the drag and calls GridToModel, while a
 * sideways drag past ignore snaps the item back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

namespace Construction
{
    public class ConstructionItem : MonoBehaviour
    {
        public int object_id = -1;
        private Queue<int> instanceQueue = new Queue<int>();
        public UISprite sprite;
        public UILabel label;
        public UILabel name;
        /// <summary>
        /// This is the horizontal slack in pixels. Once the accumulated sideways drag goes beyond
        /// it, the container stops following the finger.
        /// </summary>
        public float ignore = 60f;
        /// <summary>
        /// This is the accumulated vertical drag, in either direction, that completes a drag.
        /// </summary>
        public int threshold = 60;
        public Transform container;
        private float deltaY;
        private float deltaX;
        private bool isDragging;

        public int Object_id
        {
            get { return object_id; }
            // Only positive ids are shown. An army id adds "_round" to whatever sprite name is
            // already set, and other ids leave the sprite name as it is.
            set
            {
                object_id = value;
                if (object_id > 0)
                {
                    bool isArmy = ObjectUtil.ObejctId2Type(object_id) == editor_object_type.ARMY;
                    if (isArmy)
                    {
                        sprite.spriteName += "_round";
                    }
                    name.text = I2.Loc.ScriptLocalization.Get(ObjectUtil.GetNameKey(object_id));
                }
                else
                {
                    sprite.spriteName = null;
                }
            }
        }

        public void Enqueue(int id)
        {
            instanceQueue.Enqueue(id);
            UpdateCount(true);
        }

        /// <summary>
        /// The label appears only when more than one instance is queued, for example "X3". The
        /// pulse plays only when effect is true, which is the case on Enqueue but not on Dequeue or
        /// SetData.
        /// </summary>
        void UpdateCount(bool effect)
        {
            if (instanceQueue.Count > 1)
            {
                label.text = "X" + instanceQueue.Count;
                if(effect)
                {
                    ScaleAnimate();
                }
            }
            else
            {
                label.text = string.Empty;
            }
        }
        public int Dequeue()
        {
            // Queue.Dequeue throws InvalidOperationException when the queue is empty, so callers
            // should check QueueCount first.
            int tmp = instanceQueue.Dequeue();
            UpdateCount(false);
            return tmp;
        }

        public int QueueCount()
        {
            return instanceQueue.Count;
        }

        public void SetData(int t_id ,Queue<int> i_idList)
        {
            instanceQueue.Clear();
            Object_id = t_id;
            // A new queue is built from i_idList, so later changes to the caller's queue do not
            // affect this item.
            instanceQueue = new Queue<int>(i_idList);
            UpdateCount(false);
        }

        public void DestroySelf()
        {
        }

        void Start()
        {
            RegisteListener();
        }

        void RegisteListener()
        {
            // The listeners are attached to the sprite's object, so only touches on the sprite
            // start a drag or a click.
            UIEventListener.Get(sprite.gameObject).onDrag += Drag;
            UIEventListener.Get(sprite.gameObject).onPress += Press;
            UIEventListener.Get(sprite.gameObject).onClick += Click;
        }

        public void ResetPosition()
        {
            container.transform.localPosition = Vector3.zero;
        }

        public void Spring(UITweener.Style style = UITweener.Style.PingPongOnce)
        {
            // The container rises 60 units over 0.1 s and then returns to zero once.
            TweenPosition tween = TweenPosition.Begin(container.gameObject, 0.1f, Vector3.up * 60f);
            tween.value = tween.from = Vector3.zero;
            tween.style = UITweener.Style.PingPongOnce;
        }

        public void ScaleAnimate()
        {
            // The item shrinks to 0.9 scale over 0.16 s and springs back to full size.
            TweenScale scale = TweenScale.Begin(gameObject, 0.16f, Vector3.one * 0.9f);
            scale.style = UITweener.Style.PingPongOnce;
            scale.from = Vector3.one;
        }

        public void Tooltip()
        {
            EditorTooltip tooltip = EditorTooltip.GetTooltip();
            int tid = ObjectUtil.GetFacadeId(object_id);
            string explain = GameConfig.GeneralConfig[ConfigTableName.Object_Perform][tid.ToString()][Object_Perform.Explain];
            explain = I2.Loc.ScriptLocalization.Get(explain);
            // NGUI corners 1 and 2 are top-left and top-right, so the tooltip is anchored at the
            // middle of the sprite's top edge, converted to UI-camera space and moved 20 units
            // lower.
            Vector3 pos = (sprite.worldCorners[1] + sprite.worldCorners[2]) / 2;
            Camera camera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            Vector3 local_pos = camera.transform.InverseTransformPoint(pos);
            tooltip.ShowTooltip(explain, local_pos - Vector3.up * 20, false, EditorTooltip.CornerType.UNKNOWN, EditorTooltip.TextOverflow.ResizeFreely);
        }

        public Vector3 GetUIRootPos()
        {
            Vector3 pos = sprite.worldCenter;
            Camera camera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
            return camera.transform.InverseTransformPoint(pos);
        }

        public void PlaySound()
        {
            bool isArmy = ObjectUtil.ObejctId2Type(object_id) == editor_object_type.ARMY;
            if (isArmy)
            {
                int t_id = (int)ArmyUtil.GetArmyType(ObjectUtil.ObjectId2TemplateId(object_id));
                AudioManager.Play(ArmyUtil.GetPitchSound((CArmyType)t_id, false, 0), null, 0);
            }
        }

        public void Click(GameObject obj)
        {
            Tooltip();
            ScaleAnimate();
            PlaySound();
        }

        public void Press(GameObject obj, bool isPress)
        {
            // Only a new press re-arms dragging, because a completed drag clears isDragging.
            if (isPress)
            {
                isDragging = true;
            }
            else
            {
                deltaX = 0;
                deltaY = 0;
                ResetPosition();
            }
        }

        public void OnDragStart()
        {
            // While dragging, the global touch filter is an always-true delegate, and OnDragEnd
            // clears it.
            ViewController.GlobalTouchFilter = delegate() { return true; };
        }

        public void OnDragEnd()
        {
            ViewController.GlobalTouchFilter = null;
        }

        public void Drag(GameObject obj, Vector2 delta)
        {
            if (!isDragging) return;
            deltaY += delta.y;
            deltaX += delta.x;

            LogDebug.Log("X:" + Mathf.Abs(deltaX));

            // The sideways drag keeps accumulating while the item is snapped back, so the
            // container follows again only after the finger returns within ±ignore.
            if (deltaX < -ignore || deltaX > ignore)
            {
                ResetPosition();
            }
            else
            {
                container.SetLocalPositionY(deltaY);
            }
            LogDebug.Log("Y:" + Mathf.Abs(deltaY));
            // With the default threshold of 60, vertical deltas of 25, 25 and 15 add up to 65, so
            // the third event fires GridToModel. Further drag events are then ignored until the
            // next press.
            if (Mathf.Abs(deltaY) >= threshold)
            {
                isDragging = false;
                ResetPosition();
                GridToModel();
            }
            
        }

        public void GridToModel()
        {
        }

    }
}
