// Stand-in for the Unity engine's player loop (not Unity's code): the host's handle on the scene,
// the frame loop, the device and the output. The start and the tests drive the game through it.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace StandIn
{
    public static class Engine
    {
        /// <summary>Everything the game printed since the list was last cleared, one entry a print.</summary>
        public static readonly List<string> Output = new List<string>();
        /// <summary>Exceptions the scripts threw; the engine logs them and goes on, as Unity does.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();
        public static TextWriter Writer = Console.Out;
        /// <summary>Builds scene n, as the scene file would: its objects, components and assets.</summary>
        public static Action<int> BuildScene;
        public static string PrefsFile;
        public static int Level { get; private set; }
        internal static int pendingLevel = -1;

        static readonly List<Action> later = new List<Action>();

        public static void Print(string line)
        {
            Output.Add(line);
            if (Writer != null)
                Writer.WriteLine(line);
        }

        internal static void Error(Exception e)
        {
            Errors.Add(e);
            string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
            Print(e.GetType().Name + ": " + e.Message + " " + where);
        }

        /// <summary>Runs the action at the start of the next frame, as an answer from a service.</summary>
        public static void Later(Action action) { later.Add(action); }

        internal static void RunLater()
        {
            Action[] now = later.ToArray();
            later.Clear();
            foreach (Action action in now)
            {
                try { action(); }
                catch (Exception e) { Error(e); }
            }
        }

        public static void LoadPrefs(string path)
        {
            PrefsFile = path;
            PlayerPrefs.Load(path);
        }

        public static IEnumerable<KeyValuePair<string, object>> Prefs { get { return PlayerPrefs.values; } }

        public static void Seed(int seed) { UnityEngine.Random.generator = new System.Random(seed); }

        /// <summary>What Resources.Load returns for this name.</summary>
        public static void Register(string name, UnityEngine.Object asset) { Resources.registered[name] = asset; }

        /// <summary>Takes a built hierarchy out of the scene as a prefab: no messages, not found, copied by Instantiate.</summary>
        public static T Asset<T>(T root) where T : UnityEngine.Object
        {
            Scene.MakeAsset(root is GameObject ? (GameObject)(object)root : ((Component)(object)root).gameObject);
            return root;
        }

        /// <summary>The scene's objects, in creation order.</summary>
        public static GameObject[] Objects { get { return Scene.objects.ToArray(); } }

        /// <summary>Replaces the scene with scene n: builds it, then Awake on every active object.</summary>
        public static void Load(int level)
        {
            pendingLevel = -1;
            later.Clear();
            Scene.Clear();
            Level = level;
            Scene.building = true;
            try { BuildScene(level); }
            finally { Scene.building = false; }
            Scene.AwakeAll();
        }

        public static void Frame()
        {
            Scene.Frame();
            Device.Keys.Clear();
            if (pendingLevel >= 0)
                Load(pendingLevel);
        }

        public static void Wait(float seconds)
        {
            for (int i = Mathf.RoundToInt(seconds * 60); i > 0; i--)
                Frame();
        }
    }

    /// <summary>The phone as the host sets it: touches, tilt, keys, sensors and language.</summary>
    public static class Device
    {
        public static readonly List<Touch> Touches = new List<Touch>();
        public static readonly HashSet<KeyCode> Keys = new HashSet<KeyCode>();
        public static Vector3 Gravity = new Vector3(0, -1, 0);
        public static Vector3 Acceleration = new Vector3(0, -1, 0);
        public static bool Gyroscope = true, Accelerometer = true;
        public static SystemLanguage Language = SystemLanguage.English;
    }
}
