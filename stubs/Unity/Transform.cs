// Stand-in for the Unity engine (UnityEngine): Transform hierarchy with local and world pose; no rendering.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space { World, Self }

    public class Transform : Component, IEnumerable
    {
        internal Transform P;
        internal List<Transform> Kids = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Quaternion localRotation { get; set; } = Quaternion.identity;
        public Vector3 localScale { get; set; } = Vector3.one;
        public Transform parent { get => P; set => SetParent(value); }
        public Transform root => P is null ? this : P.root;
        public int childCount => Kids.Count;
        public Transform GetChild(int index) => Kids[index];
        public IEnumerator GetEnumerator() => Kids.ToArray().GetEnumerator();

        public Matrix4x4 localToWorldMatrix => (P is null ? Matrix4x4.identity : P.localToWorldMatrix) * Matrix4x4.TRS(localPosition, localRotation, localScale);
        public Matrix4x4 worldToLocalMatrix => localToWorldMatrix.inverse;
        public Vector3 position
        {
            get => P is null ? localPosition : P.TransformPoint(localPosition);
            set => localPosition = P is null ? value : P.InverseTransformPoint(value);
        }
        public Quaternion rotation
        {
            get => P is null ? localRotation : P.rotation * localRotation;
            set => localRotation = P is null ? value : Quaternion.Inverse(P.rotation) * value;
        }
        public Vector3 lossyScale => P is null ? localScale : Vector3.Scale(P.lossyScale, localScale);
        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }
        public Vector3 right => rotation * Vector3.right;
        public Vector3 up => rotation * Vector3.up;

        public Vector3 TransformPoint(Vector3 p) => localToWorldMatrix.MultiplyPoint3x4(p);
        public Vector3 InverseTransformPoint(Vector3 p) => worldToLocalMatrix.MultiplyPoint3x4(p);
        public Vector3 TransformDirection(Vector3 d) => rotation * d;

        public void SetParent(Transform parent, bool worldPositionStays = true)
        {
            Link(parent, worldPositionStays);
            gameObject.SyncTree();
        }

        internal void Link(Transform parent, bool stays)
        {
            if (parent is null ? P is null : ReferenceEquals(parent, P)) return;
            var (pos, rot, scale) = (position, rotation, lossyScale);
            P?.Kids.Remove(this);
            P = parent;
            P?.Kids.Add(this);
            if (!stays) return;
            (position, rotation) = (pos, rot);
            var s = P is null ? Vector3.one : P.lossyScale;
            localScale = new Vector3(scale.x / s.x, scale.y / s.y, scale.z / s.z);
        }

        // Hands this transform's place, pose and children to the transform that replaces it
        internal void MoveTo(Transform t)
        {
            (t.P, t.Kids, t.localPosition, t.localRotation, t.localScale) = (P, Kids, localPosition, localRotation, localScale);
            if (!(P is null)) P.Kids[P.Kids.IndexOf(this)] = t;
            foreach (var k in Kids) k.P = t;
            Destroyed = true;
        }


        public Transform Find(string path)
        {
            var t = this;
            foreach (var n in path.Split('/'))
            {
                t = t.Kids.Find(k => k.name == n);
                if (t is null) return null;
            }
            return t;
        }

        public void LookAt(Transform target) => LookAt(target.position, Vector3.up);
        public void LookAt(Vector3 worldPosition) => LookAt(worldPosition, Vector3.up);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);

        public void Rotate(Vector3 eulers, Space relativeTo = Space.Self)
        {
            var q = Quaternion.Euler(eulers);
            if (relativeTo == Space.Self) localRotation *= q;
            else rotation = q * rotation;
        }

        public void Rotate(float x, float y, float z, Space relativeTo = Space.Self) => Rotate(new Vector3(x, y, z), relativeTo);

        public void Translate(Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.Self ? TransformDirection(translation) : translation;
        public void Translate(float x, float y, float z, Space relativeTo = Space.Self) => Translate(new Vector3(x, y, z), relativeTo);
    }

    /// <summary>
    /// This has none of Unity's RectTransform members, such as rect, anchors or sizeDelta; it
    /// behaves as a plain Transform.
    /// </summary>
    public class RectTransform : Transform { }
}
