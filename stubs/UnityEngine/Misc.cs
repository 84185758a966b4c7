// Stand-in for Unity's small static services: Time (fixed 1/30 s frames), Input (set by Host), Screen
// (1920x1080), Display, Application, SystemInfo, Handheld, PlayerPrefs (in memory), Debug (standard
// error) and UnityEngine.Android.Permission.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        static double realtime;
        public static float timeScale { get; set; } = 1;
        public static float deltaTime { get; private set; } = Host.FrameTime;
        public static float realtimeSinceStartup => (float)realtime;
        public static int frameCount { get; private set; }

        internal static void Advance()
        {
            frameCount++;
            deltaTime = Host.FrameTime * timeScale;
            realtime = frameCount * (double)Host.FrameTime;
        }
        internal static void Reset()
        {
            realtime = 0;
            frameCount = 0;
            timeScale = 1;
            deltaTime = Host.FrameTime;
        }
    }

    public static class Input
    {
        public static Vector3 mousePosition { get; internal set; }
        public static Vector3 acceleration { get; internal set; }
        // A phone has no keyboard or joystick.
        public static float GetAxis(string axisName) => 0f;
    }

    public static class Screen
    {
        public static int width => 1920;
        public static int height => 1080;
    }

    public sealed class Display
    {
        public static Display main { get; } = new Display();
        public int systemHeight => 1080;
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static int targetFrameRate { get; set; } = -1;
        // Settable here so that the host and tests can take the network away.
        public static NetworkReachability internetReachability { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;
    }

    public static class SystemInfo
    {
        public static bool supportsRenderTextures => true;
    }

    public static class Handheld
    {
        // A device with no motor: nothing happens.
        public static void Vibrate() { }
    }

    public static class PlayerPrefs
    {
        static readonly Dictionary<string, object> values = new Dictionary<string, object>();
        static T Get<T>(string key, T defaultValue) => values.TryGetValue(key, out var v) && v is T t ? t : defaultValue;

        public static int GetInt(string key, int defaultValue = 0) => Get(key, defaultValue);
        public static void SetInt(string key, int value) => values[key] = value;
        public static float GetFloat(string key, float defaultValue = 0f) => Get(key, defaultValue);
        public static void SetFloat(string key, float value) => values[key] = value;
        public static string GetString(string key, string defaultValue = "") => Get(key, defaultValue);
        public static void SetString(string key, string value) => values[key] = value ?? "";
        public static void DeleteAll() => values.Clear();
    }

    // Writes to standard error; exceptions are also counted in Host.ExceptionCount.
    public static class Debug
    {
        static void Write(string prefix, object message)
        {
            Console.Error.WriteLine(prefix + (message?.ToString() ?? "Null"));
        }
        public static void Log(object message) => Write("", message);
        public static void LogError(object message) => Write("Error: ", message);
        public static void LogException(Exception exception)
        {
            Host.exceptions++;
            Write("Exception: ", exception);
        }
        public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
    }
}

namespace UnityEngine.Android
{
    // Nothing is granted until it is requested; a request is granted at once.
    public struct Permission
    {
        internal static readonly HashSet<string> granted = new HashSet<string>();

        public static bool HasUserAuthorizedPermission(string permission) => granted.Contains(permission);
        public static void RequestUserPermission(string permission) => granted.Add(permission);
    }
}
