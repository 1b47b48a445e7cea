// Stand-in for the game maker's HUD text variant (namespace TT): TRoot marks the object the floating unit texts go
// under and holds their fonts; TText keeps each added text (with font and size) until its time plus a fade has passed.
// (TFollowTarget of the same variant is global, in stubs/Plugins/HUDText.)
using System.Collections.Generic;
using UnityEngine;

namespace TT
{
    public class TRoot : MonoBehaviour
    {
        public static GameObject go;

        public UIFont GFont;
        public UIFont RFont;
        public UIFont TFont;

        void Awake()
        {
            go = gameObject;
        }

        void OnDestroy()
        {
            if (go == gameObject) go = null;
        }
    }

    public class TText : MonoBehaviour
    {
        const float FadeTime = 1f;

        internal sealed class Entry
        {
            public string text;
            public UIFont font;
            public int size;
            public float until;
        }

        public Transform target;
        internal readonly List<Entry> entries = new List<Entry>();

        public void Add(object obj, UIFont font, int size, float duration)
        {
            Entry e = new Entry();
            e.text = obj != null ? obj.ToString() : "";
            e.font = font;
            e.size = size;
            e.until = Time.time + duration + FadeTime;
            entries.Add(e);
        }

        void Update()
        {
            entries.RemoveAll(e => Time.time >= e.until);
        }
    }
}
