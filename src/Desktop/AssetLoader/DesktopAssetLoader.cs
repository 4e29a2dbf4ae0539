using System;
using System.Collections;
using System.IO;
using System.Linq;
using UnityEngine;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.Persistence;
using Zenject;

namespace ZALVETIX.Desktop.AssetLoader
{
    public class DesktopAssetLoader : MonoBehaviour, IPlatformDependentAssetLoader
    {
        private static readonly string[] AudioExtensions = { ".mp3", ".wav", ".ogg" };
        private static readonly string[] VideoExtensions = { ".mp4", ".webm", ".mov" };

        private ISaveLoadManager SaveLoadManager { get; set; }

        [Inject]
        public void InstallDependencies(ISaveLoadManager saveLoadManager)
        {
            SaveLoadManager = saveLoadManager;
        }

        public void LoadAssetFromUrl(string name, string url, Action<IAsset> callback)
        {
            LoadAssetFromUrl(name, url, Path.GetExtension(url.Split('?')[0]), callback);
        }

        public void LoadAssetFromUrl(string name, string url, string extension, Action<IAsset> callback)
        {
            StartCoroutine(Download(url, bytes =>
            {
                var asset = CreateAsset(name, url, extension, bytes);
                if (asset == null) return;
                SaveLoadManager.AddAssetMapping(name, url);
                callback(asset);
            }));
        }

        public void LoadAssetFromFile(string path, Action<IAsset> callback)
        {
            var asset = CreateAsset(Path.GetFileNameWithoutExtension(path), path, Path.GetExtension(path), File.ReadAllBytes(path));
            if (asset != null) callback(asset);
        }

        public void LoadAssetBundleFromUrl(string url, Action<AssetBundle> callback)
        {
            StartCoroutine(Download(url, bytes => callback(AssetBundle.LoadFromMemory(bytes))));
        }

        private static IEnumerator Download(string url, Action<byte[]> callback)
        {
            using (var www = new WWW(url))
            {
                yield return www;
                if (string.IsNullOrEmpty(www.error))
                    callback(www.bytes);
                else
                    Debug.Log($"Could not load {url}: {www.error}");
            }
        }

        // The extension decides the kind of asset; anything not audio or video is read as an image
        private static IAsset CreateAsset(string name, string url, string extension, byte[] bytes)
        {
            extension = extension.ToLowerInvariant();
            if (AudioExtensions.Contains(extension))
                return new AudioAsset { Name = name, Clip = new AudioClip { name = name } };
            if (VideoExtensions.Contains(extension))
                return new VideoAsset { Name = name, Url = url };

            var image = new Texture2D(2, 2);
            if (image.LoadImage(bytes))
                return new ImageAsset { Name = name, Image = image };
            Debug.Log($"Could not read {url} as an image");
            return null;
        }
    }
}
