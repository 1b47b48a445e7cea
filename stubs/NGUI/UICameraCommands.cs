// Stand-in for NGUI's UICamera, part 2: the typed device commands by which a player drives the UI in this port
// (click, press, release, drag, input, toggle) and `screen`, which lists the active UI as a player sees it.
// Objects are named by hierarchy path ("Root/Panel/Button"), a path's tail, or a unique name; "(Clone)" may be
// left out, and "#n" picks the n-th of several matches.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

public partial class UICamera
{
	static bool mCommandsRegistered;

	/// <summary>
	/// Real NGUI's UICamera registers no console commands, so the ones below exist only in this
	/// stub; UIRoot.Awake calls this for every root, and the flag makes every call after the first
	/// do nothing.
	/// </summary>
	internal static void RegisterCommands()
	{
		if (mCommandsRegistered) return;
		mCommandsRegistered = true;
		Engine.RegisterCommand("click", delegate(string[] a)
		{
			GameObject go = Clickable(Find(a, 1, "click <path>"));
			Press(go);
			Release(go);
			Report("clicked", go);
		});
		Engine.RegisterCommand("press", delegate(string[] a)
		{
			GameObject go = Clickable(Find(a, 1, "press <path>"));
			Press(go);
			Report("pressed", go);
		});
		Engine.RegisterCommand("release", delegate(string[] a)
		{
			if (mTouch.pressed == null) throw new InvalidOperationException("nothing is pressed (use: press <path>)");
			GameObject go = a.Length > 0 ? Clickable(Find(a, 1, "release [<path>]")) : mTouch.pressed;
			Release(go);
			Report("released", go);
		});
		Engine.RegisterCommand("slide", delegate(string[] a)
		{
			GameObject go = Clickable(Find(a, 3, "slide <path> <dx> <dy>"));
			Vector2 d = new Vector2(Number(a[1]), Number(a[2]));
			Press(go);
			Drag(d);
			Release(go);
			Report("dragged", go);
		});
		Engine.RegisterCommand("input", delegate(string[] a)
		{
			GameObject go = Find(a, 2, "input <path> <text>");
			UIInput input = go.GetComponent<UIInput>() ?? go.GetComponentInChildren<UIInput>();
			if (input == null) throw new InvalidOperationException("'" + PathOf(go) + "' has no UIInput");
			input.value = string.Join(" ", a, 1, a.Length - 1);
			input.Submit();
			Report("typed \"" + input.value + "\" into", input.gameObject);
		});
		Engine.RegisterCommand("toggle", delegate(string[] a)
		{
			GameObject go = Find(a, 1, "toggle <path>");
			UIToggle toggle = go.GetComponent<UIToggle>() ?? go.GetComponentInChildren<UIToggle>();
			if (toggle == null) throw new InvalidOperationException("'" + PathOf(go) + "' has no UIToggle");
			GameObject target = Clickable(toggle.gameObject);
			Press(target);
			Release(target);
			Report("toggled (now " + (toggle.value ? "on" : "off") + ")", toggle.gameObject);
		});
		Engine.RegisterCommand("screen", delegate(string[] a) { Console.Out.Write(ScreenText()); });
	}

	static void Report(string what, GameObject go)
	{
		Console.Out.WriteLine("[UI] " + what + " " + PathOf(go));
	}

	static float Number(string s)
	{
		float f;
		if (!float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out f)) throw new ArgumentException("'" + s + "' is not a number");
		return f;
	}

	// ---- delivery (the same touch logic as the device's touch) ----

	static void Begin(GameObject go)
	{
		mTouch.current = go;
		hoveredObject = go;
		Camera cam = NGUITools.FindCameraForLayer(go.layer);
		currentCamera = cam;
		if (cam != null)
		{
			UIWidget w = go.GetComponent<UIWidget>();
			Vector3 center = go.transform.position;
			if (w != null)
			{
				Vector3[] c = w.worldCorners;
				center = (c[0] + c[2]) * 0.5f;
			}
			mTouch.pos = cam.WorldToScreenPoint(center);
		}
		mTouch.delta = Vector2.zero;
		currentTouch = mTouch;
	}

	static void Press(GameObject go)
	{
		Begin(go);
		ProcessTouch(true, false, 0f, 0f);
		currentTouch = null;
	}

	static void Release(GameObject go)
	{
		Begin(go);
		ProcessTouch(false, true, 0f, 0f);
		currentTouch = null;
	}

	// Moves the held touch by d, starting a drag however short d is.
	static void Drag(Vector2 d)
	{
		MouseOrTouch t = mTouch;
		currentTouch = t;
		t.pos += d;
		t.delta = d;
		ProcessTouch(false, false, 0f, 0f);
		currentTouch = null;
	}

	// ---- finding objects ----

	// A player's tap lands on a collider: a target without one is taken through the nearest parent that has one.
	static GameObject Clickable(GameObject go)
	{
		for (Transform t = go.transform; t != null; t = t.parent)
		{
			Collider col = t.GetComponent<Collider>();
			if (col == null) continue;
			if (!col.enabled) throw new InvalidOperationException("'" + PathOf(t.gameObject) + "' is disabled (its collider is off)");
			if (t.gameObject != go) Console.Out.WriteLine("[UI] '" + go.name + "' takes no touches; using '" + PathOf(t.gameObject) + "'");
			return t.gameObject;
		}
		Console.Out.WriteLine("[UI] warning: '" + PathOf(go) + "' has no collider, so a real touch would not reach it");
		return go;
	}

	static GameObject Find(string[] args, int count, string usage)
	{
		if (args.Length < count) throw new ArgumentException("usage: " + usage);
		string path = args[0].Trim('/');
		int pick = 0;
		int hash = path.LastIndexOf('#');
		if (hash > 0 && int.TryParse(path.Substring(hash + 1), out pick)) path = path.Substring(0, hash);
		else pick = 0;
		string[] parts = path.Split('/');
		List<GameObject> matches = new List<GameObject>();
		foreach (Transform root in Roots())
			Collect(root, parts, matches);
		if (matches.Count == 0)
		{
			StringBuilder sb = new StringBuilder("no active object matches '" + args[0] + "'");
			string last = parts[parts.Length - 1].ToLowerInvariant();
			List<string> near = new List<string>();
			foreach (Transform root in Roots())
				foreach (Transform t in root.GetComponentsInChildren<Transform>())
					if (near.Count < 8 && t.name.ToLowerInvariant().Contains(last)) near.Add(PathOf(t.gameObject));
			if (near.Count > 0) sb.Append("; similar: ").Append(string.Join(", ", near.ToArray()));
			else sb.Append(" (the command `screen` lists the UI)");
			throw new ArgumentException(sb.ToString());
		}
		if (pick > 0)
		{
			if (pick > matches.Count) throw new ArgumentException("'" + path + "' has only " + matches.Count + " matches");
			return matches[pick - 1];
		}
		if (matches.Count > 1)
		{
			StringBuilder sb = new StringBuilder("'" + args[0] + "' matches " + matches.Count + " objects; name one by a longer path or #n:");
			for (int i = 0; i < matches.Count && i < 10; ++i) sb.Append(" #").Append(i + 1).Append(' ').Append(PathOf(matches[i]));
			throw new ArgumentException(sb.ToString());
		}
		return matches[0];
	}

	// Active top-level objects, in creation order.
	static List<Transform> Roots()
	{
		List<Transform> roots = new List<Transform>();
		foreach (Transform t in FindObjectsOfType<Transform>())
			if (t.parent == null) roots.Add(t);
		return roots;
	}

	// Depth-first over active objects: those whose path ends with the given parts.
	static void Collect(Transform t, string[] parts, List<GameObject> matches)
	{
		if (!t.gameObject.activeInHierarchy) return;
		Transform p = t;
		bool ok = true;
		for (int i = parts.Length - 1; i >= 0 && ok; --i, p = p?.parent)
			ok = p != null && SameName(p.name, parts[i]);
		if (ok) matches.Add(t.gameObject);
		for (int i = 0; i < t.childCount; ++i) Collect(t.GetChild(i), parts, matches);
	}

	static bool SameName(string name, string part)
	{
		return name == part || (name.EndsWith("(Clone)") && name.Substring(0, name.Length - 7) == part);
	}

	static string PathOf(GameObject go)
	{
		string path = go.name;
		for (Transform t = go.transform.parent; t != null; t = t.parent) path = t.name + "/" + path;
		return path;
	}

	// ---- screen ----

	// One line per active object under each UI root, indented by depth, with what it shows (a floating text's live texts too).
	static string ScreenText()
	{
		StringBuilder sb = new StringBuilder();
		if (UIRoot.list.Count == 0) sb.AppendLine("(no UI root is active)");
		foreach (UIRoot root in UIRoot.list.ToArray()) Describe(root.transform, 0, sb);
		return sb.ToString();
	}

	static void Quote(string text, StringBuilder sb)
	{
		sb.Append(" \"").Append(text.Replace("\n", "\\n")).Append('"');
	}

	static void Describe(Transform t, int depth, StringBuilder sb)
	{
		GameObject go = t.gameObject;
		if (!go.activeInHierarchy) return;
		sb.Append(' ', depth * 2).Append(go.name);
		UILabel label = go.GetComponent<UILabel>();
		if (label != null) Quote(label.text, sb);
		HUDText hud = go.GetComponent<HUDText>();
		if (hud != null) foreach (string text in hud.texts) Quote(text, sb);
		TT.TText tt = go.GetComponent<TT.TText>();
		if (tt != null) foreach (TT.TText.Entry e in tt.entries) Quote(e.text, sb);
		UISprite sprite = go.GetComponent<UISprite>();
		if (sprite != null && sprite.spriteName.Length > 0) sb.Append(" <").Append(sprite.spriteName).Append('>');
		UIButton button = go.GetComponent<UIButton>();
		Collider col = go.GetComponent<Collider>();
		if (button != null || col != null) sb.Append(button != null && !button.isEnabled || col != null && !col.enabled ? " [button, disabled]" : " [button]");
		UIToggle toggle = go.GetComponent<UIToggle>();
		if (toggle != null) sb.Append(toggle.value ? " [on]" : " [off]");
		UIInput input = go.GetComponent<UIInput>();
		if (input != null) sb.Append(" [input \"").Append(input.value).Append("\"]");
		UIProgressBar bar = go.GetComponent<UIProgressBar>();
		if (bar != null) sb.Append(" [").Append(bar.value.ToString("0.##", CultureInfo.InvariantCulture)).Append(']');
		UIWidget w = go.GetComponent<UIWidget>();
		if (w != null && w.finalAlpha < 0.001f) sb.Append(" (invisible)");
		sb.AppendLine();
		for (int i = 0; i < t.childCount; ++i) Describe(t.GetChild(i), depth + 1, sb);
	}
}
