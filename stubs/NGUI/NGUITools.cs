// Stand-in for NGUI's helper classes NGUITools, NGUIMath, NGUIText (enums only), RealTime and BetterList<T>:
// hierarchy, activation, layer and rect arithmetic as the game's code calls it. Nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class NGUITools
{
	public static Vector2 screenSize
	{
		get { return new Vector2(Screen.width, Screen.height); }
	}

	// Instantiates the prefab under the parent, resets its local transform and gives it the parent's layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject go = UnityEngine.Object.Instantiate(prefab) as GameObject;
		if (go != null && parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	static GameObject AddChild(GameObject parent)
	{
		GameObject go = new GameObject();
		if (parent != null)
		{
			Transform t = go.transform;
			t.parent = parent.transform;
			t.localPosition = Vector3.zero;
			t.localRotation = Quaternion.identity;
			t.localScale = Vector3.one;
			go.layer = parent.layer;
		}
		return go;
	}

	public static T AddChild<T>(GameObject parent) where T : Component
	{
		GameObject go = AddChild(parent);
		go.name = typeof(T).Name;
		return go.AddComponent<T>();
	}

	public static T AddMissingComponent<T>(this GameObject go) where T : Component
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		return comp;
	}

	public static void SetActive(GameObject go, bool state)
	{
		SetActive(go, state, true);
	}

	// Deactivating touches go alone. Activating turns go on and, when every child is off (the old
	// whole-tree scheme), turns its children on recursively too, as NGUI does.
	public static void SetActive(GameObject go, bool state, bool compatibilityMode)
	{
		if (go == null) return;
		if (state) Activate(go.transform, compatibilityMode);
		else go.SetActive(false);
	}

	static void Activate(Transform t, bool compatibilityMode)
	{
		t.gameObject.SetActive(true);
		if (!compatibilityMode) return;
		for (int i = 0; i < t.childCount; ++i)
			if (t.GetChild(i).gameObject.activeSelf) return;
		for (int i = 0; i < t.childCount; ++i) Activate(t.GetChild(i), true);
	}

	public static bool GetActive(GameObject go)
	{
		return go != null && go.activeInHierarchy;
	}

	public static bool GetActive(Behaviour mb)
	{
		return mb != null && mb.enabled && mb.gameObject.activeInHierarchy;
	}

	public static void SetLayer(GameObject go, int layer)
	{
		go.layer = layer;
		Transform t = go.transform;
		for (int i = 0; i < t.childCount; ++i) SetLayer(t.GetChild(i).gameObject, layer);
	}

	// Destroys the object; a GameObject is first taken out of its parent so it stops counting at once.
	public static void Destroy(UnityEngine.Object obj)
	{
		if (obj == null) return;
		GameObject go = obj as GameObject;
		if (go != null) go.transform.parent = null;
		UnityEngine.Object.Destroy(obj);
	}

	public static void DestroyImmediate(UnityEngine.Object obj)
	{
		if (obj != null) UnityEngine.Object.DestroyImmediate(obj);
	}

	public static T FindInParents<T>(GameObject go) where T : Component
	{
		if (go == null) return null;
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			T comp = t.GetComponent<T>();
			if (comp != null) return comp;
		}
		return null;
	}

	// The top-most object above go (the object holding the UIRoot for UI objects).
	public static GameObject GetRoot(GameObject go)
	{
		Transform t = go.transform;
		while (t.parent != null) t = t.parent;
		return t.gameObject;
	}

	// The first UI root of the scene.
	public static UIRoot GetUIRoot()
	{
		for (int i = 0; i < UIRoot.list.Count; ++i)
			if (UIRoot.list[i] != null) return UIRoot.list[i];
		return UnityEngine.Object.FindObjectOfType<UIRoot>();
	}

	// The camera that draws the given layer; cameras carrying a UICamera are preferred.
	public static Camera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		for (int i = 0; i < UICamera.list.Count; ++i)
		{
			Camera cam = UICamera.list[i].cachedCamera;
			if (cam != null && (cam.cullingMask & layerMask) != 0) return cam;
		}
		Camera main = Camera.main;
		if (main != null && (main.cullingMask & layerMask) != 0) return main;
		Camera[] cameras = Camera.allCameras;
		for (int i = 0; i < cameras.Length; ++i)
			if ((cameras[i].cullingMask & layerMask) != 0) return cameras[i];
		return null;
	}

	// Widgets and panels draw by depth: these raise all of them under go above everything else in its panel.
	public static int AdjustDepth(GameObject go, int adjustment)
	{
		if (go == null) return 0;
		UIPanel panel = go.GetComponent<UIPanel>();
		if (panel != null)
		{
			foreach (UIPanel p in go.GetComponentsInChildren<UIPanel>(true)) p.depth = p.depth + adjustment;
			return 1;
		}
		foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>(true)) w.depth = w.depth + adjustment;
		return 2;
	}

	public static void BringForward(Component c)
	{
		int val = AdjustDepth(c.gameObject, 1000);
		if (val == 1) NormalizePanelDepths();
		else if (val == 2) NormalizeWidgetDepths();
	}

	// Renumbers depths 0, 1, 2... keeping their order, as NGUI does after BringForward.
	static void NormalizeWidgetDepths()
	{
		List<UIWidget> list = new List<UIWidget>(UnityEngine.Object.FindObjectsOfType<UIWidget>());
		list.Sort(delegate(UIWidget a, UIWidget b) { return a.depth.CompareTo(b.depth); });
		int start = 0, last = list.Count > 0 ? list[0].depth : 0;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].depth != last) { last = list[i].depth; ++start; }
			list[i].depth = start;
		}
	}

	static void NormalizePanelDepths()
	{
		List<UIPanel> list = new List<UIPanel>(UnityEngine.Object.FindObjectsOfType<UIPanel>());
		list.Sort(delegate(UIPanel a, UIPanel b) { return a.depth.CompareTo(b.depth); });
		int start = 0, last = list.Count > 0 ? list[0].depth : 0;
		for (int i = 0; i < list.Count; ++i)
		{
			if (list[i].depth != last) { last = list[i].depth; ++start; }
			list[i].depth = start;
		}
	}

	// Which of two hit objects is drawn on top: panel depth first, then widget depth.
	internal static int CalculateRaycastDepth(GameObject go)
	{
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null) return w.raycastDepth;
		UIWidget[] widgets = go.GetComponentsInChildren<UIWidget>();
		if (widgets.Length == 0) return 0;
		int depth = int.MaxValue;
		for (int i = 0; i < widgets.Length; ++i)
			if (widgets[i].enabled) depth = Mathf.Min(depth, widgets[i].raycastDepth);
		return depth == int.MaxValue ? 0 : depth;
	}
}

public static class NGUIMath
{
	public static Vector2 GetPivotOffset(UIWidget.Pivot pv)
	{
		Vector2 v = Vector2.zero;
		if (pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Bottom) v.x = 0.5f;
		else if (pv == UIWidget.Pivot.TopRight || pv == UIWidget.Pivot.Right || pv == UIWidget.Pivot.BottomRight) v.x = 1f;
		if (pv == UIWidget.Pivot.Left || pv == UIWidget.Pivot.Center || pv == UIWidget.Pivot.Right) v.y = 0.5f;
		else if (pv == UIWidget.Pivot.TopLeft || pv == UIWidget.Pivot.Top || pv == UIWidget.Pivot.TopRight) v.y = 1f;
		return v;
	}

	// Pixel rect -> 0..1 texture coordinates.
	public static Rect ConvertToTexCoords(Rect rect, int width, int height)
	{
		Rect final = rect;
		if (width != 0f && height != 0f)
		{
			final.xMin = rect.xMin / width;
			final.xMax = rect.xMax / width;
			final.yMin = 1f - rect.yMax / height;
			final.yMax = 1f - rect.yMin / height;
		}
		return final;
	}

	// A world position seen by worldCam, placed where uiCam sees it, in relativeTo's space (world space if null).
	public static Vector3 WorldToLocalPoint(Vector3 worldPos, Camera worldCam, Camera uiCam, Transform relativeTo)
	{
		worldPos = worldCam.WorldToViewportPoint(worldPos);
		worldPos = uiCam.ViewportToWorldPoint(worldPos);
		if (relativeTo == null) return worldPos;
		relativeTo = relativeTo.parent;
		if (relativeTo == null) return worldPos;
		return relativeTo.InverseTransformPoint(worldPos);
	}

	public static float SpringLerp(float strength, float deltaTime)
	{
		if (deltaTime > 1f) deltaTime = 1f;
		int ms = Mathf.RoundToInt(deltaTime * 1000f);
		deltaTime = 0.001f * strength;
		float cumulative = 0f;
		for (int i = 0; i < ms; ++i) cumulative = Mathf.Lerp(cumulative, 1f, deltaTime);
		return cumulative;
	}

	public static Vector3 SpringLerp(Vector3 from, Vector3 to, float strength, float deltaTime)
	{
		return Vector3.Lerp(from, to, SpringLerp(strength, deltaTime));
	}

	// Bounds of the widgets under content, in relativeTo's local space.
	public static Bounds CalculateRelativeWidgetBounds(Transform trans)
	{
		return CalculateRelativeWidgetBounds(trans, trans, false);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform trans, bool considerInactive)
	{
		return CalculateRelativeWidgetBounds(trans, trans, considerInactive);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content)
	{
		return CalculateRelativeWidgetBounds(relativeTo, content, false);
	}

	public static Bounds CalculateRelativeWidgetBounds(Transform relativeTo, Transform content, bool considerInactive)
	{
		if (content == null || relativeTo == null) return new Bounds(Vector3.zero, Vector3.zero);
		bool found = false;
		Vector3 vMin = Vector3.zero, vMax = Vector3.zero;
		Matrix4x4 toLocal = relativeTo.worldToLocalMatrix;
		foreach (UIWidget w in content.GetComponentsInChildren<UIWidget>(considerInactive))
		{
			if (!considerInactive && !w.enabled) continue;
			Vector3[] corners = w.worldCorners;
			for (int j = 0; j < 4; ++j)
			{
				Vector3 v = toLocal.MultiplyPoint3x4(corners[j]);
				if (!found) { vMin = vMax = v; found = true; continue; }
				vMin = Vector3.Min(vMin, v);
				vMax = Vector3.Max(vMax, v);
			}
		}
		if (!found) return new Bounds(Vector3.zero, Vector3.zero);
		Bounds b = new Bounds(vMin, Vector3.zero);
		b.Encapsulate(vMax);
		return b;
	}
}

public static class NGUIText
{
	public enum Alignment { Automatic, Left, Center, Right, Justified }
}

// NGUI's clock that ignores Time.timeScale.
public static class RealTime
{
	public static float time
	{
		get { return Time.realtimeSinceStartup; }
	}

	public static float deltaTime
	{
		get { return Time.unscaledDeltaTime; }
	}
}

// NGUI's growable array with direct buffer access.
public class BetterList<T>
{
	public T[] buffer;
	public int size = 0;

	public T this[int i]
	{
		get { return buffer[i]; }
		set { buffer[i] = value; }
	}

	public void Clear()
	{
		size = 0;
	}

	public void Add(T item)
	{
		if (buffer == null || size == buffer.Length)
		{
			T[] newList = new T[buffer == null ? 32 : buffer.Length * 2];
			if (buffer != null) Array.Copy(buffer, newList, size);
			buffer = newList;
		}
		buffer[size++] = item;
	}

	// Swaps neighbours while the comparer says the first goes after the second (> 0), so a comparer that only
	// answers 1 or 0 still orders the list.
	public void Sort(Comparison<T> comparer)
	{
		for (int i = 1; i < size; ++i)
			for (int j = i; j > 0 && comparer(buffer[j - 1], buffer[j]) > 0; --j)
			{
				T t = buffer[j]; buffer[j] = buffer[j - 1]; buffer[j - 1] = t;
			}
	}
}
