// Stand-in for the HUDText plug-in (floating numbers and messages): HUDText keeps each added entry until its stay time
// plus a fade has passed on the game clock (`screen` lists the live ones); HUDRoot names the object HUD texts are put under; TFollowTarget (from the
// game maker's variant in namespace TT, declared globally because useHUD.cs uses it without the namespace) keeps its
// object over a world target as seen by the camera that draws the object's layer.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class HUDText : MonoBehaviour
{
    const float FadeTime = 3f;

    internal sealed class Entry
    {
        public string text;
        public Color color;
        public float until;
    }

    internal readonly List<Entry> entries = new List<Entry>();

    public IEnumerable<string> texts => entries.Select(e => e.text);

    public void Add(object obj, Color c, float stayDuration)
    {
        entries.Add(new Entry { text = obj != null ? obj.ToString() : "", color = c, until = Time.time + stayDuration + FadeTime });
    }

    void Update()
    {
        entries.RemoveAll(e => Time.time >= e.until);
    }
}

public class HUDRoot : MonoBehaviour
{
    public static GameObject go;

    void Awake() => go = gameObject;

    void OnDestroy()
    {
        if (go == gameObject) go = null;
    }
}

public class TFollowTarget : MonoBehaviour
{
    public Transform target;
    public Vector3 offset;

    void LateUpdate()
    {
        Camera world = Camera.main, ui = null;
        foreach (Camera c in Camera.allCameras)
            if ((c.cullingMask & (1 << gameObject.layer)) != 0) { ui = c; break; }
        if (target == null || world == null || ui == null) return;
        Vector3 v = world.WorldToViewportPoint(target.position + offset);
        Vector3 p = ui.ViewportToWorldPoint(new Vector3(v.x, v.y, 0f));
        transform.position = new Vector3(p.x, p.y, transform.position.z);
    }
}
