using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.Scripting.Loader;
using ZALVETIX.Desktop;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    // Starts each test from a fresh scene through the start's own code, with data and persistent folders of its own
    public static class TestHost
    {
        public static string Server => Path.Combine(Root(AppContext.BaseDirectory), "stubs", "server");
        public static string Data { get; private set; }
        public static string Persistent { get; private set; }

        public static void Start(string scene = null, Type projectLoader = null)
        {
            // Resets the host before configuring, so nothing from an earlier test carries over.
            Host.Reset();
            // Each call gets new temporary folders, so tests never share files.
            Data = Directory.CreateTempSubdirectory("data").FullName;
            Persistent = Directory.CreateTempSubdirectory("persistent").FullName;
            DesktopStart.ProjectLoaderType = projectLoader ?? typeof(ApiKeyProjectLoader);
            // The server folder is passed as a file URI without a trailing slash.
            DesktopStart.Configure(Data, Persistent, new Uri(Server).AbsoluteUri.TrimEnd('/'));
            if (scene != null)
            {
                SceneManager.LoadScene(scene);
            }
        }

        // Runs the script in the "Game" scene as the menu hands it on, until its start has run
        public static ScriptManager RunScript(string javascript)
        {
            Start();
            // Sets the script on PersistentSettings, as the menu would, before "Game" loads.
            new GameObject("PersistentSettings").AddComponent<PersistentSettings>().CurrentScript =
                new Script { Name = "Test", Description = "test", Javascript = javascript };
            SceneManager.LoadScene("Game");
            Frames(3);
            return ScriptManager.Instance;
        }

        public static void Frames(int count, float dt = 1f / 60)
        {
            for (var i = 0; i < count; i++)
            {
                Host.Step(dt);
            }
        }

        // Steps frames, with short sleeps for downloads, until the condition holds (at most 30 seconds of real time)
        public static bool Until(Func<bool> condition)
        {
            var clock = Stopwatch.StartNew();
            while (!condition() && clock.Elapsed < TimeSpan.FromSeconds(30))
            {
                Host.Step();
                Thread.Sleep(5);
            }
            // Checks once more, so false means the condition still failed after the 30 seconds.
            return condition();
        }

        public static object Eval(string expression) => ScriptManager.Instance.Engine.Evaluate(expression).ToObject();

        /// <summary>
        /// Walks up from the build output to the folder holding ScriptMenu.slnx; trimming the
        /// trailing slash makes each step go up one level.
        /// </summary>
        private static string Root(string dir) => File.Exists(Path.Combine(dir, "ScriptMenu.slnx")) ? dir : Root(Path.GetDirectoryName(dir.TrimEnd('/')));
    }
}
