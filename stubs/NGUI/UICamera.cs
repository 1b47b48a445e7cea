// Stand-in for NGUI's UICamera: turns the device's touch into NGUI messages (OnPress, OnDrag..., OnClick) for the
// object under it, found by a plain hit-test (widget rects for UI cameras, physics rays for world cameras).
// Every message goes through Notify, which the game patched to feed its GUI hook and the guide first.
using System.Collections.Generic;
using UnityEngine;

public partial class UICamera : MonoBehaviour
{
	public enum EventType { World_3D, UI_3D, World_2D, UI_2D }
	public enum ClickNotification { None, Always, BasedOnDelta }

	// The state of the one touch (or mouse) that drives the UI.
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public GameObject current;
		public GameObject pressed;
		public GameObject dragged;
		public float clickTime;
		public ClickNotification clickNotification = ClickNotification.Always;
		public bool dragStarted;
	}

	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public static List<UICamera> list = new List<UICamera>();
	public static VoidDelegate onClick;
	public static VoidDelegate onDragStart;
	public static BoolDelegate onPress;

	public static Camera currentCamera;
	public static MouseOrTouch currentTouch;
	public static GameObject hoveredObject;

	public EventType eventType = EventType.UI_3D;
	public LayerMask eventReceiverMask = -1;
	public bool useTouch = true;
	public float touchDragThreshold = 40f;
	public float touchClickThreshold = 40f;

	static readonly MouseOrTouch mTouch = new MouseOrTouch();
	static GameObject mSelected;
	Camera mCam;

	public Camera cachedCamera
	{
		get
		{
			if (mCam == null) mCam = GetComponent<Camera>();
			return mCam;
		}
	}

	// Selecting sends OnSelect(false) to the old object and OnSelect(true) to the new one.
	static void Select(GameObject go)
	{
		if (mSelected == go) return;
		GameObject old = mSelected;
		mSelected = go;
		if (old != null) Notify(old, "OnSelect", false);
		if (go != null) Notify(go, "OnSelect", true);
	}

	// Whether the current touch (or the last hit) is on an object under a UI root.
	public static bool isOverUI
	{
		get
		{
			GameObject go = currentTouch != null ? currentTouch.current : hoveredObject;
			return go != null && NGUITools.FindInParents<UIRoot>(go) != null;
		}
	}

	// The game's patched NGUI: its GUI hook (Game.hookGUI / Game.HandleNGUINofity) sees every message, then the
	// guide (Guide.GuideManager.HookMessage) may swallow it.
	public static void Notify(GameObject go, string funcName, object obj)
	{
		if (go == null || !go.activeInHierarchy) return;
		if (Game.hookGUI) Game.HandleNGUINofity(go, funcName);
		if (Guide.GuideManager.HookMessage(go, funcName, obj)) return;
		go.SendMessage(funcName, obj, SendMessageOptions.DontRequireReceiver);
	}

	// The UICamera of the camera that draws the layer.
	public static UICamera FindCameraForLayer(int layer)
	{
		int layerMask = 1 << layer;
		for (int i = 0; i < list.Count; ++i)
		{
			Camera cam = list[i].cachedCamera;
			if (cam != null && (cam.cullingMask & layerMask) != 0) return list[i];
		}
		return null;
	}

	// Finds the top-most object under the screen point: cameras are tried from the highest depth down.
	public static bool Raycast(Vector3 inPos)
	{
		hoveredObject = null;
		for (int i = 0; i < list.Count; ++i)
		{
			UICamera uc = list[i];
			Camera cam = uc.cachedCamera;
			if (!uc.enabled || !uc.gameObject.activeInHierarchy || cam == null || !cam.enabled) continue;
			Vector3 vp = cam.ScreenToViewportPoint(inPos);
			if (vp.x < 0f || vp.x > 1f || vp.y < 0f || vp.y > 1f) continue;
			int mask = cam.cullingMask & uc.eventReceiverMask;
			GameObject hit = uc.eventType == EventType.UI_3D || uc.eventType == EventType.UI_2D ? HitUI(cam, inPos, mask) : HitWorld(cam, inPos, mask);
			if (hit != null)
			{
				hoveredObject = hit;
				currentCamera = cam;
				return true;
			}
		}
		return false;
	}

	// UI: colliders of visible widgets whose rect (as the camera shows it) holds the point; the deepest wins.
	static GameObject HitUI(Camera cam, Vector3 inPos, int mask)
	{
		Ray ray = cam.ScreenPointToRay(inPos);
		GameObject best = null;
		int bestDepth = int.MinValue;
		float bestDist = float.MaxValue;
		foreach (Collider col in FindObjectsOfType<Collider>())
		{
			GameObject go = col.gameObject;
			if (!col.enabled || (mask & (1 << go.layer)) == 0) continue;
			UIWidget w = go.GetComponent<UIWidget>();
			float dist;
			if (w != null)
			{
				if (!w.isVisible || !ContainsScreenPoint(cam, w.worldCorners, inPos)) continue;
				UIPanel panel = w.panel;
				if (panel != null && !panel.IsVisible(cam.ScreenToWorldPoint(new Vector3(inPos.x, inPos.y, cam.WorldToScreenPoint(go.transform.position).z)))) continue;
				dist = cam.WorldToScreenPoint(go.transform.position).z;
			}
			else
			{
				RaycastHit hit;
				if (!col.Raycast(ray, out hit, cam.farClipPlane)) continue;
				UIRect rect = NGUITools.FindInParents<UIRect>(go);
				if (rect != null && rect.finalAlpha < 0.001f) continue;
				dist = hit.distance;
			}
			int depth = NGUITools.CalculateRaycastDepth(go);
			if (depth > bestDepth || (depth == bestDepth && dist < bestDist))
			{
				best = go;
				bestDepth = depth;
				bestDist = dist;
			}
		}
		return best;
	}

	static bool ContainsScreenPoint(Camera cam, Vector3[] corners, Vector3 p)
	{
		Vector3 a = cam.WorldToScreenPoint(corners[0]), b = cam.WorldToScreenPoint(corners[2]);
		return p.x >= Mathf.Min(a.x, b.x) && p.x <= Mathf.Max(a.x, b.x) && p.y >= Mathf.Min(a.y, b.y) && p.y <= Mathf.Max(a.y, b.y);
	}

	// World: the nearest collider along the camera's ray.
	static GameObject HitWorld(Camera cam, Vector3 inPos, int mask)
	{
		RaycastHit hit;
		if (Physics.Raycast(cam.ScreenPointToRay(inPos), out hit, cam.farClipPlane - cam.nearClipPlane, mask)) return hit.collider.gameObject;
		return null;
	}

	static int CompareFunc(UICamera a, UICamera b)
	{
		float da = a.cachedCamera != null ? a.cachedCamera.depth : 0f, db = b.cachedCamera != null ? b.cachedCamera.depth : 0f;
		return db.CompareTo(da);
	}

	void Awake()
	{
		RegisterCommands();
		list.Add(this);
		list.Sort(CompareFunc);
	}

	void OnDestroy()
	{
		list.Remove(this);
	}

	// The first enabled UICamera handles the device's touch for all of them.
	void Update()
	{
		for (int i = 0; i < list.Count; ++i)
		{
			if (!list[i].enabled || !list[i].gameObject.activeInHierarchy) continue;
			if (list[i] != this) return;
			break;
		}
		if (!useTouch || Input.touchCount == 0) return;
		Touch touch = Input.GetTouch(0);
		bool pressed = touch.phase == TouchPhase.Began;
		bool unpressed = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
		if (!pressed && !unpressed && touch.phase == TouchPhase.Stationary) return;
		MouseOrTouch t = mTouch;
		t.delta = pressed ? Vector2.zero : touch.position - t.pos;
		t.pos = touch.position;
		t.current = Raycast(t.pos) ? hoveredObject : null;
		currentTouch = t;
		ProcessTouch(pressed, unpressed, touchDragThreshold, touchClickThreshold);
		currentTouch = null;
	}

	// NGUI's touch logic: press, drag past the threshold, release; a release over the pressed object that has
	// not been dragged further than the click threshold is a click (twice within 0.35 s: a double click).
	static void ProcessTouch(bool pressed, bool unpressed, float drag, float click)
	{
		MouseOrTouch t = currentTouch;
		if (pressed)
		{
			if (t.pressed != null)
			{
				if (onPress != null) onPress(t.pressed, false);
				Notify(t.pressed, "OnPress", false);
			}
			t.pressed = t.current;
			t.dragged = t.current;
			t.clickNotification = ClickNotification.BasedOnDelta;
			t.totalDelta = Vector2.zero;
			t.dragStarted = false;
			if (t.pressed != null)
			{
				if (onPress != null) onPress(t.pressed, true);
				Notify(t.pressed, "OnPress", true);
			}
			Select(t.pressed);
		}
		else if (t.pressed != null && t.delta.sqrMagnitude != 0f)
		{
			t.totalDelta += t.delta;
			float mag = t.totalDelta.sqrMagnitude;
			if (!t.dragStarted && drag * drag < mag)
			{
				t.dragStarted = true;
				t.delta = t.totalDelta;
				if (onDragStart != null) onDragStart(t.dragged);
				Notify(t.dragged, "OnDragStart", null);
			}
			if (t.dragStarted)
			{
				Notify(t.dragged, "OnDrag", t.delta);
				if (t.clickNotification == ClickNotification.BasedOnDelta && click * click < mag) t.clickNotification = ClickNotification.None;
			}
		}
		if (unpressed)
		{
			if (t.pressed != null)
			{
				if (t.dragStarted)
				{
					Notify(t.dragged, "OnDragEnd", null);
					if (t.current != null) Notify(t.current, "OnDrop", t.dragged);
				}
				if (onPress != null) onPress(t.pressed, false);
				Notify(t.pressed, "OnPress", false);
				if (t.clickNotification != ClickNotification.None && t.pressed == t.current)
				{
					float time = RealTime.time;
					if (onClick != null) onClick(t.pressed);
					Notify(t.pressed, "OnClick", null);
					if (t.clickTime + 0.35f > time) Notify(t.pressed, "OnDoubleClick", null);
					t.clickTime = time;
				}
			}
			t.dragStarted = false;
			t.pressed = null;
			t.dragged = null;
		}
	}
}
