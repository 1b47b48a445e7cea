// Stand-in for Unity's player loop: the host calls Engine.Frame() (or RunFrames / RunUntil) and feeds device
// command lines to Engine.Command(); everything runs on the virtual clock of UnityEngine.Time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine.StandIn
{
    /// <summary>
    /// Each Frame advances the virtual clock and runs at most one queued device command. It then
    /// runs Start, the FixedUpdate catch-up loop, Update, Invokes, coroutines, animation and
    /// LateUpdate, and finally the deferred destroys and any pending level load. Key and touch
    /// commands hold the next frame for their release, and wait skips frames.
    /// </summary>
    public static class Engine
    {
        static readonly Queue<string> s_Commands = new Queue<string>();
        static readonly Dictionary<string, Action<string[]>> s_Handlers = new Dictionary<string, Action<string[]>>(StringComparer.OrdinalIgnoreCase);
        static int s_WaitFrames;
        static string s_ResourcesRoot, s_PersistentDataPath, s_PendingLevel;
        static AsyncOperation s_PendingLevelOp;

        /// <summary>Unscaled seconds one frame advances the clock by.</summary>
        public static float FrameStep { get; set; } = 1f / 30f;
        public static RuntimePlatform Platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool QuitRequested { get; set; }

        /// <summary>Called with the level name after a level's old objects are gone; the host builds the scene there.</summary>
        public static Action<string> LoadLevelHandler { get; set; }

        /// <summary>Level names by build index (Application.LoadLevel(int), loadedLevel); unknown names are appended.</summary>
        public static List<string> Levels { get; } = new List<string>();

        public static string ResourcesRoot
        {
            get => s_ResourcesRoot ??= FindResourcesRoot();
            set { s_ResourcesRoot = value; Resources.ClearCache(); }
        }

        public static string PersistentDataPath
        {
            get => s_PersistentDataPath ??= Path.Combine(Path.GetTempPath(), "GameClient", "persistent");
            set { s_PersistentDataPath = value; PlayerPrefs.Forget(); }
        }

        static string FindResourcesRoot()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
                for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
                {
                    string p = Path.Combine(d.FullName, "Resources");
                    if (Directory.Exists(p)) return p;
                }
            return Path.Combine(Directory.GetCurrentDirectory(), "Resources");
        }

        // ---- frames ----

        // A frame in the engine's order: the clock, input (the device's command), Update, coroutines, LateUpdate,
        // then a requested scene load; a coroutine started by the input resumes on a later frame.
        public static void Frame()
        {
            float step = Mathf.Min(FrameStep, Time.maximumDeltaTime);
            Time.frameCount++;
            Time.s_UnscaledDelta = FrameStep;
            Time.s_Unscaled += FrameStep;
            Time.s_Delta = step * Time.timeScale;
            Time.s_Time += Time.s_Delta;
            Input.BeginFrame();
            RunCommands();

            RunStarts();
            while (Time.timeScale > 0f && Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + 1E-5f)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixed = true;
                try
                {
                    CallAll("FixedUpdate");
                    Scheduler.Run(Phase.Fixed);
                }
                finally { Time.s_InFixed = false; }
            }
            RunStarts();
            CallAll("Update");
            Scheduler.RunInvokes();
            Scheduler.Run(Phase.Update);
            Animator.TickAll(Time.s_Delta);
            CallAll("LateUpdate");
            Scheduler.Run(Phase.EndOfFrame);
            World.RunDestroys();
            World.Compact();
            if (s_PendingLevel != null) LoadLevelNow();
        }

        public static void RunFrames(int n)
        {
            for (int i = 0; i < n; i++) Frame();
        }

        /// <summary>Runs frames until cond() holds (checked before each frame); false if maxFrames passed first.</summary>
        public static bool RunUntil(Func<bool> cond, int maxFrames)
        {
            for (int i = 0; i < maxFrames; i++)
            {
                if (cond()) return true;
                Frame();
            }
            return cond();
        }

        static void RunStarts()
        {
            foreach (MonoBehaviour mb in World.Behaviours())
            {
                if (mb.m_Started || !mb.m_Awoken || !mb.isActiveAndEnabled || mb.m_Destroyed) continue;
                mb.m_Started = true;
                if (Messages.Call(mb, "Start", null, false) is System.Collections.IEnumerator e && !mb.m_Destroyed && mb.gameObject.activeInHierarchy)
                    Scheduler.Start(mb, e);
            }
        }

        static void CallAll(string message)
        {
            foreach (MonoBehaviour mb in World.Behaviours())
                if (mb.m_Started && !mb.m_Destroyed && mb.isActiveAndEnabled && Messages.Has(mb, message))
                    Messages.Call(mb, message, null, false);
        }

        /// <summary>Sends OnApplicationPause(paused) to every active script.</summary>
        public static void Pause(bool paused) => Broadcast("OnApplicationPause", paused);

        /// <summary>Sends OnApplicationQuit to every active script and sets QuitRequested.</summary>
        public static void Quit()
        {
            Broadcast("OnApplicationQuit", null);
            QuitRequested = true;
        }

        static void Broadcast(string message, object arg)
        {
            foreach (MonoBehaviour mb in World.Behaviours())
                if (!mb.m_Destroyed && mb.gameObject.activeInHierarchy && Messages.Has(mb, message))
                    Messages.Call(mb, message, arg, true);
        }

        // ---- levels ----

        internal static void RequestLevel(string name, AsyncOperation op)
        {
            s_PendingLevel = name;
            s_PendingLevelOp = op;
        }

        static void LoadLevelNow()
        {
            string name = s_PendingLevel;
            AsyncOperation op = s_PendingLevelOp;
            s_PendingLevel = null;
            s_PendingLevelOp = null;
            World.DestroyScene(true);
            // A name not yet listed is appended and loaded through the handler, whereas Unity
            // refuses to load a level that is not in the build settings and logs an error.
            if (!Levels.Contains(name)) Levels.Add(name);
            Application.s_LoadedLevelName = name;
            Application.s_LoadedLevel = Levels.IndexOf(name);
            Time.s_LevelLoadTime = Time.s_Time;
            LoadLevelHandler?.Invoke(name);
            Broadcast("OnLevelWasLoaded", Application.s_LoadedLevel);
            if (op != null) op.m_Done = true;
        }

        // ---- device commands ----

        /// <summary>Queues one command line (thread-safe); it runs at the start of a later frame.</summary>
        public static void Command(string line)
        {
            if (string.IsNullOrWhiteSpace(line)) return;
            lock (s_Commands) s_Commands.Enqueue(line.Trim());
        }

        public static void RegisterCommand(string verb, Action<string[]> handler) => s_Handlers[verb] = handler;

        public static int PendingCommands { get { lock (s_Commands) return s_Commands.Count + s_WaitFrames; } }

        // One command per frame; "touch" and "key" also take the following frame (the release).
        static void RunCommands()
        {
            if (s_WaitFrames > 0) { s_WaitFrames--; return; }
            string line;
            lock (s_Commands)
            {
                if (s_Commands.Count == 0) return;
                line = s_Commands.Dequeue();
            }
            string[] words = Regex.Matches(line, "\"([^\"]*)\"|(\\S+)").Select(m => m.Groups[1].Success ? m.Groups[1].Value : m.Value).ToArray();
            string verb = words[0];
            string[] args = words.Skip(1).ToArray();
            try
            {
                switch (verb.ToLowerInvariant())
                {
                    case "key":
                        Input.TapKey(Input.KeyFromName(args[0]));
                        s_WaitFrames = 1;
                        break;
                    case "touch":
                        Input.BeginTouch(Point(args));
                        Input.s_ReleaseNext = true;
                        s_WaitFrames = 1;
                        break;
                    case "mouse": Input.s_Mouse = Point(args); break;
                    case "down": Input.BeginTouch(Point(args)); break;
                    case "move": Input.MoveTouch(Point(args)); break;
                    case "up": Input.EndTouch(); break;
                    case "wait": s_WaitFrames = Math.Max(0, int.Parse(args[0]) - 1); break;
                    case "quit": Application.Quit(); break;
                    case "background": Pause(true); break;
                    case "foreground": Pause(false); break;
                    default:
                        if (s_Handlers.TryGetValue(verb, out Action<string[]> h)) h(args);
                        else Console.Error.WriteLine("[Error] unknown command: " + line);
                        break;
                }
            }
            catch (Exception e)
            {
                Console.Error.WriteLine("[Error] command '" + line + "' failed: " + e.Message);
            }
        }

        static Vector2 Point(string[] a)
            => new Vector2(float.Parse(a[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture));

        /// <summary>Destroys every object and clears clock, input, commands and caches (for tests).</summary>
        public static void Reset()
        {
            World.Clear();
            lock (s_Commands) s_Commands.Clear();
            s_WaitFrames = 0;
            s_PendingLevel = null;
            s_PendingLevelOp = null;
            Input.Clear();
            Resources.ClearCache();
            Time.frameCount = 0;
            Time.s_Time = Time.s_Delta = Time.s_Unscaled = Time.s_UnscaledDelta = Time.s_FixedTime = Time.s_LevelLoadTime = 0f;
            Time.timeScale = 1f;
            QuitRequested = false;
            Application.s_LoadedLevelName = "";
            Application.s_LoadedLevel = 0;
        }
    }
}
