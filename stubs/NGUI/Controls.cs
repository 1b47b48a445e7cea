// Stand-in for NGUI's controls: UIButtonColor, UIButton, UIToggle, UIProgressBar, UISlider, UIInput, UIPlaySound
// and UIPlayTween. They react to the NGUI messages (OnPress, OnClick...) that UICamera.Notify sends them.
using System.Collections.Generic;
using UnityEngine;
using AnimationOrTween;

// Tints its target by state (normal, hover, pressed, disabled).
public class UIButtonColor : MonoBehaviour
{
	public enum State { Normal, Hover, Pressed, Disabled }

	public GameObject tweenTarget;
	public Color hover = new Color(225f / 255f, 200f / 255f, 150f / 255f, 1f);
	public Color pressed = new Color(183f / 255f, 163f / 255f, 123f / 255f, 1f);
	public Color disabledColor = Color.grey;
	public float duration = 0.2f;

	protected Color mDefaultColor;
	protected State mState = State.Normal;
	protected bool mInitDone = false;

	public Color defaultColor
	{
		get
		{
			if (!mInitDone) OnInit();
			return mDefaultColor;
		}
		set
		{
			if (!mInitDone) OnInit();
			mDefaultColor = value;
			State st = mState;
			mState = State.Disabled;
			SetState(st, true);
		}
	}

	public virtual bool isEnabled
	{
		get { return enabled; }
	}

	protected virtual void OnInit()
	{
		mInitDone = true;
		if (tweenTarget == null) tweenTarget = gameObject;
		UIWidget w = tweenTarget.GetComponent<UIWidget>();
		mDefaultColor = w != null ? w.color : Color.white;
	}

	protected virtual void Awake()
	{
		if (!mInitDone) OnInit();
	}

	protected virtual void OnEnable()
	{
		if (mInitDone) SetState(State.Normal, true);
	}

	/// <summary>
	/// Only OnPress changes the tint here, and a release always goes back to Normal. NGUI's
	/// UIButtonColor also handles OnHover, OnDragOver and OnDragOut, and can return to Hover on
	/// release.
	/// </summary>
	protected virtual void OnPress(bool isPressed)
	{
		if (!isEnabled) return;
		if (!mInitDone) OnInit();
		if (tweenTarget != null) SetState(isPressed ? State.Pressed : State.Normal, false);
	}

	public virtual void SetState(State state, bool instant)
	{
		if (!mInitDone)
		{
			mInitDone = true;
			OnInit();
		}
		if (mState == state) return;
		mState = state;
		if (tweenTarget == null || tweenTarget.GetComponent<UIWidget>() == null) return;
		Color c = state == State.Hover ? hover : state == State.Pressed ? pressed : state == State.Disabled ? disabledColor : mDefaultColor;
		TweenColor.Begin(tweenTarget, instant ? 0f : duration, c);
	}
}

// Runs its onClick delegates when clicked while enabled; swaps sprites by state.
public class UIButton : UIButtonColor
{
	public static UIButton current;

	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	string mNormalSprite;
	UISprite mSprite;

	// Enabled script with an enabled collider.
	public override bool isEnabled
	{
		get
		{
			if (!enabled) return false;
			Collider col = GetComponent<Collider>();
			// Only a 3D Collider counts here. NGUI's UIButton also treats the button as enabled
			// when it has an enabled Collider2D.
			return col != null && col.enabled;
		}
	}

	public string normalSprite
	{
		get
		{
			if (!mInitDone) OnInit();
			return mNormalSprite;
		}
		set
		{
			if (!mInitDone) OnInit();
			mNormalSprite = value;
			if (mSprite != null && mState == State.Normal) mSprite.spriteName = value;
		}
	}

	protected override void OnInit()
	{
		base.OnInit();
		mSprite = tweenTarget.GetComponent<UISprite>();
		if (mSprite != null) mNormalSprite = mSprite.spriteName;
	}

	protected override void OnEnable()
	{
		if (isEnabled)
		{
			if (mInitDone) SetState(State.Normal, true);
		}
		else SetState(State.Disabled, true);
	}

	protected virtual void OnClick()
	{
		if (current == null && isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}

	public override void SetState(State state, bool immediate)
	{
		base.SetState(state, immediate);
		if (mSprite == null) return;
		string name = state == State.Hover ? hoverSprite : state == State.Pressed ? pressedSprite : state == State.Disabled ? disabledSprite : null;
		mSprite.spriteName = string.IsNullOrEmpty(name) ? mNormalSprite : name;
	}
}

// A check box or, with a group number, one of a set of radio buttons.
public class UIToggle : MonoBehaviour
{
	static readonly List<UIToggle> list = new List<UIToggle>();
	public static UIToggle current;

	public int group = 0;
	public UIWidget activeSprite;
	public bool startsActive = false;
	public bool optionCanBeNone = false;
	public List<EventDelegate> onChange = new List<EventDelegate>();

	bool mIsActive = true;
	bool mStarted = false;

	public bool value
	{
		get { return mStarted ? mIsActive : startsActive; }
		set
		{
			if (!mStarted) startsActive = value;
			else if (group == 0 || value || optionCanBeNone) Set(value);
		}
	}

	void OnEnable()
	{
		list.Add(this);
	}

	void OnDisable()
	{
		list.Remove(this);
	}

	void Start()
	{
		mIsActive = !startsActive;
		mStarted = true;
		Set(startsActive);
	}

	void OnClick()
	{
		if (enabled) value = !value;
	}

	public void Set(bool state)
	{
		if (!mStarted)
		{
			mIsActive = state;
			startsActive = state;
			if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
			return;
		}
		if (mIsActive == state) return;
		if (group != 0 && state)
			foreach (UIToggle other in list.ToArray())
				if (other != this && other.group == group) other.Set(false);
		mIsActive = state;
		// The sprite's alpha jumps at once here. NGUI's UIToggle fades it with TweenAlpha unless
		// instantTween is set or the toggle is inactive.
		if (activeSprite != null) activeSprite.alpha = state ? 1f : 0f;
		if (current != null) return;
		current = this;
		EventDelegate.Execute(onChange);
		current = null;
	}
}

// A 0..1 value shown by its foreground widget (fill amount of a filled sprite, else its width).
public class UIProgressBar : MonoBehaviour
{
	public List<EventDelegate> onChange = new List<EventDelegate>();
	[SerializeField] protected UIWidget mFG;
	[SerializeField] protected float mValue = 1f;

	int mFullWidth = -1;

	public float value
	{
		get { return mValue; }
		set
		{
			float val = Mathf.Clamp01(value);
			if (mValue == val) return;
			mValue = val;
			ForceUpdate();
			EventDelegate.Execute(onChange);
		}
	}

	protected virtual void Start()
	{
		ForceUpdate();
	}

	void ForceUpdate()
	{
		if (mFG == null) return;
		UISprite sprite = mFG as UISprite;
		if (sprite != null && sprite.type == UISprite.Type.Filled)
		{
			sprite.fillAmount = value;
			return;
		}
		// Any foreground but a filled sprite is resized from the width it had on first use. NGUI's
		// UIProgressBar keeps that width and shrinks the widget's drawRegion along its fill
		// direction instead.
		if (mFullWidth < 0) mFullWidth = mFG.width;
		mFG.width = Mathf.RoundToInt(mFullWidth * value);
	}
}

// NGUI's draggable bar; the game only sets and reads its value.
public class UISlider : UIProgressBar
{
}

// A text field: value is shown by its label; Submit runs onSubmit.
public class UIInput : MonoBehaviour
{
	public UILabel label;
	public int characterLimit = 0;
	public List<EventDelegate> onSubmit = new List<EventDelegate>();
	[SerializeField] protected string mValue;

	string mDefaultText;

	/// <summary>
	/// No keyboard input is read here, so the text only changes through this setter. NGUI's UIInput
	/// edits it while selected.
	/// </summary>
	public string value
	{
		get { return mValue ?? ""; }
		set
		{
			value = value ?? "";
			if (characterLimit > 0 && value.Length > characterLimit) value = value.Substring(0, characterLimit);
			if (value == mValue) return;
			mValue = value;
			UpdateLabel();
		}
	}

	void Awake()
	{
		if (label != null && mDefaultText == null) mDefaultText = label.text;
		UpdateLabel();
	}

	void UpdateLabel()
	{
		if (label != null) label.text = string.IsNullOrEmpty(mValue) ? (mDefaultText ?? "") : mValue;
	}

	internal void Submit()
	{
		EventDelegate.Execute(onSubmit);
	}
}

// Plays its clip when clicked (or when Play is called).
public class UIPlaySound : MonoBehaviour
{
	public AudioClip audioClip;
	public float volume = 1f;

	void OnClick()
	{
		Play();
	}

	public void Play()
	{
		if (audioClip == null) return;
		AudioListener listener = FindObjectOfType<AudioListener>();
		Vector3 pos = listener != null ? listener.transform.position : Vector3.zero;
		// NGUITools.soundVolume is not applied and clicks are the only trigger. NGUI's UIPlaySound
		// has a trigger setting and plays through NGUITools.PlaySound, which scales by that global
		// volume.
		AudioSource.PlayClipAtPoint(audioClip, pos, volume);
	}
}

// Plays the tweens of a target (of one tween group) when its trigger message arrives, and runs onFinished
// when they have all finished.
public class UIPlayTween : MonoBehaviour
{
	public GameObject tweenTarget;
	public int tweenGroup = 0;
	public Trigger trigger = Trigger.OnClick;
	public Direction playDirection = Direction.Forward;
	public bool resetOnPlay = false;
	public EnableCondition ifDisabledOnPlay = EnableCondition.DoNothing;
	public DisableCondition disableWhenFinished = DisableCondition.DoNotDisable;
	public bool includeChildren = false;
	public List<EventDelegate> onFinished = new List<EventDelegate>();

	int mActive = 0;

	/// <summary>
	/// Hover and activation triggers never fire here. NGUI's UIPlayTween also answers OnHover and
	/// toggle activation.
	/// </summary>
	void OnClick()
	{
		if (enabled && trigger == Trigger.OnClick) Play(true);
	}

	void OnDoubleClick()
	{
		if (enabled && trigger == Trigger.OnDoubleClick) Play(true);
	}

	void OnPress(bool isPressed)
	{
		if (!enabled) return;
		if (trigger == Trigger.OnPress || trigger == (isPressed ? Trigger.OnPressTrue : Trigger.OnPressFalse)) Play(isPressed);
	}

	void OnSelect(bool isSelected)
	{
		if (!enabled) return;
		if (trigger == Trigger.OnSelect || trigger == (isSelected ? Trigger.OnSelectTrue : Trigger.OnSelectFalse)) Play(isSelected);
	}

	public void Play(bool forward)
	{
		mActive = 0;
		GameObject go = tweenTarget != null ? tweenTarget : gameObject;
		if (!NGUITools.GetActive(go))
		{
			if (ifDisabledOnPlay != EnableCondition.EnableThenPlay) return;
			NGUITools.SetActive(go, true);
		}
		UITweener[] tweens = includeChildren ? go.GetComponentsInChildren<UITweener>() : go.GetComponents<UITweener>();
		if (playDirection == Direction.Reverse) forward = !forward;
		foreach (UITweener tw in tweens)
		{
			if (tw.tweenGroup != tweenGroup) continue;
			++mActive;
			EventDelegate.Add(tw.onFinished, OnFinished, true);
			if (playDirection == Direction.Toggle)
			{
				tw.Toggle();
				continue;
			}
			if (resetOnPlay)
			{
				tw.Play(forward);
				tw.ResetToBeginning();
			}
			tw.Play(forward);
		}
		if (tweens.Length == 0 && disableWhenFinished != DisableCondition.DoNotDisable) NGUITools.SetActive(go, false);
	}

	void OnFinished()
	{
		if (--mActive != 0) return;
		EventDelegate.Execute(onFinished);
		UITweener tw = UITweener.current;
		if (tw != null && disableWhenFinished != DisableCondition.DoNotDisable && (int)tw.direction == (int)disableWhenFinished)
			NGUITools.SetActive(tweenTarget != null ? tweenTarget : gameObject, false);
	}
}
