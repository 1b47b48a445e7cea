/*
 * Maps window types to Resources prefab paths and wraps NGUI tweens with shared curves. GetPrefab
 * looks up the type and loads its prefab. Alpha, Scale and Position each start a tween between two
 * values, attach the finish callback and the curve, and apply the end value at once when duration
 * is zero or less.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

namespace UIFramework
{
    
    public static class WindowResource
    {
        /// <summary>
        /// Keyed by exact type, so a type without an entry makes GetPrefab throw
        /// KeyNotFoundException. The paths are relative to a Resources folder.
        /// </summary>
        public static Dictionary<Type, string> paths;
        static WindowResource()
        {
            paths = new Dictionary<Type, string>()
            {
                {typeof(BasicWindow),"UIWindow"},
                {typeof(LeftSideWindow),"Prefab/UI/Common/LeftSideWindowTest"}
            };
        }

        public static GameObject GetPrefab<T>()where T : BasicWindow
        {
            // The as cast yields null when the path does not load a GameObject.
            return Resources.Load(paths[typeof(T)]) as GameObject;
        }
    }

    public class TweenUtil
    {
        /// <summary>
        /// Stays at zero for the first 40% of the tween, reaches 0.85 at 80% and 1 at the end, so a
        /// 0.5 s fade stays invisible for its first 0.2 s.
        /// </summary>
        public static Keyframe[] alpha_key_frame = new Keyframe[]{
            new Keyframe(0,0),
            new Keyframe(0.4f,0),
            new Keyframe(0.8f,0.85f),
            new Keyframe(1,1)
        };

        /// <summary>
        /// Overshoots to 1.15 at 75% of the time, dips to 0.9 at 87% and settles at 1. With a scale
        /// from 0.5 to 1, that peaks near 1.075 and dips to 0.95.
        /// </summary>
        public static Keyframe[] scale_key_frame = new Keyframe[]{
            new Keyframe(0,0),
            new Keyframe(0.75f,1.15f),
            new Keyframe(0.87f,0.9f),
            new Keyframe(1,1)
        };

        public static AnimationCurve scale_curve = new AnimationCurve(scale_key_frame);

        public static AnimationCurve alpha_curve = new AnimationCurve(alpha_key_frame);

        public static TweenAlpha Alpha(GameObject go, float duration, float from, float to, EventDelegate.Callback call_back)
        {
            TweenAlpha tween_alpha = UITweener.Begin<TweenAlpha>(go, duration);
            // The current value is set to the start value right away, so the object does not show
            // its old value before the tween's first update.
            tween_alpha.from = tween_alpha.value = from;
            tween_alpha.to = to;
            tween_alpha.SetOnFinished(call_back);
            tween_alpha.animationCurve = alpha_curve;
            // A zero or negative duration jumps straight to the end value and disables the tween.
            if (duration <= 0f)
            {
                tween_alpha.Sample(1f, true);
                tween_alpha.enabled = false;
            }
            return tween_alpha;
        }

        public static TweenScale Scale(GameObject go, float duration, Vector3 from, Vector3 to, EventDelegate.Callback call_back)
        {
            TweenScale tween_scale = UITweener.Begin<TweenScale>(go, duration);
            tween_scale.from = tween_scale.value = from;
            tween_scale.to = to;
            tween_scale.SetOnFinished(call_back);
            tween_scale.animationCurve = scale_curve;
            if (duration <= 0f)
            {
                tween_scale.Sample(1f, true);
                tween_scale.enabled = false;
            }
            return tween_scale;
        }

        public static TweenPosition Position(GameObject go, float duration, Vector3 from, Vector3 to, AnimationCurve curve, EventDelegate.Callback call_back)
        {
            TweenPosition tween_pos = UITweener.Begin<TweenPosition>(go, duration);
            tween_pos.from = tween_pos.value = from;
            tween_pos.to = to;
            tween_pos.SetOnFinished(call_back);
            tween_pos.animationCurve = curve;
            if (duration <= 0f)
            {
                tween_pos.Sample(1f, true);
                tween_pos.enabled = false;
            }
            return tween_pos;
        }
        
    }
}
