// Stand-in for Unity's player services: Time (a virtual clock advanced by UnityEngine.StandIn.Engine), Debug (log lines),
// Application, Screen, PlayerPrefs (JSON file in the persistent data folder), SystemInfo, Handheld and Caching.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class Time
    {
        internal static float s_Time, s_Delta, s_Unscaled, s_UnscaledDelta, s_FixedTime, s_LevelLoadTime;
        internal static bool s_InFixed;
        static float s_TimeScale = 1f;

        public static float time => s_InFixed ? s_FixedTime : s_Time;
        public static float deltaTime => s_InFixed ? fixedDeltaTime : s_Delta;
        /// <summary>
        /// Unity smooths this value over recent frames, but this stub returns the last raw frame
        /// delta.
        /// </summary>
        public static float smoothDeltaTime => s_Delta;
        public static float unscaledDeltaTime => s_UnscaledDelta;
        public static float realtimeSinceStartup => s_Unscaled;
        public static float fixedDeltaTime { get; set; } = 0.02f;
        public static float maximumDeltaTime { get; set; } = 1f / 3f;
        public static int frameCount { get; internal set; }
        public static float timeScale
        {
            get => s_TimeScale;
            set => s_TimeScale = Mathf.Max(0f, value);
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.Out.WriteLine("[Log] " + message);
        public static void LogWarning(object message) => Console.Out.WriteLine("[Warn] " + message);
        public static void LogError(object message) => Console.Error.WriteLine("[Error] " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("[Error] " + exception);
    }

    public enum RuntimePlatform
    {
        OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11,
        LinuxPlayer = 13, LinuxEditor = 16, WebGLPlayer = 17
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese,
        Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian,
        Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish,
        Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Application
    {
        internal static string s_LoadedLevelName = "";
        internal static int s_LoadedLevel;

        public static bool isPlaying => true;
        public static RuntimePlatform platform => Engine.Platform;
        /// <summary>
        /// Unity reports the device's actual connection, but this stub is fixed at local-network
        /// reachability.
        /// </summary>
        public static NetworkReachability internetReachability => NetworkReachability.ReachableViaLocalAreaNetwork;
        /// <summary>
        /// Unity reports the operating system's language, but this stub always returns English.
        /// </summary>
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        public static int targetFrameRate { get; set; } = -1;
        public static string persistentDataPath => Engine.PersistentDataPath;
        public static string temporaryCachePath => Path.Combine(Engine.PersistentDataPath, "Cache");
        /// <summary>
        /// In Unity, streamingAssetsPath and dataPath are different folders, but this stub returns
        /// the resources root for both.
        /// </summary>
        public static string streamingAssetsPath => Engine.ResourcesRoot;
        public static string dataPath => Engine.ResourcesRoot;
        public static string loadedLevelName => s_LoadedLevelName;

        public static void LoadLevel(string name) => Engine.RequestLevel(name, null);
        public static AsyncOperation LoadLevelAsync(string name) { var op = new AsyncOperation(); Engine.RequestLevel(name, op); return op; }
        public static void Quit() => Engine.QuitRequested = true;
        /// <summary>
        /// Unlike Unity, this stub only logs the URL and opens nothing.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("OpenURL " + url);
    }

    public static class SleepTimeout
    {
        public const int SystemSetting = -2;
    }

    public static class Screen
    {
        /// <summary>
        /// In Unity, the size follows the actual window or display, but this stub keeps it fixed at
        /// 1280 by 720.
        /// </summary>
        public static int width { get; private set; } = 1280;
        public static int height { get; private set; } = 720;
        public static float dpi { get; set; } = 160f;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, JsonElement> s_Data;

        static string FilePath => Path.Combine(Engine.PersistentDataPath, "PlayerPrefs.json");

        static Dictionary<string, JsonElement> Data
        {
            get
            {
                if (s_Data == null)
                    s_Data = File.Exists(FilePath)
                        ? JsonSerializer.Deserialize<Dictionary<string, JsonElement>>(File.ReadAllText(FilePath))
                        : new Dictionary<string, JsonElement>();
                return s_Data;
            }
        }

        internal static void Forget() => s_Data = null;

        /// <summary>
        /// Every set writes the whole file at once through Save, not only when Save is called or
        /// the player quits.
        /// </summary>
        static void Set(string key, object value) { Data[key] = JsonSerializer.SerializeToElement(value); Save(); }

        public static void SetInt(string key, int value) => Set(key, value);
        public static void SetString(string key, string value) => Set(key, value);
        public static int GetInt(string key, int defaultValue)
            => Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.Number ? (int)e.GetDouble() : defaultValue;
        public static string GetString(string key) => GetString(key, "");
        public static string GetString(string key, string defaultValue)
            => Data.TryGetValue(key, out JsonElement e) && e.ValueKind == JsonValueKind.String ? e.GetString() : defaultValue;
        public static bool HasKey(string key) => Data.ContainsKey(key);
        public static void DeleteKey(string key) { Data.Remove(key); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.PersistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }

    public static class SystemInfo
    {
        public static string deviceUniqueIdentifier
        {
            get
            {
                const string key = "StandIn.deviceUniqueIdentifier";
                // Unity reads this identifier from the device, but this stub makes a random one
                // and keeps it in PlayerPrefs, so deleting that key or the prefs file gives a new
                // one.
                if (!PlayerPrefs.HasKey(key)) PlayerPrefs.SetString(key, Guid.NewGuid().ToString("N"));
                return PlayerPrefs.GetString(key);
            }
        }
    }

    public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
    public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

    public static class Handheld
    {
        public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
        {
            // Unlike Unity, no movie plays; this stub only logs the path and returns true.
            Debug.Log("PlayFullScreenMovie " + path);
            return true;
        }
    }

    public static class Caching
    {
        public static bool CleanCache()
        {
            string dir = Application.temporaryCachePath;
            if (Directory.Exists(dir)) Directory.Delete(dir, true);
            return true;
        }
    }
}
