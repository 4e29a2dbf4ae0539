// Stand-in for the Unity engine (UnityEngine): GameObject with components, activation and primitives; no rendering.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum PrimitiveType { Sphere, Capsule, Cylinder, Cube, Plane, Quad }

    public sealed class GameObject : Object
    {
        internal List<Component> Comps = new List<Component>();
        internal bool Prefab, Keep;
        bool Active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            Comps.Add(transform);
            Host.Objects.Add(this);
            foreach (var t in components) AddComponent(t);
        }

        public Transform transform { get; internal set; }
        public GameObject gameObject => this;
        public string tag { get; set; } = "Untagged";
        /// <summary>
        /// Any int is kept here, whereas Unity rejects layers outside 0 to 31 with an error.
        /// </summary>
        public int layer { get; set; }
        public bool activeSelf => Active;
        public bool activeInHierarchy => Active && (transform.P is null || transform.P.gameObject.activeInHierarchy);
        // Active and in the scene (not under a prefab)
        internal bool Live => activeInHierarchy && !transform.root.gameObject.Prefab;
        public bool CompareTag(string tag) => this.tag == tag;

        public void SetActive(bool value)
        {
            if (Active == value) return;
            Active = value;
            SyncTree();
        }

        internal void SyncTree()
        {
            foreach (var c in Comps.ToArray()) (c as MonoBehaviour)?.Sync();
            foreach (var k in transform.Kids.ToArray()) k.gameObject.SyncTree();
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform) && !(transform is RectTransform))
            {
                var r = new RectTransform { gameObject = this };
                transform.MoveTo(r);
                Comps[0] = transform = r;
                return r;
            }
            if (type == typeof(Transform) || type == typeof(RectTransform)) return transform;
            var c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            Comps.Add(c);
            c.Added();
            (c as MonoBehaviour)?.Sync();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in Comps) if (c is T t) return t;
            return default;
        }

        public Component GetComponent(Type type) => Comps.FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponents<T>() => Comps.OfType<T>().ToArray();

        IEnumerable<Component> Tree(bool inactive)
        {
            if (!inactive && !activeInHierarchy) return Enumerable.Empty<Component>();
            return Comps.ToArray().Concat(transform.Kids.ToArray().SelectMany(k => k.gameObject.Tree(inactive)));
        }

        public T GetComponentInChildren<T>(bool includeInactive = false) => Tree(includeInactive).OfType<T>().FirstOrDefault();
        public Component GetComponentInChildren(Type type, bool includeInactive = false) => Tree(includeInactive).FirstOrDefault(type.IsInstanceOfType);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => Tree(includeInactive).OfType<T>().ToArray();

        public T GetComponentInParent<T>(bool includeInactive = false)
        {
            for (var t = transform; t != null; t = t.P)
            {
                var c = includeInactive || t.gameObject.activeInHierarchy ? t.gameObject.GetComponent<T>() : default;
                if (c != null) return c;
            }
            return default;
        }

        public static GameObject Find(string name)
        {
            // A leading slash is dropped here, so the first part of the path can match a nested
            // object. In Unity, a leading slash limits that part to root objects.
            var path = name.TrimStart('/').Split('/', 2);
            var go = Host.Objects.FirstOrDefault(g => g.Live && g.name == path[0]);
            return go is null || path.Length == 1 ? go : go.transform.Find(path[1])?.gameObject;
        }


        // Unit-sized mesh bounds (Plane 10x10, Capsule and Cylinder 2 high), a renderer with a new material and a collider
        public static GameObject CreatePrimitive(PrimitiveType type)
        {
            var go = new GameObject(type.ToString());
            var size = type == PrimitiveType.Plane ? new Vector3(10, 0, 10) : type == PrimitiveType.Quad ? new Vector3(1, 1, 0)
                : type == PrimitiveType.Capsule || type == PrimitiveType.Cylinder ? new Vector3(1, 2, 1) : Vector3.one;
            go.AddComponent<MeshFilter>().sharedMesh = new Mesh { name = type.ToString(), bounds = new Bounds(Vector3.zero, size) };
            go.AddComponent<MeshRenderer>().sharedMaterial = new Material(Shader.Find("Standard")) { name = "Default-Material" };
            go.AddComponent(type == PrimitiveType.Cube ? typeof(BoxCollider) : type == PrimitiveType.Sphere ? typeof(SphereCollider)
                : type == PrimitiveType.Plane || type == PrimitiveType.Quad ? typeof(MeshCollider) : typeof(CapsuleCollider));
            return go;
        }
    }
}
