/*
 * Loads desktop assets from urls or local files and turns their bytes into image, audio or video
 * assets. Url loads and asset bundles run as coroutines on this component, so their callbacks
 * arrive in a later frame; file loads read synchronously and call back at once. The save/load
 * manager comes through the [Inject] method and has to be set before a url asset finishes, because
 * every finished url asset is recorded there by name and url. Bundles use the same download path
 * but are not recorded.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.Persistence;
using UnityEngine;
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
            // The query string is cut off first, so "clip.ogg?v=2" yields ".ogg"; a url with no
            // extension yields an empty string and is read as an image.
            LoadAssetFromUrl(name, url, Path.GetExtension(url.Split('?')[0]), callback);
        }

        public void LoadAssetFromUrl(string name, string url, string extension, Action<IAsset> callback)
        {
            StartCoroutine(Download(url, bytes =>
            {
                var asset = CreateAsset(name, url, extension, bytes);
                // This runs for failed downloads too, because Download still calls back with empty
                // bytes.
                SaveLoadManager.AddAssetMapping(name, url);
                callback(asset);
            }));
        }

        public void LoadAssetFromFile(string path, Action<IAsset> callback)
        {
            // The name is the file name without its extension; File.ReadAllBytes throws for a
            // missing file, and file assets are not recorded with the save/load manager.
            callback(CreateAsset(Path.GetFileNameWithoutExtension(path), path, Path.GetExtension(path), File.ReadAllBytes(path)));
        }

        public void LoadAssetBundleFromUrl(string url, Action<AssetBundle> callback)
        {
            StartCoroutine(Download(url, bytes => callback(AssetBundle.LoadFromMemory(bytes))));
        }

        private static IEnumerator Download(string url, Action<byte[]> callback)
        {
            // Yielding the request resumes the coroutine once it is done; the using block disposes
            // it after the callback returns.
            using (var www = new WWW(url))
            {
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                    Debug.Log($"Could not load {url}: {www.error}");
                // What could not be had goes on as no bytes: a blank image, a null bundle
                callback(string.IsNullOrEmpty(www.error) ? www.bytes : new byte[0]);
            }
        }

        // The extension decides the kind of asset; anything not audio or video is read as an image, blank when unreadable
        private static IAsset CreateAsset(string name, string url, string extension, byte[] bytes)
        {
            // Lower-casing lets ".MP3" or ".Mp4" match the lists.
            extension = extension.ToLowerInvariant();
            if (AudioExtensions.Contains(extension))
                return new AudioAsset { Name = name, Clip = new AudioClip { name = name } };
            // A video keeps only its url; the downloaded bytes are not stored in the asset.
            if (VideoExtensions.Contains(extension))
                return new VideoAsset { Name = name, Url = url };

            // The 2x2 size is only a start, because LoadImage resizes the texture to the decoded
            // image.
            var image = new Texture2D(2, 2);
            if (!image.LoadImage(bytes))
                Debug.Log($"Could not read {url} as an image");
            return new ImageAsset { Name = name, Image = image };
        }
    }
}
