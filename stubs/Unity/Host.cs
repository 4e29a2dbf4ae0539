// Stand-in for the Unity engine (UnityEngine): the host's part, not Unity API: frame loop, typed input lines, prefabs, reset.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<(Object, float)> Dead = new List<(Object, float)>();
        static readonly ConcurrentQueue<string> Lines = new ConcurrentQueue<string>();
        static float WaitUntil;
        static volatile bool InputEnded;
        internal static volatile bool Quitting;

        // The pixels Texture2D.ReadPixels reads (blank when null)
        public static Texture2D ScreenImage { get; set; }

        // Marks go as an asset: it and its children get no messages, are not found and survive scene loads; Instantiate makes scene copies
        public static GameObject Prefab(GameObject go)
        {
            go.Prefab = true;
            go.SyncTree();
            return go;
        }

        // Queues one typed input line; Step applies one queued line per frame:
        // key K[+K...] | down K | up K | click [B] | press B | release B | move DX DY | scroll DY | type TEXT | wait SECONDS
        public static void Input(string line) => Lines.Enqueue(line);

        // Fresh state: every object destroyed (kept and prefab ones too), time 0, input, pending loads and the quit flag cleared
        public static void Reset()
        {
            foreach (var go in Objects.ToArray())
            {
                if (go.transform.P is null) Kill(go);
            }
            Objects.Clear();
            Dead.Clear();
            Lines.Clear();
            UnityEngine.Input.Clear();
            Physics.Clear();
            SceneManager.Clear();
            (Time.time, Time.deltaTime, Time.frameCount, WaitUntil, Quitting) = (0, 0, 0, 0, false);
        }

        // One frame: input line, pending scene loads, Start, Update, coroutines, LateUpdate, physics, end-of-frame coroutines, destroys
        public static void Step(float dt = 1f / 60)
        {
            Time.deltaTime = dt;
            UnityEngine.Input.NewFrame();
            if (Time.time >= WaitUntil && Lines.TryDequeue(out var line)) WaitUntil = Time.time + UnityEngine.Input.Apply(line);
            SceneManager.LoadPending();
            var all = Behaviours();
            foreach (var b in all)
            {
                if (b.On && !b.Started)
                {
                    b.Started = true;
                    b.Call("Start");
                }
            }
            foreach (var b in all)
            {
                if (b.On && b.Started) b.Call("Update");
            }
            foreach (var b in Behaviours()) b.Tick(false);
            foreach (var b in Behaviours())
            {
                if (b.On && b.Started) b.Call("LateUpdate");
            }
            Physics.Step(dt);
            foreach (var b in Behaviours()) b.Tick(true);
            var due = Dead.Where(d => d.Item2 <= Time.time).ToArray();
            Dead.RemoveAll(d => d.Item2 <= Time.time);
            foreach (var d in due) Kill(d.Item1);
            Time.time += dt;
            Time.frameCount++;
        }

        // Frames in real time (about 60 a second) until Application.Quit() or the input has ended, been applied and waited for,
        // and 60 frames more have run what the last line starts (a click's release, the scene and script it loads)
        public static void Run(TextReader input)
        {
            InputEnded = false;
            new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) Lines.Enqueue(line);
                InputEnded = true;
            }) { IsBackground = true }.Start();
            var clock = Stopwatch.StartNew();
            var last = -1 / 60.0;
            var after = 0;
            while (!Quitting && !(InputEnded && Lines.IsEmpty && Time.time >= WaitUntil && after++ >= 60))
            {
                var now = clock.Elapsed.TotalSeconds;
                Step((float)(now - last));
                last = now;
                var rest = 1 / 60.0 - (clock.Elapsed.TotalSeconds - now);
                if (rest > 0) Thread.Sleep(TimeSpan.FromSeconds(rest));
            }
        }

        static MonoBehaviour[] Behaviours() => Objects.SelectMany(g => g.Comps.OfType<MonoBehaviour>()).ToArray();

        internal static void Kill(Object o)
        {
            if (o is null || o.Destroyed || o is Transform) return;
            if (o is GameObject go)
            {
                foreach (var k in go.transform.Kids.ToArray()) Kill(k.gameObject);
                foreach (var c in go.Comps.ToArray()) Kill(c);
                go.transform.P?.Kids.Remove(go.transform);
                go.transform.Destroyed = go.Destroyed = true;
                Objects.Remove(go);
                return;
            }
            if (o is MonoBehaviour m)
            {
                m.StopAllCoroutines();
                if (m.On) m.Call("OnDisable");
                if (m.Awoken) m.Call("OnDestroy");
                m.On = false;
            }
            (o as Component)?.gameObject.Comps.Remove((Component)o);
            o.Destroyed = true;
        }
    }
}
