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

    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        static void Write(LogType type, object message, string stackTrace = "")
        {
            var text = message?.ToString() ?? "Null";
            Console.WriteLine(type == LogType.Log ? text : type + ": " + text + (type == LogType.Exception ? "\n" + stackTrace : ""));
            Application.Raise(text, stackTrace, type);
        }

        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.StackTrace);
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13, LinuxEditor = 16, WSAPlayerX86 = 18, WSAPlayerX64 = 19, WSAPlayerARM = 20 }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        public static event LogCallback logMessageReceived;
        internal static void Raise(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

        public static string dataPath { get; set; } = AppContext.BaseDirectory;
        public static string persistentDataPath { get; set; } = AppContext.BaseDirectory;
        public static bool isPlaying => true;
        public static RuntimePlatform platform => RuntimeInformation.IsOSPlatform(OSPlatform.Windows) ? RuntimePlatform.WindowsPlayer
            : RuntimeInformation.IsOSPlatform(OSPlatform.OSX) ? RuntimePlatform.OSXPlayer : RuntimePlatform.LinuxPlayer;
        public static void Quit() => Host.Quitting = true;
    }

    public static class Random
    {
        static System.Random Source = new System.Random();
        public static float value => (float)Source.NextDouble();
        public static float Range(float min, float max) => min + (max - min) * value;
        public static int Range(int min, int max) => max <= min ? min : Source.Next(min, max);
    }

    public static class Screen
    {
        public static int width => 1280;
        public static int height => 720;
    }
}
