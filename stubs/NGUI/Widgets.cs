// Stand-in for NGUI's rects and widgets: UIRect (alpha, anchors), UIWidget, UILabel, UISprite, UITexture, UIPanel,
// UIRoot, UIAtlas, UISpriteData, UIFont, UISpriteAnimation and UIAnchor (its Side names). They hold their state and do NGUI's
// position/size/alpha arithmetic in the scene's transforms; nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public abstract class UIRect : MonoBehaviour
{
	[Serializable]
	public class AnchorPoint
	{
		public Transform target;
		public float relative = 0f;
		public int absolute = 0;

		public AnchorPoint() { }
		public AnchorPoint(float relative) { this.relative = relative; }

		// The target's rect as (left, bottom, right, top) in space's local coordinates.
		internal bool GetSides(Transform space, out Vector4 sides)
		{
			sides = Vector4.zero;
			if (target == null) return false;
			Vector3[] corners = null;
			UIRect rect = target.GetComponent<UIRect>();
			if (rect != null) corners = rect.worldCorners;
			else
			{
				Camera cam = target.GetComponent<Camera>();
				if (cam == null && target.GetComponent<UIRoot>() != null) cam = NGUITools.FindCameraForLayer(target.gameObject.layer);
				if (cam != null) corners = UIRect.CameraCorners(cam, target.position);
			}
			if (corners == null) corners = new Vector3[] { target.position, target.position, target.position, target.position };
			Vector3 a = space != null ? space.InverseTransformPoint(corners[0]) : corners[0];
			Vector3 b = space != null ? space.InverseTransformPoint(corners[2]) : corners[2];
			sides = new Vector4(Mathf.Min(a.x, b.x), Mathf.Min(a.y, b.y), Mathf.Max(a.x, b.x), Mathf.Max(a.y, b.y));
			return true;
		}
	}

	public enum AnchorUpdate { OnEnable, OnUpdate, OnStart }

	public AnchorPoint leftAnchor = new AnchorPoint(0f);
	public AnchorPoint rightAnchor = new AnchorPoint(1f);
	public AnchorPoint bottomAnchor = new AnchorPoint(0f);
	public AnchorPoint topAnchor = new AnchorPoint(1f);
	public AnchorUpdate updateAnchors = AnchorUpdate.OnUpdate;

	bool mStarted;

	public abstract float alpha { get; set; }
	public abstract Vector3[] localCorners { get; }
	public abstract Vector3[] worldCorners { get; }

	public Transform cachedTransform
	{
		get { return transform; }
	}

	// This rect's alpha times every rect's above it.
	public float finalAlpha
	{
		get
		{
			UIRect p = parent;
			return p != null ? alpha * p.finalAlpha : alpha;
		}
	}

	public UIRect parent
	{
		get
		{
			Transform t = transform.parent;
			return t != null ? NGUITools.FindInParents<UIRect>(t.gameObject) : null;
		}
	}

	public bool isAnchored
	{
		get { return leftAnchor.target || rightAnchor.target || topAnchor.target || bottomAnchor.target; }
	}

	// Full view of the camera at the depth of point, as world corners (BL, TL, TR, BR).
	internal static Vector3[] CameraCorners(Camera cam, Vector3 point)
	{
		float z = cam.WorldToViewportPoint(point).z;
		return new Vector3[]
		{
			cam.ViewportToWorldPoint(new Vector3(0f, 0f, z)), cam.ViewportToWorldPoint(new Vector3(0f, 1f, z)),
			cam.ViewportToWorldPoint(new Vector3(1f, 1f, z)), cam.ViewportToWorldPoint(new Vector3(1f, 0f, z))
		};
	}

	public void SetAnchor(GameObject go, int left, int bottom, int right, int top)
	{
		Transform t = go != null ? go.transform : null;
		leftAnchor.target = t; rightAnchor.target = t; topAnchor.target = t; bottomAnchor.target = t;
		leftAnchor.relative = 0f; rightAnchor.relative = 1f; bottomAnchor.relative = 0f; topAnchor.relative = 1f;
		leftAnchor.absolute = left; rightAnchor.absolute = right; bottomAnchor.absolute = bottom; topAnchor.absolute = top;
		UpdateAnchors();
	}

	public void ResetAndUpdateAnchors()
	{
		UpdateAnchors();
	}

	public void UpdateAnchors()
	{
		if (isAnchored) OnAnchor();
	}

	// Moves/resizes the rect so its sides follow the anchors.
	protected abstract void OnAnchor();

	protected virtual void OnStart() { }
	protected virtual void OnUpdate() { }

	protected virtual void OnEnable()
	{
		if (mStarted && updateAnchors == AnchorUpdate.OnEnable) UpdateAnchors();
	}

	protected void Start()
	{
		mStarted = true;
		OnStart();
		UpdateAnchors();
	}

	protected void Update()
	{
		if (updateAnchors == AnchorUpdate.OnUpdate) UpdateAnchors();
		OnUpdate();
	}

	// Puts the rect with the given (left, bottom, right, top) in its parent's space, keeping its pivot.
	internal void ApplySides(Vector4 current)
	{
		Transform p = transform.parent;
		Vector4 s;
		if (leftAnchor.GetSides(p, out s)) current.x = Mathf.Lerp(s.x, s.z, leftAnchor.relative) + leftAnchor.absolute;
		if (rightAnchor.GetSides(p, out s)) current.z = Mathf.Lerp(s.x, s.z, rightAnchor.relative) + rightAnchor.absolute;
		if (bottomAnchor.GetSides(p, out s)) current.y = Mathf.Lerp(s.y, s.w, bottomAnchor.relative) + bottomAnchor.absolute;
		if (topAnchor.GetSides(p, out s)) current.w = Mathf.Lerp(s.y, s.w, topAnchor.relative) + topAnchor.absolute;
		SetSides(current);
	}

	internal abstract void SetSides(Vector4 sides);
}

public class UIWidget : UIRect
{
	public enum Pivot { TopLeft, Top, TopRight, Left, Center, Right, BottomLeft, Bottom, BottomRight }

	[SerializeField] protected Color mColor = Color.white;
	[SerializeField] protected Pivot mPivot = Pivot.Center;
	[SerializeField] protected int mWidth = 100;
	[SerializeField] protected int mHeight = 100;
	[SerializeField] protected int mDepth = 0;
	public bool autoResizeBoxCollider = false;

	public Color color
	{
		get { return mColor; }
		set { mColor = value; }
	}

	public override float alpha
	{
		get { return mColor.a; }
		set { mColor.a = value; }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public int width
	{
		get { return mWidth; }
		set { SetDimensions(value, mHeight); }
	}

	public int height
	{
		get { return mHeight; }
		set { SetDimensions(mWidth, value); }
	}

	public Pivot pivot
	{
		get { return mPivot; }
		set
		{
			if (mPivot == value) return;
			// The corners stay where they are: the transform moves to the new pivot point.
			Vector3 before = worldCorners[0];
			mPivot = value;
			Vector3 after = worldCorners[0];
			transform.position += before - after;
		}
	}

	public Vector2 pivotOffset
	{
		get { return NGUIMath.GetPivotOffset(mPivot); }
	}

	public UIPanel panel
	{
		get { return NGUITools.FindInParents<UIPanel>(gameObject); }
	}

	// Panel depth first, then widget depth: what NGUI compares to find the top-most hit.
	public int raycastDepth
	{
		get
		{
			UIPanel p = panel;
			return (p != null ? p.depth * 1000 : 0) + mDepth;
		}
	}

	public bool isVisible
	{
		// This stub judges visibility only by enabled, active and alpha, while NGUI's own widget
		// also needs its panel's clipping to leave it in view.
		get { return enabled && gameObject.activeInHierarchy && finalAlpha > 0.001f; }
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector2 offset = pivotOffset;
			float x0 = -offset.x * mWidth, y0 = -offset.y * mHeight, x1 = x0 + mWidth, y1 = y0 + mHeight;
			return new Vector3[] { new Vector3(x0, y0), new Vector3(x0, y1), new Vector3(x1, y1), new Vector3(x1, y0) };
		}
	}

	public override Vector3[] worldCorners
	{
		get
		{
			Vector3[] c = localCorners;
			for (int i = 0; i < 4; ++i) c[i] = transform.TransformPoint(c[i]);
			return c;
		}
	}

	public Vector2 localSize
	{
		get { return new Vector2(mWidth, mHeight); }
	}

	public Vector3 worldCenter
	{
		get
		{
			Vector3[] c = worldCorners;
			return (c[0] + c[2]) * 0.5f;
		}
	}

	public virtual Texture mainTexture
	{
		get { return null; }
		set { }
	}

	// Places the rect (x, y = its bottom-left in the parent's space) and sizes it.
	public void SetRect(float x, float y, float width, float height)
	{
		Vector2 po = pivotOffset;
		Vector3 pos = transform.localPosition;
		pos.x = Mathf.Floor(Mathf.Lerp(x, x + width, po.x) + 0.5f);
		pos.y = Mathf.Floor(Mathf.Lerp(y, y + height, po.y) + 0.5f);
		transform.localPosition = pos;
		SetDimensions(Mathf.FloorToInt(width + 0.5f), Mathf.FloorToInt(height + 0.5f));
	}

	public void SetDimensions(int w, int h)
	{
		w = Mathf.Max(w, 2);
		h = Mathf.Max(h, 2);
		if (mWidth == w && mHeight == h) return;
		mWidth = w;
		mHeight = h;
		if (autoResizeBoxCollider) ResizeCollider();
	}

	/// <summary>
	/// Only x and y are rounded here, and the scale is left as it is; NGUI's widget also rounds z
	/// and resets the scale to 1 while keeping its sign.
	/// </summary>
	public virtual void MakePixelPerfect()
	{
		Vector3 pos = transform.localPosition;
		transform.localPosition = new Vector3(Mathf.Round(pos.x), Mathf.Round(pos.y), pos.z);
	}

	// Fits the box collider on this object to the widget's rect.
	public void ResizeCollider()
	{
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null) return;
		Vector3[] c = localCorners;
		box.center = new Vector3((c[0].x + c[2].x) * 0.5f, (c[0].y + c[2].y) * 0.5f, box.center.z);
		box.size = new Vector3(c[2].x - c[0].x, c[2].y - c[0].y, box.size.z);
	}

	protected override void OnAnchor()
	{
		Vector3[] c = localCorners;
		Vector3 pos = transform.localPosition;
		Vector3 scale = transform.localScale;
		ApplySides(new Vector4(pos.x + c[0].x * scale.x, pos.y + c[0].y * scale.y, pos.x + c[2].x * scale.x, pos.y + c[2].y * scale.y));
	}

	internal override void SetSides(Vector4 s)
	{
		Vector3 scale = transform.localScale;
		float w = (s.z - s.x) / (scale.x != 0f ? scale.x : 1f), h = (s.w - s.y) / (scale.y != 0f ? scale.y : 1f);
		Vector2 offset = pivotOffset;
		transform.localPosition = new Vector3(Mathf.Lerp(s.x, s.z, offset.x), Mathf.Lerp(s.y, s.w, offset.y), transform.localPosition.z);
		SetDimensions(Mathf.RoundToInt(w), Mathf.RoundToInt(h));
	}
}

public class UILabel : UIWidget
{
	public enum Effect { None, Shadow, Outline }
	public enum Overflow { ShrinkContent, ClampContent, ResizeFreely, ResizeHeight }

	[SerializeField] string mText = "";
	[SerializeField] int mFontSize = 16;
	[SerializeField] Effect mEffectStyle = Effect.None;
	[SerializeField] Color mEffectColor = Color.black;
	[SerializeField] Overflow mOverflow = Overflow.ShrinkContent;
	[SerializeField] NGUIText.Alignment mAlignment = NGUIText.Alignment.Automatic;

	public string text
	{
		get { return mText; }
		set
		{
			value = value ?? "";
			if (mText == value) return;
			mText = value;
			FitText();
		}
	}

	public int fontSize
	{
		get { return mFontSize; }
		set { mFontSize = Mathf.Clamp(value, 0, 256); FitText(); }
	}

	public Effect effectStyle
	{
		get { return mEffectStyle; }
		set { mEffectStyle = value; }
	}

	public Color effectColor
	{
		get { return mEffectColor; }
		set { mEffectColor = value; }
	}

	public Overflow overflowMethod
	{
		get { return mOverflow; }
		set { mOverflow = value; FitText(); }
	}

	public NGUIText.Alignment alignment
	{
		get { return mAlignment; }
		set { mAlignment = value; }
	}

	// The size the text takes when printed: a plain monospace measure (wide glyphs count double), with
	// lines broken at the widget's width unless the label resizes freely.
	public Vector2 printedSize
	{
		get
		{
			float charW = mFontSize * 0.5f, maxW = 0f;
			int lines = 0;
			foreach (string line in StripColors(mText).Split('\n'))
			{
				float w = 0f;
				foreach (char ch in line) w += ch > 0x2E80 ? charW * 2f : charW;
				if (mOverflow != Overflow.ResizeFreely && mWidth > 0 && w > mWidth)
				{
					lines += Mathf.CeilToInt(w / mWidth);
					w = mWidth;
				}
				else ++lines;
				maxW = Mathf.Max(maxW, w);
			}
			return new Vector2(maxW, lines * mFontSize);
		}
	}

	// The text without NGUI's [rrggbb] / [-] colour codes.
	static string StripColors(string s)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder(s.Length);
		for (int i = 0; i < s.Length; ++i)
		{
			if (s[i] == '[')
			{
				int end = s.IndexOf(']', i);
				if (end > i && (end - i == 2 && s[i + 1] == '-' || end - i == 7 && IsHex(s, i + 1, 6))) { i = end; continue; }
			}
			sb.Append(s[i]);
		}
		return sb.ToString();
	}

	static bool IsHex(string s, int start, int count)
	{
		for (int i = start; i < start + count; ++i)
			if (Uri.IsHexDigit(s[i]) == false) return false;
		return true;
	}

	public void ProcessText()
	{
		FitText();
	}

	// The stand-in measures text when asked and keeps no transform cache, so these have nothing to refresh.
	public void UpdateNGUIText() { }
	public void UpdateTransform(int frame) { }

	void FitText()
	{
		if (mOverflow != Overflow.ResizeFreely && mOverflow != Overflow.ResizeHeight) return;
		Vector2 size = printedSize;
		if (mOverflow == Overflow.ResizeFreely) SetDimensions(Mathf.CeilToInt(size.x), Mathf.CeilToInt(size.y));
		else SetDimensions(mWidth, Mathf.CeilToInt(size.y));
	}
}

public class UISprite : UIWidget
{
	public enum Type { Simple, Sliced, Tiled, Filled, Advanced }

	[SerializeField] UIAtlas mAtlas;
	[SerializeField] string mSpriteName = "";
	[SerializeField] Type mType = Type.Simple;
	[SerializeField] float mFillAmount = 1f;

	public UIAtlas atlas
	{
		get { return mAtlas; }
		set { mAtlas = value; }
	}

	public string spriteName
	{
		get { return mSpriteName; }
		set { mSpriteName = value ?? ""; }
	}

	public Type type
	{
		get { return mType; }
		set { mType = value; }
	}

	public float fillAmount
	{
		get { return mFillAmount; }
		set { mFillAmount = Mathf.Clamp01(value); }
	}

	public override Texture mainTexture
	{
		get { return mAtlas != null ? mAtlas.texture : null; }
		set { }
	}

	UISpriteData GetAtlasSprite()
	{
		return mAtlas != null ? mAtlas.GetSprite(mSpriteName) : null;
	}

	// Takes the sprite's own size from the atlas.
	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		UISpriteData sp = GetAtlasSprite();
		if (sp != null && (mType == Type.Simple || mType == Type.Filled))
			SetDimensions(sp.width, sp.height);
	}
}

public class UITexture : UIWidget
{
	[SerializeField] Texture mTexture;
	[SerializeField] Material mMat;

	public override Texture mainTexture
	{
		get { return mTexture != null ? mTexture : (mMat != null ? mMat.mainTexture : null); }
		set { mTexture = value; }
	}

	public Material material
	{
		get { return mMat; }
		set { mMat = value; }
	}

	public override void MakePixelPerfect()
	{
		base.MakePixelPerfect();
		Texture tex = mainTexture;
		if (tex != null) SetDimensions(tex.width, tex.height);
	}
}

public class UIPanel : UIRect
{
	public enum RenderQueue { Automatic, StartAt, Explicit }
	public enum Clipping { None, TextureMask, SoftClip, ConstrainButDontClip }

	public RenderQueue renderQueue = RenderQueue.Automatic;
	public int startingRenderQueue = 3000;
	[SerializeField] float mAlpha = 1f;
	[SerializeField] int mDepth = 0;
	[SerializeField] Clipping mClipping = Clipping.None;
	[SerializeField] Vector4 mClipRange = new Vector4(0f, 0f, 300f, 200f);
	[SerializeField] Vector2 mClipSoftness = new Vector2(4f, 4f);
	[SerializeField] Vector2 mClipOffset = Vector2.zero;

	public override float alpha
	{
		get { return mAlpha; }
		set { mAlpha = Mathf.Clamp01(value); }
	}

	public int depth
	{
		get { return mDepth; }
		set { mDepth = value; }
	}

	public Clipping clipping
	{
		get { return mClipping; }
		set { mClipping = value; }
	}

	public bool hasClipping
	{
		get { return mClipping == Clipping.SoftClip || mClipping == Clipping.TextureMask; }
	}

	public Vector2 clipOffset
	{
		get { return mClipOffset; }
		set { mClipOffset = value; }
	}

	public Vector2 clipSoftness
	{
		get { return mClipSoftness; }
		set { mClipSoftness = value; }
	}

	// Clip rect (centre x, centre y, width, height) in the panel's space, before the offset.
	public Vector4 baseClipRegion
	{
		get { return mClipRange; }
		set { mClipRange = value; }
	}

	public Vector4 finalClipRegion
	{
		get
		{
			if (mClipping == Clipping.None)
			{
				Vector3[] c = worldCorners;
				Vector3 a = transform.InverseTransformPoint(c[0]), b = transform.InverseTransformPoint(c[2]);
				return new Vector4((a.x + b.x) * 0.5f, (a.y + b.y) * 0.5f, b.x - a.x, b.y - a.y);
			}
			return new Vector4(mClipRange.x + mClipOffset.x, mClipRange.y + mClipOffset.y, mClipRange.z, mClipRange.w);
		}
	}

	// The clip rect's corners, or the whole view of the camera that draws this panel.
	public override Vector3[] worldCorners
	{
		get
		{
			if (mClipping != Clipping.None)
			{
				Vector4 cr = finalClipRegion;
				float x0 = cr.x - cr.z * 0.5f, y0 = cr.y - cr.w * 0.5f, x1 = x0 + cr.z, y1 = y0 + cr.w;
				return new Vector3[]
				{
					transform.TransformPoint(x0, y0, 0f), transform.TransformPoint(x0, y1, 0f),
					transform.TransformPoint(x1, y1, 0f), transform.TransformPoint(x1, y0, 0f)
				};
			}
			Camera cam = NGUITools.FindCameraForLayer(gameObject.layer);
			if (cam != null) return CameraCorners(cam, transform.position);
			Vector3 p = transform.position;
			return new Vector3[] { p, p, p, p };
		}
	}

	public override Vector3[] localCorners
	{
		get
		{
			Vector3[] c = worldCorners;
			for (int i = 0; i < 4; ++i) c[i] = transform.InverseTransformPoint(c[i]);
			return c;
		}
	}

	// Moves target (a child) the least distance that puts its widgets inside the clip rect.
	public bool ConstrainTargetToBounds(Transform target, bool immediate)
	{
		Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform, target);
		Vector3 offset = CalculateConstrainOffset(b.min, b.max);
		if (offset.sqrMagnitude <= 0f) return false;
		target.localPosition += offset;
		return true;
	}

	// Whether a world point lies inside the clip rect (always, without clipping).
	public bool IsVisible(Vector3 worldPos)
	{
		if (!hasClipping) return true;
		Vector3 p = transform.InverseTransformPoint(worldPos);
		Vector4 cr = finalClipRegion;
		return Mathf.Abs(p.x - cr.x) <= cr.z * 0.5f && Mathf.Abs(p.y - cr.y) <= cr.w * 0.5f;
	}

	// How far a rect (min, max in panel space) must move to lie inside the clip rect. A rect larger than the
	// clip rect only has to cover it.
	public Vector3 CalculateConstrainOffset(Vector2 min, Vector2 max)
	{
		Vector4 cr = finalClipRegion;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		Vector2 areaMin = new Vector2(cr.x - hx, cr.y - hy), areaMax = new Vector2(cr.x + hx, cr.y + hy);
		if (mClipping == Clipping.SoftClip)
		{
			areaMin += mClipSoftness;
			areaMax -= mClipSoftness;
		}
		float extraX = (max.x - min.x) - (areaMax.x - areaMin.x), extraY = (max.y - min.y) - (areaMax.y - areaMin.y);
		if (extraX > 0f) { areaMin.x -= extraX; areaMax.x += extraX; }
		if (extraY > 0f) { areaMin.y -= extraY; areaMax.y += extraY; }
		Vector3 offset = Vector3.zero;
		if (min.x < areaMin.x) offset.x += areaMin.x - min.x;
		if (max.x > areaMax.x) offset.x -= max.x - areaMax.x;
		if (min.y < areaMin.y) offset.y += areaMin.y - min.y;
		if (max.y > areaMax.y) offset.y -= max.y - areaMax.y;
		return offset;
	}

	// Nothing is drawn, so there are no draw calls to rebuild.
	public void RebuildAllDrawCalls() { }

	protected override void OnAnchor()
	{
		if (mClipping == Clipping.None) return;
		Vector4 cr = finalClipRegion;
		Vector3 pos = transform.localPosition;
		Vector3 scale = transform.localScale;
		float hx = cr.z * 0.5f, hy = cr.w * 0.5f;
		ApplySides(new Vector4(pos.x + (cr.x - hx) * scale.x, pos.y + (cr.y - hy) * scale.y, pos.x + (cr.x + hx) * scale.x, pos.y + (cr.y + hy) * scale.y));
	}

	// Anchored sides move the clip rect (in the panel's own space), not the panel.
	internal override void SetSides(Vector4 s)
	{
		Vector3 pos = transform.localPosition;
		Vector3 scale = transform.localScale;
		float sx = scale.x != 0f ? scale.x : 1f, sy = scale.y != 0f ? scale.y : 1f;
		float x0 = (s.x - pos.x) / sx, x1 = (s.z - pos.x) / sx, y0 = (s.y - pos.y) / sy, y1 = (s.w - pos.y) / sy;
		mClipRange = new Vector4((x0 + x1) * 0.5f - mClipOffset.x, (y0 + y1) * 0.5f - mClipOffset.y, x1 - x0, y1 - y0);
	}
}

// Scales its object so one unit is one virtual pixel under an orthographic UI camera of size 1.
public class UIRoot : MonoBehaviour
{
	public enum Scaling { PixelPerfect, FixedSize, FixedSizeOnMobiles }

	public static List<UIRoot> list = new List<UIRoot>();

	public Scaling scalingStyle = Scaling.PixelPerfect;
	public int manualHeight = 720;
	public int minimumHeight = 320;
	public int maximumHeight = 1536;

	public int activeHeight
	{
		get
		{
			if (scalingStyle == Scaling.FixedSize) return manualHeight;
			if (scalingStyle == Scaling.FixedSizeOnMobiles && (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer))
				return manualHeight;
			return Mathf.Clamp(Screen.height, minimumHeight, maximumHeight);
		}
	}

	// Virtual pixels per screen pixel.
	public float pixelSizeAdjustment
	{
		get { return (float)activeHeight / Mathf.Max(2, Screen.height); }
	}

	// Virtual pixels per screen pixel for a screen of the given height.
	public float GetPixelSizeAdjustment(int height)
	{
		return (float)activeHeight / Mathf.Max(2, height);
	}

	public static float GetPixelSizeAdjustment(GameObject go)
	{
		UIRoot root = NGUITools.FindInParents<UIRoot>(go);
		return root != null ? root.pixelSizeAdjustment : 1f;
	}

	void Awake()
	{
		// NGUI's UIRoot does no such registration; in this stub, the first root to wake turns on
		// UICamera's UI commands.
		UICamera.RegisterCommands();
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
		UpdateScale();
	}

	void Update()
	{
		UpdateScale();
	}

	void UpdateScale()
	{
		float size = 2f / activeHeight;
		if (transform.localScale.x != size) transform.localScale = new Vector3(size, size, size);
	}
}

[Serializable]
public class UISpriteData
{
	public string name = "Sprite";
	public int x = 0;
	public int y = 0;
	public int width = 0;
	public int height = 0;
}

// A texture sheet with named sprite rects.
public class UIAtlas : MonoBehaviour
{
	[SerializeField] Material material;
	[SerializeField] List<UISpriteData> mSprites = new List<UISpriteData>();

	public Material spriteMaterial
	{
		get { return material; }
		set { material = value; }
	}

	public List<UISpriteData> spriteList
	{
		get { return mSprites; }
		set { mSprites = value; }
	}

	public Texture texture
	{
		get { return material != null ? material.mainTexture : null; }
	}

	public UISpriteData GetSprite(string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		for (int i = 0; i < mSprites.Count; ++i)
			if (mSprites[i].name == name) return mSprites[i];
		return null;
	}
}

// A bitmap font asset; the stand-in draws no text, so it holds nothing.
public class UIFont : MonoBehaviour
{
}

// Flips its sprite through the atlas sprites whose names start with namePrefix.
public class UISpriteAnimation : MonoBehaviour
{
	[SerializeField] protected int mFPS = 30;
	[SerializeField] protected string mPrefix = "";
	[SerializeField] protected bool mLoop = true;

	UISprite mSprite;
	float mDelta = 0f;
	int mIndex = 0;
	bool mActive = true;
	List<string> mSpriteNames = new List<string>();

	public bool isPlaying
	{
		get { return enabled && mActive; }
	}

	void Start()
	{
		RebuildSpriteList();
	}

	void Update()
	{
		if (!mActive || mSpriteNames.Count < 2 || mFPS <= 0) return;
		mDelta += RealTime.deltaTime;
		float rate = 1f / mFPS;
		while (rate < mDelta)
		{
			mDelta = rate > 0f ? mDelta - rate : 0f;
			if (++mIndex >= mSpriteNames.Count)
			{
				mIndex = 0;
				mActive = mLoop;
			}
			if (mActive) mSprite.spriteName = mSpriteNames[mIndex];
		}
	}

	void RebuildSpriteList()
	{
		if (mSprite == null) mSprite = GetComponent<UISprite>();
		mSpriteNames.Clear();
		if (mSprite == null || mSprite.atlas == null) return;
		foreach (UISpriteData sd in mSprite.atlas.spriteList)
			if (string.IsNullOrEmpty(mPrefix) || sd.name.StartsWith(mPrefix)) mSpriteNames.Add(sd.name);
		mSpriteNames.Sort(string.CompareOrdinal);
	}

	public void Play()
	{
		mActive = true;
	}

	public void ResetToBeginning()
	{
		mActive = true;
		mIndex = 0;
		mDelta = 0f;
		if (mSprite == null) RebuildSpriteList();
		if (mSprite != null && mSpriteNames.Count > 0) mSprite.spriteName = mSpriteNames[mIndex];
	}
}

// The game uses NGUI's UIAnchor only for its side names.
public class UIAnchor : MonoBehaviour
{
	/// <summary>
	/// This stub never moves its object, unlike NGUI's UIAnchor, which keeps its object at the
	/// chosen side of a camera or widget.
	/// </summary>
	public enum Side { BottomLeft, Left, TopLeft, Top, TopRight, Right, BottomRight, Bottom, Center }
}
