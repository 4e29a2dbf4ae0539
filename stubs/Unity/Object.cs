// Stand-in for the Unity engine (UnityEngine): objects with Unity's null semantics, Instantiate as a deep copy, Destroy, Find; no rendering.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int LastId;
        int Id = ++LastId;
        internal bool Destroyed;

        public virtual string name { get; set; }
        public int GetInstanceID() => Id;
        public override bool Equals(object o) => ReferenceEquals(this, o);
        public override int GetHashCode() => Id;
        public override string ToString() => $"{name} ({GetType().FullName})";
        public static bool operator ==(Object a, Object b) => a is null || a.Destroyed ? b is null || b.Destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.Destroyed;

        internal static GameObject Go(Object o) => o as GameObject ?? (o as Component)?.gameObject;

        public static void Destroy(Object obj) => Destroy(obj, 0);

        public static void Destroy(Object obj, float t)
        {
            if (obj) Host.Dead.Add((obj, Time.time + t));
        }

        public static void DestroyImmediate(Object obj) => Host.Kill(obj);
        /// <summary>
        /// Marks the root of the target's hierarchy even when the target is a child. Unity keeps
        /// only root objects this way and ignores a child with a warning.
        /// </summary>
        public static void DontDestroyOnLoad(Object target) => Go(target).transform.root.gameObject.Keep = true;

        public static Object[] FindObjectsOfType(Type type, bool includeInactive = false) => Host.Objects.Where(g => includeInactive ? !g.transform.root.gameObject.Prefab : g.Live).SelectMany(g => g.Comps.Prepend<Object>(g)).Where(type.IsInstanceOfType).ToArray();
        public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();
        public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object => FindObjectsOfType(typeof(T), includeInactive).Cast<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

        public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, null, false, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent = null) where T : Object => (T)Copy(original, parent, true, (position, rotation));
        public static Object Instantiate(Object original) => Copy(original, null, false, null);

        internal Object Clone()
        {
            var o = (Object)MemberwiseClone();
            o.Id = ++LastId;
            return o;
        }

        // Copies the hierarchy and its components, re-pointing references into the copied hierarchy to the copies
        static Object Copy(Object original, Transform parent, bool stays, (Vector3, Quaternion)? pose)
        {
            var source = Go(original);
            if (source is null) return original is Material m ? new Material(m) : original.Clone();
            var map = new Dictionary<Object, Object>();
            Shell(source, map);
            foreach (var (from, to) in map.Select(p => (p.Key, p.Value)).ToList())
            {
                if (to is GameObject g)
                {
                    g.Comps = ((GameObject)from).Comps.Select(c => (Component)map[c]).ToList();
                    g.transform = (Transform)map[((GameObject)from).transform];
                    Host.Objects.Add(g);
                    continue;
                }
                for (var t = to.GetType(); t != typeof(Object); t = t.BaseType)
                {
                    // Every instance field is carried over from the original, private and
                    // non-serialized ones included. Unity copies only serialized fields and leaves
                    // the others at the values a new instance gets.
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(to, Map(f.GetValue(from), map, f.GetValue(to)));
                    }
                }
                ((Component)to).Cloned();
            }
            var root = (GameObject)map[source];
            root.name += "(Clone)";
            root.transform.P = null;
            root.transform.Link(parent, stays);
            if (pose.HasValue) (root.transform.position, root.transform.rotation) = pose.Value;
            root.SyncTree();
            return map[original];
        }

        static void Shell(GameObject s, Dictionary<Object, Object> map)
        {
            var g = (GameObject)s.Clone();
            g.Prefab = g.Keep = false;
            map[s] = g;
            foreach (var c in s.Comps) map[c] = (Object)Activator.CreateInstance(c.GetType(), true);
            foreach (var k in s.transform.Kids) Shell(k.gameObject, map);
        }

        // A field's value in the copy: copied objects re-pointed, arrays and lists copied, other collections and delegates as the new instance made them
        static object Map(object v, Dictionary<Object, Object> map, object fresh)
        {
            object One(object e) => e is Object o && map.TryGetValue(o, out var n) ? n : e;
            switch (v)
            {
                case string _:
                case Object _:
                    return One(v);
                case Array a when a.Rank == 1:
                    var r = (Array)a.Clone();
                    for (int i = 0; i < r.Length; i++) r.SetValue(One(r.GetValue(i)), i);
                    return r;
                case IList l when v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var list = (IList)Activator.CreateInstance(v.GetType());
                    foreach (var e in l) list.Add(One(e));
                    return list;
                case IEnumerable _:
                case Delegate _:
                    return fresh;
                default:
                    return One(v);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public bool CompareTag(string tag) => gameObject.CompareTag(tag);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T[] GetComponents<T>() => gameObject.GetComponents<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => gameObject.GetComponentInChildren(type, includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>(bool includeInactive = false) => gameObject.GetComponentInParent<T>(includeInactive);
        internal virtual void Added() { }
        internal virtual void Cloned() { }
    }

    public class Behaviour : Component
    {
        bool Enabled = true;
        public bool enabled
        {
            get => Enabled;
            set
            {
                Enabled = value;
                (this as MonoBehaviour)?.Sync();
            }
        }
    }

}
