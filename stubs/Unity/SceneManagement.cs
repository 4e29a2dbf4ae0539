// Stand-in for the Unity engine (UnityEngine.SceneManagement): named scenes whose content the host fills on sceneLoaded; no scene files.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class AsyncOperation : CustomYieldInstruction
    {
        public bool isDone { get; internal set; }
        public override bool keepWaiting => !isDone;
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        internal Scene(string name) { this.name = name; }
        public string name { get; }
    }

    public static class SceneManager
    {
        static Scene Active;
        static readonly List<(string, LoadSceneMode, AsyncOperation)> Pending = new List<(string, LoadSceneMode, AsyncOperation)>();

        public static event Action<Scene, LoadSceneMode> sceneLoaded;
        public static Scene GetActiveScene() => Active;

        // Single: destroys every root object not kept with DontDestroyOnLoad (prefabs stay), then the scene is active and filled
        public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            if (mode == LoadSceneMode.Single)
            {
                foreach (var go in Host.Objects.ToArray())
                {
                    if (go.transform.P is null && !go.Keep && !go.Prefab) Host.Kill(go);
                }
                Active = new Scene(sceneName);
            }
            sceneLoaded?.Invoke(new Scene(sceneName), mode);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation();
            Pending.Add((sceneName, mode, op));
            return op;
        }

        // Start of a frame: the loads asked for since the last one
        internal static void LoadPending()
        {
            var loads = Pending.ToArray();
            Pending.Clear();
            foreach (var (name, mode, op) in loads)
            {
                LoadScene(name, mode);
                op.isDone = true;
            }
        }

        internal static void Clear()
        {
            Active = default;
            Pending.Clear();
        }
    }
}
