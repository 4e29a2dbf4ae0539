/*
 * Three asset kinds, each turning into a new scene object named by the caller. An image becomes a
 * quad showing its texture, audio becomes a cube with an AudioSource holding the clip, and a video
 * becomes a quad whose VideoOptions gets the url. All three build through ImageAsset.Create, which
 * tags the object with a HologramInfo holding the asset's own Name.
 */
using ZALVETIX.Common.GameObjects;
using UnityEngine;

namespace ZALVETIX.Common.AssetLoader
{
    public class ImageAsset : IAsset
    {
        public string Name { get; set; }

        public Texture2D Image { get; set; }

        public GameObject Instantiate(string name)
        {
            var obj = Create(name, PrimitiveType.Quad, Name);
            ShowImage(obj, Image);
            return obj;
        }

        // Puts the image on a quad, scaled to the image's aspect ratio
        public static void ShowImage(GameObject quad, Texture2D image)
        {
            // Height stays 1 and width becomes width/height, e.g. 1920 × 1080 gives a 1.78 × 1
            // quad.
            quad.transform.localScale = new Vector3((float)image.width / image.height, 1, 1);
            // Reading Renderer.material gives this object its own material instance, so other
            // quads keep theirs.
            quad.GetComponent<Renderer>().material.mainTexture = image;
        }

        internal static GameObject Create(string name, PrimitiveType type, string assetName)
        {
            var obj = GameObject.CreatePrimitive(type);
            obj.name = name;
            obj.AddComponent<HologramInfo>().Name = assetName;
            return obj;
        }
    }

    public class AudioAsset : IAsset
    {
        public string Name { get; set; }

        public AudioClip Clip { get; set; }

        public GameObject Instantiate(string name)
        {
            var obj = ImageAsset.Create(name, PrimitiveType.Cube, Name);
            // The AudioSource only holds the clip; nothing here starts playback.
            obj.AddComponent<AudioSource>().clip = Clip;
            return obj;
        }
    }

    public class VideoAsset : IAsset
    {
        public string Name { get; set; }

        public string Url { get; set; }

        public GameObject Instantiate(string name)
        {
            var obj = ImageAsset.Create(name, PrimitiveType.Quad, Name);
            obj.AddComponent<VideoOptions>().Url = Url;
            return obj;
        }
    }
}
