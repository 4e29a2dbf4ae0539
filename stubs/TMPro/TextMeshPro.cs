// Stand-in for TextMesh Pro (TMPro): a text component keeping its text, size and font material; no glyph rendering.
using UnityEngine;

namespace TMPro
{
    public class TextMeshPro : MonoBehaviour
    {
        private Material FontMaterial;

        public string text;
        public float fontSize = 36;
        public bool autoSizeTextContainer;

        public RectTransform rectTransform => (RectTransform)transform;
        public Material fontMaterial => FontMaterial ?? (FontMaterial = new Material(Shader.Find("TextMeshPro/Distance Field")));

        internal override void Added() => gameObject.AddComponent<RectTransform>();

        public Mesh mesh => new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(0.05f * fontSize * (text ?? "").Length, 0.1f * fontSize, 0)) };
    }
}
