// Stand-in for the Unity engine (UnityEngine): time, log, application, random numbers and screen size; no rendering.
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;

namespace UnityEngine
{
    public static class Time
    {
        internal static readonly Stopwatch Clock = Stopwatch.StartNew();
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup => (float)Clock.Elapsed.TotalSeconds;
    }

    public enum LogType { Error, Warning = 2, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, object message, string stackTrace = "")
        {
            var text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.Raise(text, stackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
    }

    public enum RuntimePlatform { OSXPlayer = 1, WindowsPlayer = 2, LinuxPlayer = 13 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static string persistentDataPath { get; set; } = AppContext.BaseDirectory;
        public static RuntimePlatform platform => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static void Quit() => Host.Quitting = true;
    }

    public static class Random
    {
        static System.Random Source = new System.Random();
        /// <summary>
        /// Values fall in [0, 1) here, so the float Range never returns max, unlike Unity, where
        /// value and the float Range both include their upper end.
        /// </summary>
        public static float value => (float)Source.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
    }

    public static class Screen
    {
        /// <summary>
        /// The screen is fixed at 1280 by 720 in this stub, unlike Unity, where width and height
        /// follow the current window or display.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }
}
