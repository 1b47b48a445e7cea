// Typed device commands the host adds to the engine's: `show <path>` prints the object at a hierarchy path (or
// every scene root with `show /`) and everything under it, with label texts, inactive objects marked; `where <path>`
// prints where an object shows on the screen, in any scene.
using System;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.StandIn;

namespace Host;

public static class Commands
{
    public static void Register()
    {
        Engine.RegisterCommand("show", args =>
        {
            string path = args.Length > 0 ? args[0].Trim('/') : "";
            var sb = new StringBuilder();
            if (path.Length == 0)
            {
                foreach (Transform t in UnityEngine.Object.FindObjectsOfType<Transform>().Where(t => t.parent == null))
                    Describe(t, 0, sb);
            }
            else
            {
                GameObject go = GameObject.Find(path) ?? throw new ArgumentException("no object at '" + path + "' (try `show /`)");
                Describe(go.transform, 0, sb);
            }
            Console.Out.Write(sb.ToString());
        });
        // `where <path>`: the screen point (pixels) where the camera that draws an object (the main camera first) shows
        // it, for `touch` / `down`.
        Engine.RegisterCommand("where", args =>
        {
            GameObject go = (args.Length > 0 ? GameObject.Find(args[0]) : null) ?? throw new ArgumentException(args.Length > 0 ? "no active object at " + args[0] : "usage: where <path>");
            Camera cam = new[] { Camera.main }.Concat(Camera.allCameras.Reverse()).FirstOrDefault(c => c != null && (c.cullingMask & (1 << go.layer)) != 0)
                ?? throw new InvalidOperationException("no camera draws " + go.name);
            Vector3 p = cam.WorldToScreenPoint(go.transform.position);
            Console.WriteLine(go.name + " at " + Mathf.RoundToInt(p.x) + " " + Mathf.RoundToInt(p.y));
        });
    }

    private static void Describe(Transform t, int depth, StringBuilder sb)
    {
        sb.Append(' ', depth * 2).Append(t.name);
        if (!t.gameObject.activeSelf) sb.Append(" (inactive)");
        UILabel label = t.GetComponent<UILabel>();
        if (label != null) sb.Append(" \"").Append(label.text?.Replace("\n", "\\n")).Append('"');
        sb.AppendLine();
        for (int i = 0; i < t.childCount; i++)
            Describe(t.GetChild(i), depth + 1, sb);
    }
}
