// Stand-in for NGUI's tweens: UITweener (runs every frame on RealTime or Time, eases the factor and fires
// onFinished), TweenPosition, TweenScale, TweenRotation, TweenAlpha, TweenColor, TweenWidth, and the
// AnimationOrTween enums.
using System.Collections.Generic;
using UnityEngine;

namespace AnimationOrTween
{
	public enum Trigger { OnClick, OnHover, OnPress, OnHoverTrue, OnHoverFalse, OnPressTrue, OnPressFalse, OnActivate, OnActivateTrue, OnActivateFalse, OnDoubleClick, OnSelect, OnSelectTrue, OnSelectFalse }
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
	public enum EnableCondition { DoNothing = 0, EnableThenPlay, IgnoreDisabledState }
	public enum DisableCondition { DisableAfterReverse = -1, DoNotDisable = 0, DisableAfterForward = 1 }
}

public abstract class UITweener : MonoBehaviour
{
	public enum Method { Linear, EaseIn, EaseOut, EaseInOut, BounceIn, BounceOut }
	public enum Style { Once, Loop, PingPong, PingPongOnce }

	public static UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public bool ignoreTimeScale = true;
	public float delay = 0f;
	public float duration = 1f;
	public int tweenGroup = 0;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	bool mStarted = false;
	float mStartTime = 0f;
	float mDuration = 0f;
	float mAmountPerDelta = 1000f;
	float mFactor = 0f;

	// Factor change per second, signed by the play direction.
	float amountPerDelta
	{
		get
		{
			if (mDuration != duration)
			{
				mDuration = duration;
				mAmountPerDelta = Mathf.Abs(duration > 0f ? 1f / duration : 1000f) * Mathf.Sign(mAmountPerDelta);
			}
			return mAmountPerDelta;
		}
	}

	public AnimationOrTween.Direction direction
	{
		get { return amountPerDelta < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	protected virtual void Start()
	{
		Update();
	}

	protected virtual void Update()
	{
		float delta = ignoreTimeScale ? RealTime.deltaTime : Time.deltaTime;
		float time = ignoreTimeScale ? RealTime.time : Time.time;
		if (!mStarted)
		{
			mStarted = true;
			mStartTime = time + delay;
			delta = 0f;
		}
		if (time < mStartTime) return;

		mFactor += amountPerDelta * delta;
		if (style == Style.PingPongOnce && mFactor > 1f && amountPerDelta > 0f)
		{
			// There and back once: the way back ends the tween.
			mFactor = 2f - mFactor;
			mAmountPerDelta = -mAmountPerDelta;
		}
		else if (style == Style.Loop)
		{
			if (mFactor > 1f) mFactor -= Mathf.Floor(mFactor);
		}
		else if (style == Style.PingPong)
		{
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mAmountPerDelta = -mAmountPerDelta;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mAmountPerDelta = -mAmountPerDelta;
			}
		}

		if ((style == Style.Once && (duration == 0f || mFactor > 1f || mFactor < 0f)) || (style == Style.PingPongOnce && (duration == 0f || mFactor < 0f)))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			enabled = false;
			UITweener before = current;
			current = this;
			// A copy runs, so callbacks may add to or clear the list; the lasting entries are kept afterwards.
			List<EventDelegate> done = onFinished;
			onFinished = new List<EventDelegate>();
			EventDelegate.Execute(done);
			for (int i = 0; i < done.Count; ++i)
				if (done[i] != null && !done[i].oneShot) EventDelegate.Add(onFinished, done[i], false);
			current = before;
		}
		else Sample(mFactor, false);
	}

	// Applies the eased factor to the tweened value.
	public void Sample(float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn) val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		else if (method == Method.EaseOut) val = Mathf.Sin(0.5f * Mathf.PI * val);
		else if (method == Method.EaseInOut) val = val - Mathf.Sin(val * 2f * Mathf.PI) / (2f * Mathf.PI);
		else if (method == Method.BounceIn) val = Bounce(val);
		else if (method == Method.BounceOut) val = 1f - Bounce(1f - val);
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	static float Bounce(float val)
	{
		if (val < 0.363636f) val = 7.5685f * val * val;
		else if (val < 0.727272f) val = 7.5625f * (val -= 0.545454f) * val + 0.75f;
		else if (val < 0.909090f) val = 7.5625f * (val -= 0.818181f) * val + 0.9375f;
		else val = 7.5625f * (val -= 0.9545454f) * val + 0.984375f;
		return val;
	}

	protected abstract void OnUpdate(float factor, bool isFinished);

	public void SetOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void SetOnFinished(EventDelegate del)
	{
		EventDelegate.Set(onFinished, del);
	}

	public void AddOnFinished(EventDelegate.Callback del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void AddOnFinished(EventDelegate del)
	{
		EventDelegate.Add(onFinished, del);
	}

	public void PlayForward()
	{
		Play(true);
	}

	public void PlayReverse()
	{
		Play(false);
	}

	public void Play(bool forward)
	{
		mAmountPerDelta = Mathf.Abs(amountPerDelta);
		if (!forward) mAmountPerDelta = -mAmountPerDelta;
		enabled = true;
		Update();
	}

	// Back to the start of the current direction, to be played again (the delay counts again too).
	public void ResetToBeginning()
	{
		mStarted = false;
		mFactor = amountPerDelta < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	public void Toggle()
	{
		if (mFactor > 0f) mAmountPerDelta = -amountPerDelta;
		else mAmountPerDelta = Mathf.Abs(amountPerDelta);
		enabled = true;
	}

	// The tween of type T on go (added if missing), reset to play forward once over duration.
	public static T Begin<T>(GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp != null && comp.tweenGroup != 0)
		{
			comp = null;
			foreach (T t in go.GetComponents<T>())
				if (t != null && t.tweenGroup == 0) { comp = t; break; }
		}
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.duration = duration;
		comp.mFactor = 0f;
		comp.mAmountPerDelta = Mathf.Abs(comp.amountPerDelta);
		comp.style = Style.Once;
		comp.animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
		comp.enabled = true;
		return comp;
	}
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;
	public bool worldSpace = false;

	public Vector3 value
	{
		get { return worldSpace ? transform.position : transform.localPosition; }
		set
		{
			if (worldSpace) transform.position = value;
			else transform.localPosition = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos)
	{
		return Begin(go, duration, pos, false);
	}

	public static TweenPosition Begin(GameObject go, float duration, Vector3 pos, bool worldSpace)
	{
		TweenPosition comp = UITweener.Begin<TweenPosition>(go, duration);
		comp.worldSpace = worldSpace;
		comp.from = comp.value;
		comp.to = pos;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;
	public bool updateTable = false;

	UITable mTable;

	public Vector3 value
	{
		get { return transform.localScale; }
		set { transform.localScale = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = from * (1f - factor) + to * factor;
		if (updateTable)
		{
			if (mTable == null) mTable = NGUITools.FindInParents<UITable>(gameObject);
			if (mTable != null) mTable.repositionNow = true;
		}
	}

	public static TweenScale Begin(GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Quaternion value
	{
		get { return transform.localRotation; }
		set { transform.localRotation = value; }
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Quaternion.Euler(new Vector3(
			Mathf.Lerp(from.x, to.x, factor), Mathf.Lerp(from.y, to.y, factor), Mathf.Lerp(from.z, to.z, factor)));
	}

	public static TweenRotation Begin(GameObject go, float duration, Quaternion rot)
	{
		TweenRotation comp = UITweener.Begin<TweenRotation>(go, duration);
		comp.from = comp.value.eulerAngles;
		comp.to = rot.eulerAngles;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

// Fades a UIRect (widget or panel), else the renderer's material colour.
public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	public float value
	{
		get
		{
			UIRect rect = GetComponent<UIRect>();
			if (rect != null) return rect.alpha;
			Renderer ren = GetComponent<Renderer>();
			return ren != null && ren.sharedMaterial != null ? ren.sharedMaterial.color.a : 1f;
		}
		set
		{
			UIRect rect = GetComponent<UIRect>();
			if (rect != null)
			{
				rect.alpha = value;
				return;
			}
			Renderer ren = GetComponent<Renderer>();
			if (ren != null && ren.material != null)
			{
				Color c = ren.material.color;
				c.a = value;
				ren.material.color = c;
			}
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.Lerp(from, to, factor);
	}

	public static TweenAlpha Begin(GameObject go, float duration, float alpha)
	{
		TweenAlpha comp = UITweener.Begin<TweenAlpha>(go, duration);
		comp.from = comp.value;
		comp.to = alpha;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

// Tints a widget, else the renderer's material colour.
public class TweenColor : UITweener
{
	public Color from = Color.white;
	public Color to = Color.white;

	public Color value
	{
		get
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null) return w.color;
			Renderer ren = GetComponent<Renderer>();
			return ren != null && ren.sharedMaterial != null ? ren.sharedMaterial.color : Color.black;
		}
		// Only a UIWidget or a renderer's material is tinted here. NGUI's TweenColor also drives a
		// SpriteRenderer or a Light.
		set
		{
			UIWidget w = GetComponent<UIWidget>();
			if (w != null)
			{
				w.color = value;
				return;
			}
			Renderer ren = GetComponent<Renderer>();
			if (ren != null && ren.material != null) ren.material.color = value;
		}
	}

	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Color.Lerp(from, to, factor);
	}

	public static TweenColor Begin(GameObject go, float duration, Color color)
	{
		TweenColor comp = UITweener.Begin<TweenColor>(go, duration);
		comp.from = comp.value;
		comp.to = color;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}

public class TweenWidth : UITweener
{
	public int from = 100;
	public int to = 100;

	public int value
	{
		get { UIWidget w = GetComponent<UIWidget>(); return w != null ? w.width : 0; }
		set { UIWidget w = GetComponent<UIWidget>(); if (w != null) w.width = value; }
	}

	/// <summary>
	/// Resizing never repositions a parent UITable here. NGUI's TweenWidth has an updateTable
	/// option for that, as TweenScale above does.
	/// </summary>
	protected override void OnUpdate(float factor, bool isFinished)
	{
		value = Mathf.RoundToInt(from * (1f - factor) + to * factor);
	}
}
