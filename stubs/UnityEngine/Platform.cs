// Stand-in for UnityEngine's player services: Time, Screen, Input, Debug, Application, PlayerPrefs, Handheld, SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.Json;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime { get; internal set; }
        public static float unscaledDeltaTime { get; internal set; }
        public static float fixedDeltaTime { get; internal set; }
        public static float time { get; internal set; }
        public static float unscaledTime { get; internal set; }
        public static float timeSinceLevelLoad { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here. In Unity, Screen.width and height give the current screen or
        /// window size in pixels.
        /// </summary>
        public static int width { get { return 1080; } }
        public static int height { get { return 1920; } }
    }

    public enum KeyCode { None = 0, Space = 32, Q = 113 }

    public static class Input
    {
        internal static readonly HashSet<KeyCode> s_Up = new HashSet<KeyCode>(), s_Next = new HashSet<KeyCode>();
        public static bool GetKeyUp(KeyCode key) { return s_Up.Contains(key); }
    }

    public static class Debug
    {
        public static void Log(object message) { StandInPlayer.Log(message == null ? "Null" : message.ToString()); }
        /// <summary>
        /// Logged with no warning mark here, while Unity logs it as a warning.
        /// </summary>
        public static void LogWarning(object message) { Log(message); }
        public static void LogError(object message) { StandInPlayer.Log("ERROR: " + message); }
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>
        /// Always the relative folder ./save here, while Unity gives a fixed folder for each
        /// platform and application.
        /// </summary>
        public static string persistentDataPath { get { return "./save"; } }
        public static NetworkReachability internetReachability { get; internal set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class Handheld
    {
        public static void Vibrate() { Debug.Log("Handheld.Vibrate"); }
    }

    // Kept in persistentDataPath/prefs.json, written on each change; a value has one type (i or s).
    public static class PlayerPrefs
    {
        static Dictionary<string, string[]> s_Data;

        static Dictionary<string, string[]> Data
        {
            get
            {
                if (s_Data != null) return s_Data;
                try { s_Data = JsonSerializer.Deserialize<Dictionary<string, string[]>>(File.ReadAllText(FilePath)); }
                catch (Exception) { }
                return s_Data ?? (s_Data = new Dictionary<string, string[]>());
            }
        }

        static string FilePath { get { return Path.Combine(Application.persistentDataPath, "prefs.json"); } }

        static string Get(string key, string type) { string[] v; return Data.TryGetValue(key, out v) && v[0] == type ? v[1] : null; }
        /// <summary>
        /// Each set writes the file at once here, while Unity keeps changes in memory until Save or
        /// a normal quit.
        /// </summary>
        static void Set(string key, string type, string value) { Data[key] = new[] { type, value }; Save(); }

        public static int GetInt(string key, int defaultValue = 0) { var v = Get(key, "i"); return v == null ? defaultValue : int.Parse(v, CultureInfo.InvariantCulture); }
        public static string GetString(string key, string defaultValue = "") { return Get(key, "s") ?? defaultValue; }
        public static void SetInt(string key, int value) { Set(key, "i", value.ToString(CultureInfo.InvariantCulture)); }
        public static void SetString(string key, string value) { Set(key, "s", value ?? ""); }
        public static bool HasKey(string key) { return Data.ContainsKey(key); }
        public static void DeleteAll() { Data.Clear(); Save(); }

        public static void Save()
        {
            Directory.CreateDirectory(Application.persistentDataPath);
            File.WriteAllText(FilePath, JsonSerializer.Serialize(Data));
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        // The scene is built by the host's registered builder at the start of the next frame.
        public static void LoadScene(string sceneName) { StandInPlayer.s_PendingScene = sceneName; }
    }
}
