// Stand-in for the Unity engine: time, input, saved prefs, levels and the log.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime => Engine.step;
        public static float time => (float)Engine.time;
    }

    // Keyboard and mouse as the host sets them (Host.Press, Host.SetAxis, Host.SetMouse).
    public static class Input
    {
        internal static readonly HashSet<string> down = new HashSet<string>();
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        public static Vector3 mousePosition { get; internal set; }
        public static bool GetButtonDown(string buttonName) => down.Contains(buttonName);
        public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out var v) ? v : 0f;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();
        public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
        public static void SetInt(string key, int value) { prefs[key] = value; }
        public static float GetFloat(string key) => prefs.TryGetValue(key, out var v) && v is float f ? f : 0f;
        public static void SetFloat(string key, float value) { prefs[key] = value; }
        public static bool HasKey(string key) => prefs.ContainsKey(key);
        public static void DeleteAll() { prefs.Clear(); }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Application
    {
        public static int loadedLevel => Engine.loadedLevel;
        // The level loads at the end of the frame: every object not kept by DontDestroyOnLoad goes.
        public static AsyncOperation LoadLevelAsync(int index)
        {
            Engine.levelToLoad = index;
            return Engine.loading = new AsyncOperation();
        }
        public static void Quit() { Engine.quit = true; }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
    }
}
