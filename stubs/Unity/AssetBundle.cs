// Stand-in for the Unity engine (UnityEngine): AssetBundle read from a zip archive; images become textured quads, other entries TextAssets.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;

namespace UnityEngine
{
    public class AssetBundle : Object
    {
        private readonly Dictionary<string, byte[]> Entries = new Dictionary<string, byte[]>();
        private readonly Dictionary<string, Object> Loaded = new Dictionary<string, Object>();

        public static AssetBundle LoadFromMemory(byte[] binary)
        {
            var bundle = new AssetBundle();
            ZipArchive zip;
            try { zip = new ZipArchive(new MemoryStream(binary)); }
            catch (InvalidDataException) { return null; } // not a bundle: null, as Unity gives
            foreach (var entry in zip.Entries.Where(e => e.Name != ""))
            {
                var data = new MemoryStream();
                using (var stream = entry.Open()) stream.CopyTo(data);
                bundle.Entries[entry.FullName] = data.ToArray();
            }
            return bundle;
        }

        /// <summary>
        /// Names come back as stored in the archive, with their case kept; Unity gives lower-case
        /// asset paths.
        /// </summary>
        public string[] GetAllAssetNames() => Entries.Keys.ToArray();

        // By full entry name or by file name without extension; the same asset each time
        public Object LoadAsset(string name)
        {
            var key = Entries.Keys.FirstOrDefault(k => k.Equals(name, StringComparison.OrdinalIgnoreCase))
                ?? Entries.Keys.FirstOrDefault(k => Path.GetFileNameWithoutExtension(k).Equals(name, StringComparison.OrdinalIgnoreCase));
            if (key == null) return null;
            if (Loaded.TryGetValue(key, out var asset)) return asset;
            if (new[] { ".png", ".jpg", ".jpeg" }.Contains(Path.GetExtension(key).ToLowerInvariant()))
            {
                var image = new Texture2D(2, 2);
                image.LoadImage(Entries[key]);
                var obj = GameObject.CreatePrimitive(PrimitiveType.Quad);
                obj.GetComponent<MeshRenderer>().material.mainTexture = image;
                asset = Host.Prefab(obj);
            }
            else asset = new TextAsset(Entries[key]);
            asset.name = Path.GetFileNameWithoutExtension(key);
            return Loaded[key] = asset;
        }
    }
}
