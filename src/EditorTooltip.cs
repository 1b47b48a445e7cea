/*
 * Shows one NGUI tooltip bubble, created from a resource prefab under the UI root and held in the
 * static _instance. GetTooltip finds or creates it. ShowTooltip sets the text, picks one of six
 * corner pointer sprites, places the bubble and scales it in. The static Tooltip anchors the
 * bubble to a widget instead. The bubble hides when its auto-fade deadline passes, when its widget
 * goes inactive, when a drag starts, or one frame after a press release that no show call
 * followed. A hide scales the bubble down and then destroys it. The static flags bHidding and
 * bHidded report hide progress to callers. While enabled, the bubble takes over the UICamera
 * onDragStart and onPress hooks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EditorTooltip : MonoBehaviour 
{

    /// <summary>
    /// Each value except UNKNOWN matches one tipCorner sprite. SetPos shifts the container away
    /// from that corner. UNKNOWN tells SetPos to choose a corner by screen position.
    /// </summary>
    public enum CornerType
    {
        LB = 1,
        LT,
        RT,
        RB,
        CB,
        CT,
        UNKNOWN,
    }

    /// <summary>
    /// Turned into the UILabel overflow mode by ShowTooltip and Tooltip. For single-line text,
    /// SetText switches to ResizeFreely anyway.
    /// </summary>
    public enum TextOverflow
    {
        ResizeFreely = 0,
        ResizeHeight
    }

	public UISprite spriteBackground;
	public Transform container;
	public UISprite tipCornerLB;
	public UISprite tipCornerRB;
	public UISprite tipCornerLT;
	public UISprite tipCornerRT;
	public UISprite tipCornerCB;
    public UISprite tipCornerCT;
	
	UIWidget tip_widget;
	public UILabel tipText;
	
	UIPanel panel;
    float xOffset = -3.5f;
    float yOffset = 25f;
	/// <summary>
	/// Absolute deadline in realtime seconds, set by ShowTooltip to now plus stay. Because it uses
	/// realtime, it is not affected by Time.timeScale.
	/// </summary>
	float fadeTime = 0;
	CornerType cornerType = CornerType.LB;
	float stay = 2;
	public Vector3 tipPos = Vector3.zero;
	/// <summary>
	/// Static, so it is shared by every bubble, including one still shrinking after _instance has
	/// moved on.
	/// </summary>
	static bool bHidding = false;
    static bool bHidded = true;
	bool fadeAuto = true;
	
	/// <summary>
	/// Prefab label width, captured in Awake. SetText restores it because a ResizeFreely label
	/// keeps the width of its previous text.
	/// </summary>
	int temWidth = 0;

    void Awake()
    {
		panel = GetComponent<UIPanel>();
		temWidth = tipText.GetComponent<UIWidget>().width;
    }
    void OnEnable()
    {
        // Assigns the hooks outright, replacing any other handler. OnDisable clears them only if
        // they still point here.
        UICamera.onDragStart = AutoHide;
        UICamera.onPress = OnPressAuto;
    }
    void OnDisable()
    {
        if (UICamera.onDragStart == AutoHide)
        {
            UICamera.onDragStart = null;
        }
        if (UICamera.onPress == OnPressAuto)
        {
            UICamera.onPress = null;
        }
        StopCoroutine("AutoDelayHideOnPress");
    }
    void OnPressAuto(GameObject o, bool val)
    {
        if (!val)
        {
            // Started by name so OnDisable and HideTooltip can stop it with StopCoroutine by name.
            StartCoroutine("AutoDelayHideOnPress", val);
        }
        else
            validEnable = false;
    }

    IEnumerator AutoDelayHideOnPress(bool val)
    {
        // Waits one frame so that a ShowTooltip caused by the same release can set validEnable
        // first and keep the bubble open.
        yield return 1;
        if (!validEnable)
        {
            AutoHide(null);
        }
    }

    void AutoHide(GameObject o)
    {
        // HideTooltip clears _instance, so a mismatch means this bubble's hide tween is still running.
        if (_instance != this)
        {
            bHidded = true;
            bHidding = false;
        }
        Destroy(gameObject);
    }
    /// <summary>
    /// Set true by ShowTooltip and false by a press down and by HideTooltip. On release, it decides
    /// whether the delayed hide goes ahead.
    /// </summary>
    bool validEnable = false;


	void Update()
	{
		if(panel.enabled)
		{
			if(fadeTime < Time.realtimeSinceStartup && fadeAuto && !bHidding)
			{
				HideTooltip();
			}

			// Hides a bubble anchored by Tooltip once its widget is deactivated. Bubbles shown
			// with no widget skip this check.
			if(tip_widget != null && !tip_widget.gameObject.activeInHierarchy)
			{
				HideTooltip();
			}
		}
	}
	
	public float stayTime
	{
		get{return stay;}
	}
	public void SetText(string text)
	{
		// The width is reset before ProcessText so the height check below measures the new text
		// against the prefab width.
		tipText.GetComponent<UIWidget>().width = temWidth;
		tipText.text = text;
        tipText.ProcessText();

        // A height above one font size means the text wrapped, so it stays left-aligned at the
        // fixed width. Single-line text is switched to ResizeFreely so the bubble shrinks to fit,
        // and is centred.
        if (tipText.height > tipText.fontSize)
        {
            tipText.alignment = NGUIText.Alignment.Left;
        }
        else
        {
            tipText.overflowMethod = UILabel.Overflow.ResizeFreely;
            tipText.alignment = NGUIText.Alignment.Center;
        }
        tipText.transform.localPosition = Vector3.up;
	}

    public static bool IsHidded()
    {
        return bHidded;
    }

    public static bool IsHidding()
    {
        return bHidding;
    }

	public string GetText(string text)
	{
		return tipText.text;
	}
	
	public void SetPos(Vector3 pos, bool isWorldPos = false, CornerType cType = CornerType.UNKNOWN)
	{
		if(isWorldPos)
		{
			Camera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
			// Converts a world point into the UI camera's local space, which is the space the
			// localPosition assignment below expects.
			pos = cam.transform.InverseTransformPoint(pos);
		}

		if(cType != CornerType.UNKNOWN) cornerType = cType;
		else cornerType = GetCornerTypeByPos(pos);


		tipCornerLB.gameObject.SetActive(cornerType == CornerType.LB);
		tipCornerRB.gameObject.SetActive(cornerType == CornerType.RB);
		tipCornerLT.gameObject.SetActive(cornerType == CornerType.LT);
		tipCornerRT.gameObject.SetActive(cornerType == CornerType.RT);
        tipCornerCB.gameObject.SetActive(cornerType == CornerType.CB);
        tipCornerCT.gameObject.SetActive(cornerType == CornerType.CT);

		// Example: a label of 100 by 30 gives fx = 50 - 3.5 = 46.5 and fy = 15 + 25 = 40. For LB
		// the container sits at (46.5, 40), so the bubble extends right and up from pos.
		float fx = tipText.localSize.x / 2 + xOffset;
		float fy = tipText.localSize.y / 2 + yOffset;
		transform.localPosition = pos;
		
		switch(cornerType)
		{
		case CornerType.LB:
			container.localPosition = new Vector3(fx, fy, 0);
			break;
		case CornerType.LT:
			container.localPosition = new Vector3(fx, -fy, 0);
			break;
		case CornerType.CT: // 中上
		    container.localPosition = new Vector3(0, -fy, 0);
		    break;
		case CornerType.CB:
		    container.localPosition = new Vector3(0, fy, 0);
		    break;
		case CornerType.RB:
			container.localPosition = new Vector3(-fx, fy, 0);
			break;
		case CornerType.RT:
			container.localPosition = new Vector3(-fx, -fy, 0);
			break;
		}
	}
	
	public Vector3 GetPos()
	{
		return tipPos;
	}
	
	CornerType GetCornerTypeByPos(Vector3 pos)
	{
		Camera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
		// Picks a corner by viewport quadrant and never returns CB, CT or UNKNOWN. For example,
		// (0.3, 0.7) gives LT. A value of exactly 0.5 counts as right or top.
		Vector3 pos2 = cam.WorldToViewportPoint(pos);
		if (pos2.x < 0.5 && pos2.y < 0.5) {
			return CornerType.LB;
		}	
		if (pos2.x < 0.5 && pos2.y >= 0.5) {
			return CornerType.LT;
		}	
		if (pos2.x >= 0.5 && pos2.y < 0.5) {
			return CornerType.RB;
		}	
		return CornerType.RT;
	}


    static EditorTooltip _instance = null;
	public static EditorTooltip GetTooltip(GameObject root)
	{
        // Created only when no instance exists. Once one does, root is ignored. A bubble destroyed
        // by AutoHide compares equal to null, so the next call builds a new one.
        if (_instance == null)
        {
            GameObject tooltip_loaded = NGUITools.AddChild(root, Resources.Load(PathConst.GetTooltip()) as GameObject) as GameObject;
            tooltip_loaded.name = "tooltip";
            _instance = tooltip_loaded.GetComponent<EditorTooltip>();
        }
        return _instance;
	}
	
	public static EditorTooltip GetTooltip()
	{
		Camera cam = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
		GameObject root = NGUITools.GetRoot(cam.gameObject);

        return GetTooltip(root);
	}
	
	/// <summary>
	/// Shows the regular tooltip.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="cType">C type.</param>
	public void ShowTooltip(string text, Vector3 tipPos, bool fadeAuto = false, CornerType cType = CornerType.UNKNOWN, TextOverflow textFlow = TextOverflow.ResizeFreely)
	{
        tipText.overflowMethod = (textFlow == TextOverflow.ResizeFreely ? UILabel.Overflow.ResizeFreely : UILabel.Overflow.ResizeHeight);
        cornerType = GetCornerTypeByPos(tipPos);
		SetText(text);
		SetPos(tipPos, false, cType);
        ShowTooltip(fadeAuto);
	}



    public static void Tooltip(string text, UIWidget widget, bool fadeAuto = false, CornerType cType = CornerType.UNKNOWN, TextOverflow textFlow = TextOverflow.ResizeFreely)
    {
        EditorTooltip tip = GetTooltip();
		tip.tip_widget = widget;
        tip.tipText.overflowMethod = (textFlow == TextOverflow.ResizeFreely ? UILabel.Overflow.ResizeFreely : UILabel.Overflow.ResizeHeight);
        // Shown before SetText and positioned after it, so SetPos sees the label size for the new
        // text.
        tip.ShowTooltip(fadeAuto);
        tip.SetText(text);

        // NGUI world corners run bottom-left, top-left, top-right, bottom-right, so indices 1 and
        // 2 average to the midpoint of the widget's top edge.
        Vector3 worldPos = (widget.worldCorners[1] + widget.worldCorners[2]) / 2;
        Camera uiCamera = NGUITools.FindCameraForLayer(LayerMask.NameToLayer("UI"));
        Vector3 pos = uiCamera.transform.InverseTransformPoint(worldPos);
        tip.SetPos(pos, false, cType);

    }

	/// <summary>
	/// Shows the tooltip.
	/// </summary>
	public void ShowTooltip(bool fadeAuto = true)
	{
		validEnable = true;
		bHidded = false;
		this.fadeAuto = fadeAuto;
		// Each show pushes the deadline out by stay seconds. The deadline only acts when fadeAuto
		// is true.
		fadeTime = Time.realtimeSinceStartup + stay;
		if(!gameObject.activeSelf)
		{
			gameObject.SetActive(true);
		}
		
		panel.enabled = true;
		TweenScale tween = TweenScale.Begin(gameObject, 0.18f, Vector3.one);
		tween.from = Vector3.zero;
        tween.animationCurve = UITweenerUtil.GetScaleCurve();
	}

	/// <summary>
	/// Hides the regular tooltip.
	/// </summary>
	public void HideTooltip()
	{
		validEnable = false;
		// A second call during a running hide does nothing, so only one shrink tween and one
		// Destroy are scheduled.
		if(bHidding)return;
		bHidding = true;
		if(!panel.enabled)
			return;
		TweenScale tween = TweenScale.Begin(gameObject, 0.15f, Vector3.zero);
		tween.from = Vector3.one;
		tween.method = UITweener.Method.Linear;
        // Runs once when the 0.15-second shrink ends. It resets the shared flags and destroys this
        // bubble, which no longer has to be _instance.
        EventDelegate ed = new EventDelegate(delegate()
        {
            bHidded = true;
			bHidding = false;
            panel.enabled = false;
            Destroy(gameObject);
        });
		ed.oneShot = true;
		tween.SetOnFinished(ed);

        StopCoroutine("AutoDelayHideOnPress");
        // Cleared at the start of the hide, not when it finishes, so GetTooltip builds a fresh
        // bubble while this one shrinks.
        _instance = null;
	}

    public static void Hide()
    {
        if (_instance != null)
        {
            _instance.HideTooltip();
        }
    }
}
