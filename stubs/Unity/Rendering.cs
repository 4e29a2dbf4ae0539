// Stand-in for the Unity engine (UnityEngine): renderers, meshes with bounds, materials keeping named properties, cameras; no rendering.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum CameraClearFlags { Skybox = 1, Color = 2 }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh sharedMesh { get; set; }
    }

    public class Renderer : Component
    {
        bool Own;
        public Material sharedMaterial { get; set; }

        // The renderer's own copy of its material (a new default one if it has none), made on first access
        public Material material
        {
            get
            {
                if (sharedMaterial is null) sharedMaterial = new Material(Shader.Find("Standard"));
                else if (!Own) sharedMaterial = new Material(sharedMaterial);
                Own = true;
                return sharedMaterial;
            }
            set => (sharedMaterial, Own) = (value, true);
        }

        public Bounds bounds
        {
            get
            {
                var mesh = GetComponent<MeshFilter>()?.sharedMesh;
                return mesh is null ? new Bounds(transform.position, Vector3.zero) : mesh.bounds.Transformed(transform.localToWorldMatrix);
            }
        }

        internal override void Cloned() => Own = false;
    }

    public class MeshRenderer : Renderer { }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
        public int anisoLevel { get; set; } = 1;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Matrix4x4> Globals = new Dictionary<string, Matrix4x4>();
        /// <summary>
        /// Any name gives a new shader, where Unity returns null for a shader it cannot find.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalMatrix(string name, Matrix4x4 value) => Globals[name] = value;
        public static Matrix4x4 GetGlobalMatrix(string name) => Globals.TryGetValue(name, out var m) ? m : Matrix4x4.identity;
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> Props = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader?.name;
            color = Color.white;
        }

        public Material(Material source)
        {
            (shader, name, renderQueue, Props) = (source.shader, source.name, source.renderQueue, new Dictionary<string, object>(source.Props));
        }

        public Shader shader { get; set; }
        public int renderQueue { get; set; } = 2000;
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        public Texture mainTexture { get => GetTexture("_MainTex"); set => SetTexture("_MainTex", value); }

        T Get<T>(string name, T fallback = default) => Props.TryGetValue(name, out var v) ? (T)v : fallback;
        public void SetColor(string name, Color value) => Props[name] = value;
        public Color GetColor(string name) => Get<Color>(name);
        public void SetInt(string name, int value) => Props[name] = (float)value;
        public int GetInt(string name) => (int)Get<float>(name);
        public void SetVector(string name, Vector4 value) => Props[name] = value;
        public void SetTexture(string name, Texture value) => Props[name] = value;
        public Texture GetTexture(string name) => Get<Texture>(name);
        public void SetTextureScale(string name, Vector2 value) => Props[name + "_ST"] = value;
        public Vector2 GetTextureScale(string name) => Get(name + "_ST", Vector2.one);
    }

    public class Camera : Behaviour
    {
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public float fieldOfView = 60;

        public static Camera main => Host.Objects.Where(g => g.Live && g.tag == "MainCamera").SelectMany(g => g.Comps.OfType<Camera>()).FirstOrDefault(c => c.enabled);

        // A perspective ray from the camera through a pixel (origin bottom left)
        public Ray ScreenPointToRay(Vector3 position)
        {
            var tan = (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var local = new Vector3((position.x / Screen.width * 2 - 1) * tan * Screen.width / Screen.height, (position.y / Screen.height * 2 - 1) * tan, 1);
            // The ray starts at the camera position, where Unity starts it on the near clip plane.
            return new Ray(transform.position, transform.TransformDirection(local));
        }
    }

    public class Canvas : Behaviour
    {
        internal override void Added() => gameObject.AddComponent<RectTransform>();
    }
}
