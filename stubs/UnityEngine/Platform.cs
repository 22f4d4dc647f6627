// Stand-in for the Unity engine's device, time, saved preferences and log (not Unity's code): the
// host sets the device's state each frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using StandIn;

namespace UnityEngine
{
    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
    }

    public enum KeyCode { None, U, Y, Space, Escape }

    public enum SystemLanguage
    {
        Chinese, English, Finnish, French, German, Italian, Japanese, Korean, Portuguese, Russian,
        Spanish, Swedish, ChineseSimplified, ChineseTraditional, Unknown
    }

    public class Gyroscope
    {
        public bool enabled;
        public Vector3 gravity { get { return Device.Gravity; } }
    }

    public static class Input
    {
        static readonly Gyroscope gyroscope = new Gyroscope();

        public static Gyroscope gyro { get { return gyroscope; } }
        public static Vector3 acceleration { get { return Device.Acceleration; } }
        public static int touchCount { get { return Device.Touches.Count; } }
        public static Touch[] touches { get { return Device.Touches.ToArray(); } }
        /// <summary>
        /// Unity reports the mouse pointer here; this stub gives the first touch's position, or
        /// zero when there is no touch.
        /// </summary>
        public static Vector3 mousePosition { get { return Device.Touches.Count > 0 ? (Vector3)Device.Touches[0].position : Vector3.zero; } }

        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= Device.Touches.Count)
                throw new ArgumentException("Index out of bounds.");
            return Device.Touches[index];
        }

        public static bool GetKeyDown(KeyCode key) { return Device.Keys.Contains(key); }
    }

    public static class SystemInfo
    {
        public static bool supportsGyroscope { get { return Device.Gyroscope; } }
        public static bool supportsAccelerometer { get { return Device.Accelerometer; } }
    }

    public static class Time
    {
        /// <summary>
        /// Always one sixtieth of a second here, whatever the frame really took, unlike Unity's
        /// measured time; Time.time likewise counts frames at 60 a second.
        /// </summary>
        public static float deltaTime { get { return 1f / 60f; } }
        public static float smoothDeltaTime { get { return deltaTime; } }
        public static float time { get { return Scene.frame / 60f; } }
    }

    public static class Application
    {
        public static int targetFrameRate = 60;
        public static SystemLanguage systemLanguage { get { return Device.Language; } }
        public static int loadedLevel { get { return Engine.Level; } }

        /// <summary>The new scene replaces this one at the end of the frame.</summary>
        public static void LoadLevel(int index) { Engine.pendingLevel = index; }
        /// <summary>
        /// Prints the address instead of opening it as Unity does.
        /// </summary>
        public static void OpenURL(string url) { Engine.Print("open URL: " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Print(Convert.ToString(message, CultureInfo.InvariantCulture)); }
        /// <summary>
        /// Logged exactly as Log, without the error level that Unity gives it.
        /// </summary>
        public static void LogError(object message) { Log(message); }
    }

    public static class PlayerPrefs
    {
        internal static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);

        public static bool HasKey(string key) { return values.ContainsKey(key); }
        public static void DeleteAll() { values.Clear(); }
        public static void SetInt(string key, int value) { values[key] = value; }
        public static void SetFloat(string key, float value) { values[key] = value; }
        public static void SetString(string key, string value) { values[key] = value; }
        public static int GetInt(string key) { return GetInt(key, 0); }
        public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
        public static float GetFloat(string key) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : 0f; }
        public static string GetString(string key) { return GetString(key, ""); }
        public static string GetString(string key, string defaultValue) { object v; return values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }

        /// <summary>Writes every key to the host's preferences file, one a line: type, key, value.</summary>
        public static void Save()
        {
            if (Engine.PrefsFile == null) return;
            StringBuilder file = new StringBuilder();
            foreach (KeyValuePair<string, object> pair in values)
            {
                string type = pair.Value is int ? "int" : pair.Value is float ? "float" : "string";
                file.Append(type).Append('\t').Append(Escape(pair.Key)).Append('\t')
                    .Append(Escape(Convert.ToString(pair.Value, CultureInfo.InvariantCulture))).Append('\n');
            }
            File.WriteAllText(Engine.PrefsFile, file.ToString());
        }

        internal static void Load(string path)
        {
            values.Clear();
            if (!File.Exists(path)) return;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] parts = line.Split('\t');
                if (parts.Length != 3) continue;
                string key = Unescape(parts[1]), text = Unescape(parts[2]);
                if (parts[0] == "int") values[key] = int.Parse(text, CultureInfo.InvariantCulture);
                else if (parts[0] == "float") values[key] = float.Parse(text, CultureInfo.InvariantCulture);
                else values[key] = text;
            }
        }

        static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n"); }
        static string Unescape(string s)
        {
            StringBuilder b = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] == '\\' && i + 1 < s.Length)
                {
                    char c = s[++i];
                    b.Append(c == 'n' ? '\n' : c == 't' ? '\t' : c);
                }
                else b.Append(s[i]);
            }
            return b.ToString();
        }
    }
}
