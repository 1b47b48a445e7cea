// Stand-in for NGUI's layout components UIGrid, UITable, UIScrollView and UIDragScrollView: plain position
// arithmetic on the children's transforms and the panel's clip rect.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Arrangement { Horizontal, Vertical }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public Arrangement arrangement = Arrangement.Horizontal;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool hideInactive = true;
	public bool sorted = false;
	public OnReposition onReposition;

	bool mReposition;

	public bool repositionNow
	{
		set { if (value) { mReposition = true; enabled = true; } }
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		// Sorting.Custom leaves the children in hierarchy order here. NGUI's UIGrid sorts them
		// with its onCustomSort comparison.
		if (sorting == Sorting.Alphabetic || sorted) list.Sort(delegate(Transform a, Transform b) { return string.Compare(a.name, b.name); });
		else if (sorting == Sorting.Horizontal) list.Sort(delegate(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); });
		else if (sorting == Sorting.Vertical) list.Sort(delegate(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); });
		return list;
	}

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (mReposition) Reposition();
	}

	// Cells go left to right (or top to bottom), maxPerLine to a line; then the block is shifted to the pivot.
	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int x = 0, y = 0, maxX = 0, maxY = 0;
		for (int i = 0; i < list.Count; ++i)
		{
			Transform t = list[i];
			Vector3 pos = arrangement == Arrangement.Horizontal
				? new Vector3(cellWidth * x, -cellHeight * y, t.localPosition.z)
				: new Vector3(cellWidth * y, -cellHeight * x, t.localPosition.z);
			t.localPosition = pos;
			maxX = Mathf.Max(maxX, x);
			maxY = Mathf.Max(maxY, y);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
		if (pivot != UIWidget.Pivot.TopLeft)
		{
			Vector2 po = NGUIMath.GetPivotOffset(pivot);
			float fx = arrangement == Arrangement.Horizontal ? Mathf.Lerp(0f, maxX * cellWidth, po.x) : Mathf.Lerp(0f, maxY * cellWidth, po.x);
			float fy = arrangement == Arrangement.Horizontal ? Mathf.Lerp(-maxY * cellHeight, 0f, po.y) : Mathf.Lerp(-maxX * cellHeight, 0f, po.y);
			for (int i = 0; i < list.Count; ++i)
			{
				Vector3 pos = list[i].localPosition;
				list[i].localPosition = new Vector3(pos.x - fx, pos.y - fy, pos.z);
			}
		}
		if (onReposition != null) onReposition();
	}
}

public class UITable : MonoBehaviour
{
	public delegate void OnReposition();

	public enum Direction { Down, Up }
	public enum Sorting { None, Alphabetic, Horizontal, Vertical, Custom }

	public int columns = 0;
	public Direction direction = Direction.Down;
	public Sorting sorting = Sorting.None;
	public UIWidget.Pivot pivot = UIWidget.Pivot.TopLeft;
	public UIWidget.Pivot cellAlignment = UIWidget.Pivot.TopLeft;
	public bool hideInactive = true;
	public Vector2 padding = Vector2.zero;
	public OnReposition onReposition;
	public System.Comparison<Transform> onCustomSort;

	bool mReposition;

	public bool repositionNow
	{
		set { if (value) { mReposition = true; enabled = true; } }
	}

	public List<Transform> GetChildList()
	{
		List<Transform> list = new List<Transform>();
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			if (!hideInactive || t.gameObject.activeSelf) list.Add(t);
		}
		if (sorting == Sorting.Custom && onCustomSort != null) list.Sort(onCustomSort);
		else if (sorting == Sorting.Alphabetic) list.Sort(delegate(Transform a, Transform b) { return string.Compare(a.name, b.name); });
		else if (sorting == Sorting.Horizontal) list.Sort(delegate(Transform a, Transform b) { return a.localPosition.x.CompareTo(b.localPosition.x); });
		else if (sorting == Sorting.Vertical) list.Sort(delegate(Transform a, Transform b) { return b.localPosition.y.CompareTo(a.localPosition.y); });
		return list;
	}

	void Start()
	{
		Reposition();
	}

	void LateUpdate()
	{
		if (mReposition) Reposition();
	}

	// Each cell is sized by its children's widget bounds; rows and columns take their largest cell, with padding.
	public void Reposition()
	{
		mReposition = false;
		List<Transform> list = GetChildList();
		int cols = columns > 0 ? columns : Mathf.Max(1, list.Count);
		int rows = list.Count / cols + 1;
		Bounds[] cell = new Bounds[list.Count];
		Bounds[] colBounds = new Bounds[cols];
		Bounds[] rowBounds = new Bounds[rows];
		for (int i = 0; i < list.Count; ++i)
		{
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(list[i], !hideInactive);
			Vector3 scale = list[i].localScale;
			b.min = Vector3.Scale(b.min, scale);
			b.max = Vector3.Scale(b.max, scale);
			cell[i] = b;
			colBounds[i % cols].Encapsulate(b);
			rowBounds[i / cols].Encapsulate(b);
		}
		Vector2 align = NGUIMath.GetPivotOffset(cellAlignment);
		float x = 0f, y = 0f;
		for (int i = 0; i < list.Count; ++i)
		{
			Bounds b = cell[i], bc = colBounds[i % cols], br = rowBounds[i / cols];
			Vector3 pos = list[i].localPosition;
			pos.x = x + b.extents.x - b.center.x - (Mathf.Lerp(0f, b.size.x - bc.size.x, align.x) - padding.x);
			if (direction == Direction.Down)
				pos.y = -y - b.extents.y - b.center.y + (Mathf.Lerp(b.size.y - br.size.y, 0f, align.y) - padding.y);
			else
				pos.y = y + b.extents.y - b.center.y - (Mathf.Lerp(0f, b.size.y - br.size.y, align.y) - padding.y);
			list[i].localPosition = pos;
			x += bc.size.x + padding.x * 2f;
			if ((i + 1) % cols == 0)
			{
				x = 0f;
				y += br.size.y + padding.y * 2f;
			}
		}
		if (pivot != UIWidget.Pivot.TopLeft)
		{
			Vector2 po = NGUIMath.GetPivotOffset(pivot);
			Bounds b = NGUIMath.CalculateRelativeWidgetBounds(transform);
			float fx = Mathf.Lerp(0f, b.size.x, po.x), fy = Mathf.Lerp(-b.size.y, 0f, po.y);
			for (int i = 0; i < transform.childCount; ++i)
			{
				Transform t = transform.GetChild(i);
				Vector3 pos = t.localPosition;
				t.localPosition = new Vector3(pos.x - fx, pos.y - fy, pos.z);
			}
		}
		if (onReposition != null) onReposition();
	}
}

// Scrolls its panel's content by moving the panel and shifting its clip rect the other way.
public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragNotification();

	public enum Movement { Horizontal, Vertical, Unrestricted, Custom }

	public Movement movement = Movement.Horizontal;
	public bool restrictWithinPanel = true;
	public bool disableDragIfFits = false;
	public Vector2 customMovement = new Vector2(1f, 0f);
	public UIWidget.Pivot contentPivot = UIWidget.Pivot.TopLeft;
	public OnDragNotification onDragStarted;
	public OnDragNotification onDragFinished;
	/// <summary>
	/// This stub has no momentum, so this is never called here. NGUI's UIScrollView calls it while
	/// the content keeps moving after a release.
	/// </summary>
	public OnDragNotification onMomentumMove;
	/// <summary>
	/// Only a vertical bar is linked here. NGUI's UIScrollView also has a horizontalScrollBar.
	/// </summary>
	public UIProgressBar verticalScrollBar;

	UIPanel mPanel;
	bool mIgnoreCallbacks;
	bool mPressed;
	bool mDragStarted;

	public UIPanel panel
	{
		get
		{
			if (mPanel == null) mPanel = GetComponent<UIPanel>();
			return mPanel;
		}
	}

	// The content's widget bounds in the panel's space.
	public Bounds bounds
	{
		get { return NGUIMath.CalculateRelativeWidgetBounds(transform, transform); }
	}

	bool canMoveHorizontally
	{
		get { return movement == Movement.Horizontal || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.x != 0f); }
	}

	bool canMoveVertically
	{
		get { return movement == Movement.Vertical || movement == Movement.Unrestricted || (movement == Movement.Custom && customMovement.y != 0f); }
	}

	bool shouldMove
	{
		get
		{
			if (!disableDragIfFits) return true;
			Bounds b = bounds;
			Vector4 clip = panel.finalClipRegion;
			return (canMoveHorizontally && b.size.x > clip.z) || (canMoveVertically && b.size.y > clip.w);
		}
	}

	void Start()
	{
		if (verticalScrollBar != null) EventDelegate.Add(verticalScrollBar.onChange, OnScrollBar);
	}

	// The scroll bar moved: scroll to match it.
	void OnScrollBar()
	{
		if (!mIgnoreCallbacks) SetDragAmount(0f, verticalScrollBar.value, false);
	}

	// Sets the scroll bar to where the view is, without scrolling back.
	public void UpdateScrollbars()
	{
		if (verticalScrollBar == null) return;
		Bounds b = bounds;
		Vector4 clip = panel.finalClipRegion;
		float top = b.max.y - clip.w * 0.5f, bottom = b.min.y + clip.w * 0.5f;
		mIgnoreCallbacks = true;
		verticalScrollBar.value = top > bottom ? Mathf.InverseLerp(top, bottom, clip.y) : 0f;
		mIgnoreCallbacks = false;
	}

	public void MoveRelative(Vector3 relative)
	{
		transform.localPosition += relative;
		Vector2 co = panel.clipOffset;
		co.x -= relative.x;
		co.y -= relative.y;
		panel.clipOffset = co;
		UpdateScrollbars();
	}

	// Scrolls so the view shows the content at (x, y), each 0..1 from left/top to right/bottom.
	public void SetDragAmount(float x, float y, bool updateScrollbars)
	{
		Bounds b = bounds;
		if (b.min.x == b.max.x || b.min.y == b.max.y) return;
		Vector4 clip = panel.finalClipRegion;
		float hx = clip.z * 0.5f, hy = clip.w * 0.5f;
		float left = b.min.x + hx, right = b.max.x - hx, bottom = b.min.y + hy, top = b.max.y - hy;
		if (panel.clipping == UIPanel.Clipping.SoftClip)
		{
			left -= panel.clipSoftness.x;
			right += panel.clipSoftness.x;
			bottom -= panel.clipSoftness.y;
			top += panel.clipSoftness.y;
		}
		float ox = Mathf.Lerp(left, right, x), oy = Mathf.Lerp(top, bottom, y);
		if (!updateScrollbars)
		{
			Vector3 pos = transform.localPosition;
			if (canMoveHorizontally) pos.x += clip.x - ox;
			if (canMoveVertically) pos.y += clip.y - oy;
			transform.localPosition = pos;
		}
		if (canMoveHorizontally) clip.x = ox;
		if (canMoveVertically) clip.y = oy;
		Vector4 cr = panel.baseClipRegion;
		// With updateScrollbars true, the bar is not refreshed here. NGUI's UIScrollView calls
		// UpdateScrollbars at this point.
		panel.clipOffset = new Vector2(clip.x - cr.x, clip.y - cr.y);
	}

	public void ResetPosition()
	{
		if (!NGUITools.GetActive(this)) return;
		Vector2 pv = NGUIMath.GetPivotOffset(contentPivot);
		SetDragAmount(pv.x, 1f - pv.y, false);
		SetDragAmount(pv.x, 1f - pv.y, true);
	}

	// Moves the content back inside the view; true if it had to move.
	public bool RestrictWithinBounds(bool instant)
	{
		Bounds b = bounds;
		Vector3 constraint = panel.CalculateConstrainOffset(b.min, b.max);
		if (!canMoveHorizontally) constraint.x = 0f;
		if (!canMoveVertically) constraint.y = 0f;
		if (constraint.sqrMagnitude <= 0.1f) return false;
		// The instant argument is ignored, so the content always jumps back at once. NGUI's
		// UIScrollView springs it back over several frames unless instant is true.
		MoveRelative(constraint);
		return true;
	}

	public void Press(bool pressed)
	{
		if (pressed)
		{
			if (!shouldMove) return;
			mPressed = true;
			mDragStarted = false;
		}
		else if (mPressed)
		{
			mPressed = false;
			if (restrictWithinPanel && panel.hasClipping) RestrictWithinBounds(false);
			if (mDragStarted && onDragFinished != null) onDragFinished();
			mDragStarted = false;
		}
	}

	// Follows the current touch's movement along the allowed axes.
	public void Drag()
	{
		if (!mPressed || UICamera.currentTouch == null) return;
		if (!mDragStarted)
		{
			mDragStarted = true;
			if (onDragStarted != null) onDragStarted();
		}
		Camera cam = UICamera.currentCamera != null ? UICamera.currentCamera : NGUITools.FindCameraForLayer(gameObject.layer);
		if (cam == null) return;
		Vector2 pos = UICamera.currentTouch.pos, delta = UICamera.currentTouch.delta;
		Vector3 now = cam.ScreenToWorldPoint(new Vector3(pos.x, pos.y, 0f));
		Vector3 before = cam.ScreenToWorldPoint(new Vector3(pos.x - delta.x, pos.y - delta.y, 0f));
		Transform p = transform.parent;
		Vector3 offset = p != null ? p.InverseTransformPoint(now) - p.InverseTransformPoint(before) : now - before;
		if (movement == Movement.Horizontal) offset.y = 0f;
		else if (movement == Movement.Vertical) offset.x = 0f;
		else if (movement == Movement.Custom) offset = new Vector3(offset.x * customMovement.x, offset.y * customMovement.y, 0f);
		offset.z = 0f;
		// Each step moves the content by exactly the pointer's delta. NGUI's UIScrollView also
		// builds momentum here and lets the content keep moving after release.
		MoveRelative(offset);
	}
}

// Forwards presses and drags on an item to the scroll view it belongs to.
public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	void OnPress(bool pressed)
	{
		if (scrollView != null && enabled && NGUITools.GetActive(gameObject)) scrollView.Press(pressed);
	}

	/// <summary>
	/// Mouse-wheel messages are not forwarded here. NGUI's UIDragScrollView also passes OnScroll on
	/// to the scroll view.
	/// </summary>
	void OnDrag(Vector2 delta)
	{
		if (scrollView != null && NGUITools.GetActive(this)) scrollView.Drag();
	}
}
