using UnityEngine;

namespace ZALVETIX.GameObjects.Utility
{
    public static class MaterialUtility
    {
        public static Material GetNewColorMaterial()
        {
            return new Material(Shader.Find("Standard"));
        }

        public static Material GetNewTexturedMaterial(Texture2D texture)
        {
            var material = GetNewColorMaterial();
            material.mainTexture = texture;
            return material;
        }

        // Marks a material as changed so a renderer would update its shader keywords; nothing is rendered here
        public static void MaterialChanged(this Material material, bool keywords = false)
        {
        }

        public static void MaterialChanged(this GameObject gameObject)
        {
        }
    }
}
