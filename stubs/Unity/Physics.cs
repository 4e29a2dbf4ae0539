// Stand-in for the Unity engine (UnityEngine): colliders as world-space boxes, raycasts, velocity and overlap events; no gravity.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
        internal virtual Bounds Local => default;
        public Bounds bounds => Local.Transformed(transform.localToWorldMatrix);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center, size = Vector3.one;
        internal override Bounds Local => new Bounds(center, size);

        internal override void Added()
        {
            var mesh = GetComponent<MeshFilter>()?.sharedMesh;
            if (!(mesh is null)) (center, size) = (mesh.bounds.center, mesh.bounds.size);
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
        internal override Bounds Local => new Bounds(center, Vector3.one * radius * 2);
    }

    public class CapsuleCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f, height = 2;
        internal override Bounds Local => new Bounds(center, new Vector3(radius * 2, Mathf.Max(height, radius * 2), radius * 2));
    }

    public class MeshCollider : Collider
    {
        public Mesh sharedMesh;
        internal override Bounds Local => sharedMesh is null ? default : sharedMesh.bounds;
        internal override void Added() => sharedMesh = GetComponent<MeshFilter>()?.sharedMesh;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public bool useGravity = true, isKinematic;
    }

    public class Collision
    {
        internal Collision(Collider other) { collider = other; }
        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
        public float distance { get; set; }
        public Collider collider { get; set; }
    }

    public static class Physics
    {
        static HashSet<(int, int)> Contacts = new HashSet<(int, int)>();

        static Collider[] Colliders() => Host.Objects.Where(g => g.Live).SelectMany(g => g.Comps.OfType<Collider>()).Where(c => c.enabled).ToArray();

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity, int layerMask = -5)
        {
            hitInfo = default;
            foreach (var c in Colliders())
            {
                // Rays are tested against the collider's world bounding box, so spheres, capsules
                // and meshes are hit wherever their box is. Unity tests the actual collider shape.
                if ((layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.Enter(ray, out var d) && d <= maxDistance && (hitInfo.collider is null || d < hitInfo.distance))
                {
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                }
            }
            return !(hitInfo.collider is null);
        }

        internal static void Clear() => Contacts.Clear();

        // Moves rigidbodies by their velocity, then tells both sides of each pair of colliders (one with a rigidbody) that starts to overlap
        internal static void Step(float dt)
        {
            foreach (var rb in Host.Objects.Where(g => g.Live).SelectMany(g => g.Comps.OfType<Rigidbody>()).ToArray())
            {
                // Bodies only drift by their velocity. Overlaps found below are reported but never
                // pushed apart, and velocity never changes, while Unity resolves contacts.
                if (!rb.isKinematic) rb.transform.position += rb.velocity * dt;
            }
            var all = Colliders();
            var now = new HashSet<(int, int)>();
            for (int i = 0; i < all.Length; i++)
            {
                for (int j = i + 1; j < all.Length; j++)
                {
                    Collider a = all[i], b = all[j];
                    Rigidbody ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if (ra is null && rb is null || ReferenceEquals(ra, rb) || ReferenceEquals(a.gameObject, b.gameObject) || !a.bounds.Intersects(b.bounds)) continue;
                    var key = (a.GetInstanceID(), b.GetInstanceID());
                    now.Add(key);
                    // Only Enter messages are ever sent; Contacts serves just to stop them
                    // repeating. Unity also sends Stay and Exit messages, which this stub never
                    // does.
                    if (Contacts.Contains(key)) continue;
                    var trigger = a.isTrigger || b.isTrigger;
                    Send(a, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? b : (object)new Collision(b));
                    Send(b, trigger ? "OnTriggerEnter" : "OnCollisionEnter", trigger ? a : (object)new Collision(a));
                }
            }
            Contacts = now;
        }

        static void Send(Collider to, string message, object arg)
        {
            var targets = new[] { to.gameObject, to.attachedRigidbody?.gameObject }.Where(g => !(g is null)).Distinct();
            foreach (var m in targets.SelectMany(g => g.Comps.OfType<MonoBehaviour>()).ToArray()) m.Call(message, arg);
        }
    }
}
