// Stand-in for the FingerGestures plug-in: the fingers on the screen, read once per frame from the engine's touch
// (the `touch`/`down`/`move`/`up` verbs) or from the typed commands `drag x1 y1 x2 y2 [frames]`, `pinch x y delta [frames]`
// and `tap x y`, which play their finger positions one step per frame, one command after another.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.StandIn;

public class FingerGestures
{
    public enum SwipeDirection
    {
        None = 0, Right = 1, Left = 2, Up = 4, Down = 8,
        UpperLeftDiagonal = 16, UpperRightDiagonal = 32, LowerRightDiagonal = 64, LowerLeftDiagonal = 128
    }

    public delegate bool GlobalTouchFilterDelegate(int fingerIndex, Vector2 position);

    /// <summary>Asked when a finger goes down; a finger it refuses is ignored until it lifts.</summary>
    public static GlobalTouchFilterDelegate GlobalTouchFilter;

    public sealed class Finger
    {
        public int Index;
        public Vector2 Position, StartPosition;
        internal bool Filtered, Multi;
    }

    // Pixels a finger may move and still tap; a drag starts beyond it.
    internal const float MoveTolerance = 8f;

    static readonly Queue<Vector2[]> s_Script = new Queue<Vector2[]>();
    static readonly List<Finger> s_Down = new List<Finger>();
    static readonly List<Finger> s_Released = new List<Finger>();
    static int s_Frame = -1;

    /// <summary>The fingers down this frame (refused ones left out).</summary>
    public static IList<Finger> Touches
    {
        get { Refresh(); return s_Down.Where(f => !f.Filtered).ToList(); }
    }

    internal static IList<Finger> Released
    {
        get { Refresh(); return s_Released; }
    }

    public static SwipeDirection GetSwipeDirection(Vector2 dir)
    {
        if (dir.sqrMagnitude <= 0f) return SwipeDirection.None;
        float a = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
        int sector = Mathf.RoundToInt((a + 360f) % 360f / 45f) % 8;
        switch (sector)
        {
            case 0: return SwipeDirection.Right;
            case 1: return SwipeDirection.UpperRightDiagonal;
            case 2: return SwipeDirection.Up;
            case 3: return SwipeDirection.UpperLeftDiagonal;
            case 4: return SwipeDirection.Left;
            case 5: return SwipeDirection.LowerLeftDiagonal;
            case 6: return SwipeDirection.Down;
            default: return SwipeDirection.LowerRightDiagonal;
        }
    }

    internal static GameObject PickObject(Vector2 screenPos)
    {
        Camera cam = Camera.main;
        if (cam == null) return null;
        RaycastHit hit;
        return Physics.Raycast(cam.ScreenPointToRay(screenPos), out hit) ? hit.collider.gameObject : null;
    }

    static void Refresh()
    {
        if (s_Frame == Time.frameCount) return;
        s_Frame = Time.frameCount;
        Vector2[] now;
        // Only the first engine touch is read, and the mouse never is, so outside typed commands
        // at most one finger is ever down and a pinch can come only from the pinch command. The
        // FingerGestures plug-in tracks every touch and, on desktop, drives a finger from the
        // mouse.
        if (s_Script.Count > 0) now = s_Script.Dequeue();
        else if (Input.touchCount > 0 && Input.GetTouch(0).phase != TouchPhase.Ended && Input.GetTouch(0).phase != TouchPhase.Canceled)
            now = new[] { Input.GetTouch(0).position };
        else now = new Vector2[0];

        s_Released.Clear();
        foreach (Finger f in s_Down.ToArray())
            if (f.Index >= now.Length)
            {
                s_Down.Remove(f);
                s_Released.Add(f);
            }
        for (int i = 0; i < now.Length; i++)
        {
            Finger f = s_Down.Find(x => x.Index == i);
            if (f == null)
            {
                f = new Finger { Index = i, StartPosition = now[i] };
                f.Filtered = GlobalTouchFilter != null && !GlobalTouchFilter(i, now[i]);
                s_Down.Add(f);
            }
            f.Position = now[i];
        }
        if (s_Down.Count > 1) foreach (Finger f in s_Down) f.Multi = true;
    }

    // ---- typed commands ----

#pragma warning disable CA2255 // registered when the assembly loads, before any recognizer exists
    [ModuleInitializer]
    internal static void RegisterCommands()
    {
        Engine.RegisterCommand("drag", a =>
        {
            Vector2 from = new Vector2(F(a[0]), F(a[1])), to = new Vector2(F(a[2]), F(a[3]));
            int n = a.Length > 4 ? int.Parse(a[4], CultureInfo.InvariantCulture) : 10;
            s_Script.Enqueue(new[] { from });
            for (int k = 1; k <= n; k++) s_Script.Enqueue(new[] { Vector2.Lerp(from, to, k / (float)n) });
            s_Script.Enqueue(new Vector2[0]);
        });
        Engine.RegisterCommand("pinch", a =>
        {
            Vector2 c = new Vector2(F(a[0]), F(a[1]));
            float delta = F(a[2]), gap = Mathf.Max(100f, 100f - delta);
            int n = a.Length > 3 ? int.Parse(a[3], CultureInfo.InvariantCulture) : 10;
            for (int k = 0; k <= n; k++)
            {
                float g = gap + delta * k / n;
                s_Script.Enqueue(new[] { c - new Vector2(g / 2f, 0f), c + new Vector2(g / 2f, 0f) });
            }
            s_Script.Enqueue(new Vector2[0]);
        });
        Engine.RegisterCommand("tap", a =>
        {
            s_Script.Enqueue(new[] { new Vector2(F(a[0]), F(a[1])) });
            s_Script.Enqueue(new Vector2[0]);
        });
    }

    static float F(string s) => float.Parse(s, CultureInfo.InvariantCulture);
}

public static class FingerGesturesExtensions
{
    /// <summary>Screen pixels to centimetres at the screen's dpi.</summary>
    public static float Centimeters(this float pixels) => pixels * 2.54f / (Screen.dpi > 0f ? Screen.dpi : 160f);
}

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class Gesture
{
    public Vector2 Position;
    public Vector2 StartPosition;
    /// <summary>The object under the start of the gesture (a ray from the main camera).</summary>
    public GameObject Selection;
}

public class ContinuousGesture : Gesture
{
    public ContinuousGesturePhase Phase;
}

public class TapGesture : Gesture { }

public class DragGesture : ContinuousGesture
{
    public Vector2 DeltaMove;
}

public class PinchGesture : ContinuousGesture
{
    public float Delta;
    public float Gap;
}

/// <summary>A recognizer raises OnGesture and sends its message (e.g. OnDrag(DragGesture)) to its own object.</summary>
public abstract class GestureRecognizer<T> : MonoBehaviour where T : Gesture, new()
{
    public event Action<T> OnGesture;

    protected readonly T m_Gesture = new T();

    protected abstract string MessageName { get; }

    /// <summary>
    /// The message name and the receiving object are fixed here, and the message is always sent.
    /// The FingerGestures recognizers let UseSendMessage, EventMessageName and EventMessageTarget
    /// turn the message off or change its name and target.
    /// </summary>
    protected void Raise(T gesture)
    {
        if (OnGesture != null) OnGesture(gesture);
        SendMessage(MessageName, gesture, SendMessageOptions.DontRequireReceiver);
    }
}

public class DragRecognizer : GestureRecognizer<DragGesture>
{
    FingerGestures.Finger m_Finger;

    protected override string MessageName => "OnDrag";

    void Update()
    {
        IList<FingerGestures.Finger> fingers = FingerGestures.Touches;
        DragGesture g = m_Gesture;
        if (m_Finger == null)
        {
            if (fingers.Count != 1 || (fingers[0].Position - fingers[0].StartPosition).magnitude <= FingerGestures.MoveTolerance) return;
            m_Finger = fingers[0];
            g.StartPosition = m_Finger.StartPosition;
            g.Selection = FingerGestures.PickObject(g.StartPosition);
            g.Position = m_Finger.Position;
            g.DeltaMove = g.Position - g.StartPosition;
            g.Phase = ContinuousGesturePhase.Started;
        }
        else if (fingers.Count == 1 && fingers[0] == m_Finger)
        {
            Vector2 d = m_Finger.Position - g.Position;
            g.DeltaMove = d;
            if (d.sqrMagnitude <= 0f) return;
            g.Position = m_Finger.Position;
            g.Phase = ContinuousGesturePhase.Updated;
        }
        else
        {
            m_Finger = null;
            g.DeltaMove = Vector2.zero;
            g.Phase = ContinuousGesturePhase.Ended;
        }
        Raise(g);
    }
}

public class PinchRecognizer : GestureRecognizer<PinchGesture>
{
    FingerGestures.Finger m_A, m_B;

    protected override string MessageName => "OnPinch";

    void Update()
    {
        IList<FingerGestures.Finger> fingers = FingerGestures.Touches;
        PinchGesture g = m_Gesture;
        if (m_A == null)
        {
            if (fingers.Count != 2) return;
            float start = Vector2.Distance(fingers[0].StartPosition, fingers[1].StartPosition);
            float gap = Vector2.Distance(fingers[0].Position, fingers[1].Position);
            if (gap == start) return;
            m_A = fingers[0];
            m_B = fingers[1];
            g.StartPosition = (m_A.StartPosition + m_B.StartPosition) / 2f;
            g.Selection = FingerGestures.PickObject(g.StartPosition);
            g.Delta = gap - start;
            g.Phase = ContinuousGesturePhase.Started;
        }
        else if (fingers.Count == 2 && fingers.Contains(m_A) && fingers.Contains(m_B))
        {
            float gap = Vector2.Distance(m_A.Position, m_B.Position);
            if (gap == g.Gap) return;
            g.Delta = gap - g.Gap;
            g.Phase = ContinuousGesturePhase.Updated;
        }
        else
        {
            m_A = m_B = null;
            g.Delta = 0f;
            g.Phase = ContinuousGesturePhase.Ended;
            Raise(g);
            return;
        }
        g.Gap = Vector2.Distance(m_A.Position, m_B.Position);
        g.Position = (m_A.Position + m_B.Position) / 2f;
        Raise(g);
    }
}

public class TapRecognizer : GestureRecognizer<TapGesture>
{
    protected override string MessageName => "OnTap";

    void Update()
    {
        foreach (FingerGestures.Finger f in FingerGestures.Released)
        {
            if (f.Filtered || f.Multi || (f.Position - f.StartPosition).magnitude > FingerGestures.MoveTolerance) continue;
            var g = new TapGesture { Position = f.Position, StartPosition = f.StartPosition, Selection = FingerGestures.PickObject(f.Position) };
            Raise(g);
        }
    }
}
