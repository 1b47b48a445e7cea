/*
 * Builds and drives a speech-bubble dialog made of a portrait texture, a bubble sprite and a
 * label, spawned from a prefab under the UI root. GetGuide creates and configures one instance,
 * and setting Side re-pivots, mirrors and positions the widgets, then replays the bubble tweens.
 * Show keeps the remaining dialog keys, the dialog object and a finish callback in static fields,
 * so only one sequence is tracked at a time. Each click on the prefab's BoxCollider, or the Update
 * timer when auto-advance is on, calls OnInternalClick. That call shows the next key or, once the
 * list is empty, destroys the dialog and invokes the callback.
 */
using UnityEngine;
using System.Collections.Generic;
namespace Guide
{
    /// <summary>
    /// Speak like 《Plants vs Zoombie》
    /// </summary>
    public class CutsceneDialog : MonoBehaviour
    {
        public UITexture portrait;
        public UISprite dialog_bg;
        public UILabel dialog_text;

        /// <summary>
        /// Backing field; assigning it directly skips the pivot, layout and animation work done by
        /// the Side setter.
        /// </summary>
        public UIAnchor.Side _side = UIAnchor.Side.BottomRight;
        public UIAnchor.Side Side
        {
            get
            {
                return _side;
            }
            set
            {
                _side = value; // ex. BottomRight

                // The portrait always uses the left-hand variant of the side, e.g. BottomRight
                // gives BottomLeft, while the bubble keeps the exact side; both names must exist
                // in UIWidget.Pivot or Enum.Parse throws.
                string pivotStr = _side.ToString().Replace("Right", "Left");
                portrait.pivot = (UIWidget.Pivot)System.Enum.Parse(typeof(UIWidget.Pivot), pivotStr);
                dialog_bg.pivot = (UIWidget.Pivot)System.Enum.Parse(typeof(UIWidget.Pivot), _side.ToString());

                // Left sides use the left bubble sprite and an unrotated portrait; every other
                // side turns the portrait 180 degrees about Y, mirroring it horizontally.
                if (_side.ToString().Contains("Left"))
                {
                    dialog_bg.spriteName = "buble_chat_left";
                    portrait.transform.eulerAngles = Vector3.zero;
                }
                else
                {
                    dialog_bg.spriteName = "buble_chat";
                    portrait.transform.eulerAngles = Vector3.up * 180;
                }

                // Layout must come after the pivots are set because it reads the portrait's world
                // corners, and the tweens replay so each side change animates the bubble in again.
                SetPosition();
                PlayAnimation();
            }
        }
        /// <summary>
        /// Puts the portrait on the bottom edge of the enclosing UIPanel at its left or right side,
        /// anchors the bubble beside it and sets up a slide-in from outside. Portrait Y is reset
        /// from the panel corner before the 50-unit drop, so repeated calls do not drift.
        /// </summary>
        private void SetPosition()
        {
            // worldCorners[0] is the panel's bottom-left corner in NGUI's corner order, so this
            // aligns the portrait with the panel's bottom edge.
            portrait.transform.SetPositionY(NGUITools.FindInParents<UIPanel>(this.gameObject).worldCorners[0].y);
            portrait.transform.localPosition -= Vector3.up * 50;

            dialog_bg.transform.localPosition += Vector3.up * 7;

            if (Side.ToString().Contains("Left"))
            {
                portrait.transform.SetPositionX(NGUITools.FindInParents<UIPanel>(this.gameObject).worldCorners[0].x);
                // Corners 2 and 3 are the portrait's top-right and bottom-right, so the bubble
                // starts at the middle of the portrait's right edge and is then shifted 250 local
                // units along X.
                dialog_bg.transform.position = (portrait.worldCorners[2] + portrait.worldCorners[3]) / 2;
                dialog_bg.transform.localPosition += -Vector3.right * 250;

                portrait.transform.localPosition -= Vector3.right * 50;
            }
            else {
                // worldCorners[2] is the panel's top-right corner, used here only for its X, the
                // panel's right edge.
                portrait.transform.SetPositionX(NGUITools.FindInParents<UIPanel>(this.gameObject).worldCorners[2].x);
                dialog_bg.transform.position = (portrait.worldCorners[0] + portrait.worldCorners[1]) / 2;
                dialog_bg.transform.localPosition -= Vector3.right * 250;

                portrait.transform.localPosition += Vector3.right * 50;
            }

            // The tween's target is the portrait's final spot; its start is then set one portrait
            // width further out on that side and assigned to value as well, so the portrait jumps
            // there at once and slides back over 0.2 s, e.g. a 200-wide portrait on the left
            // starts 200 units to the left.
            TweenPosition tp = TweenPosition.Begin(portrait.gameObject, 0.2f, portrait.cachedTransform.localPosition);
            Vector3 startPos;
            if (Side.ToString().Contains("Left"))
            {
                startPos = portrait.cachedTransform.localPosition - Vector3.right * portrait.width;
            }
            else
            {
                startPos = portrait.cachedTransform.localPosition + Vector3.right * portrait.width;
            }
            tp.value = startPos;
            tp.from = startPos;
        }

        /// <summary>
        /// Pops the bubble in: after a 0.18 s delay it scales from half size to full and untilts
        /// from 40.18 degrees (negative for left sides) over 0.16 s, while alpha goes from 0 to 1
        /// after 0.2 s. Setting value together with from puts the bubble in its start state
        /// immediately, so it is not seen at full size during the delay.
        /// </summary>
        public void PlayAnimation()
        {
            TweenScale ts = TweenScale.Begin(dialog_bg.gameObject, 0.16f, Vector3.one);
            ts.value = ts.from = Vector3.one * 0.5f;
            ts.delay = 0.18f;
            // With ignoreTimeScale off these tweens follow Time.timeScale, as do the rotation and
            // alpha tweens below.
            ts.ignoreTimeScale = false;
            ts.animationCurve = UITweenerUtil.GetScaleCurve();

            TweenRotation tor = TweenRotation.Begin(dialog_bg.gameObject, 0.16f, Quaternion.identity);
            tor.animationCurve = UITweenerUtil.GetScaleCurve();
            if (Side.ToString().Contains("Left"))
            {
                tor.from = Vector3.forward * -40.18f;
                tor.value = Quaternion.Euler(Vector3.forward * -40.18f);
            }
            else
            {
                tor.from = Vector3.forward * 40.18f;
                tor.value = Quaternion.Euler(Vector3.forward * 40.18f);
            }
            tor.delay = 0.18f;
            tor.ignoreTimeScale = false;

            TweenAlpha ta = TweenAlpha.Begin(dialog_bg.gameObject, 0.05f, 1);
            ta.delay = 0.2f;
            ta.from = ta.value = 0;
            ta.ignoreTimeScale = false;

        }

        /// <summary>
        /// Picks the voice clip from substrings of the portrait material's name, checked in order,
        /// so a name containing "joker" wins over "_e" and "_e" over "_a"; any other name plays the
        /// self clip.
        /// </summary>
        public void PlaySound()
        {
            if (portrait.material.name.Contains("joker"))
            {
                AudioManager.Play("voice_clown");
            }
            else if (portrait.material.name.Contains("_e"))
            {
                AudioManager.Play("voice_enemynpc");
            }
            else if (portrait.material.name.Contains("_a"))
            {
                AudioManager.Play("voice_friendnpc");
            }
            else
            {
                AudioManager.Play("voice_selfnpc");
            }
        }

        /// <summary>
        /// Seconds before auto-advancing, measured from autoTimeStamp and honoured only while
        /// autoActive is true.
        /// </summary>
        private float autoTime = 3;
		private bool autoActive = false;
		private float autoTimeStamp;

        /// <summary>
        /// Static, so only the most recently shown sequence is tracked; each Show overwrites these.
        /// </summary>
        static GameObject _obj;
        static OnVoidHandler _finishHandler;

        /// <summary>
        /// Instantiates the prefab under the UI root, turns auto-advance off, loads the portrait
        /// material by name and shows the localized first key. Side is assigned after the material
        /// so layout and tweens use the new portrait. If the material is missing, the error is
        /// logged and the dialog is still returned, only without a voice clip.
        /// </summary>
        public static CutsceneDialog GetGuide(string protrait_name, UIAnchor.Side side, string dialog_key)
        {
            GameObject obj = NGUITools.AddChild(NGUITools.GetUIRoot().gameObject,
                                        Resources.Load(PathConst.ResUIRoot + "NewbieGuide/CutsceneDialog") as GameObject);

            CutsceneDialog cds = obj.GetComponent<CutsceneDialog>();

            cds.autoActive = false;
			cds.autoTime = 0;

            cds.portrait.mainTexture = null;
            cds.portrait.material = Resources.Load<Material>(PathConst.ResArmyPortraitMatRoot + protrait_name);
            cds.dialog_text.text = I2.Loc.ScriptLocalization.Get(dialog_key);

            cds.Side = side;

            if (cds.portrait.material == null)
            {
                LogDebug.LogError("Portrait Material Not Find:" + protrait_name);
                return cds;
            }


            cds.PlaySound();

            return cds;
        }

        static List<string> key_list = null;
        /// <summary>
        /// kyes is a ';'-separated list of localization keys, e.g. "a;b;c" shows a now and b and c
        /// on later advances. A positive autoTime advances every autoTime seconds; zero or less
        /// leaves only clicks. Auto settings are applied after GetGuide, which resets them.
        /// </summary>
        public static void Show(string protrait_name, UIAnchor.Side side, string kyes, OnVoidHandler func = null, float autoTime = 0)
        {
            _finishHandler = func;
            key_list = new List<string>(kyes.Split(';'));
            CutsceneDialog cds = GetGuide(protrait_name, side, key_list[0]);
            cds.autoActive = (autoTime > 0);
			cds.autoTime = autoTime;
            cds.autoTimeStamp = Time.time;
            _obj = cds.gameObject;

            _obj.SetActive(true);

            key_list.RemoveAt(0); // 直接用第一个键值做初始值就不能显示第一条对话

            // The listener goes on whichever object holds the prefab's BoxCollider, found even
            // when inactive, and routes clicks to the static handler.
            _obj.GetComponentIncludeDeactive<BoxCollider>().gameObject.AddComponent<UIEventListener>().onClick = OnInternalClick;
        }

        /// <summary>
        /// The clicked object is ignored; state comes from the statics. With keys left, the next
        /// line is shown and autoTimeStamp restarts so each line gets the full autoTime. With none
        /// left, auto mode is turned off first so Update cannot fire again, then the dialog is
        /// destroyed and the finish callback runs.
        /// </summary>
        static void OnInternalClick(GameObject obj)
        {
            CutsceneDialog cds = _obj.GetComponent<CutsceneDialog>();
            if (key_list.Count == 0)
            {
				cds.autoActive = false;
				cds.autoTimeStamp = 0;
                GameObject.Destroy(_obj);
                if (_finishHandler != null)
                    _finishHandler();
            }
            else
            {
                cds.dialog_text.text = I2.Loc.ScriptLocalization.Get(key_list[0]);
                cds.PlayAnimation();
                key_list.RemoveAt(0);
                cds.autoTimeStamp = Time.time;
            }
        }

        /// <summary>
        /// Checked every frame; a timeout takes the same path as a click, so clicks and the timer
        /// consume the same key list.
        /// </summary>
        void Update()
        {
            if (autoActive)
                if (Time.time - autoTimeStamp > autoTime)
                    OnInternalClick(this.gameObject);
        }
    }
}
