/*
 * Downloads files from URLs into a cache folder under the app's persistent data path, names each
 * file by an MD5 hash of its URL, and serves the results as textures or local file paths.
 * GetTexture2D and GetLocalMoviePath only put the URL at the front of ToCache and return null
 * until the file is on disk. Each frame, Update starts at most one CacheFileFromUrl coroutine and
 * treats the item as done once its file exists. For glTF files the coroutine also fetches each
 * relative "uri" dependency into the same hashed folder. The shared overwriteNextItem flag makes
 * IsCached report false for every URL until the next download starts.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

namespace ZALVETIX.Common.Persistence
{
    public class CacheManager : MonoBehaviour
    {
        /// <summary>
        /// Pending URLs, with index 0 started next. The getters insert at the front, so the newest
        /// request goes ahead of older ones.
        /// </summary>
        public List<string> ToCache { get; set; }

        /// <summary>
        /// URLs with a running download. Update adds to it only when it is empty, so it holds at
        /// most one entry and downloads run one at a time.
        /// </summary>
        public List<string> CurrentlyCaching { get; set; }

        private string CacheDirectory { get; set; }

        private void Awake()
        {
            ToCache = new List<string>();
            CurrentlyCaching = new List<string>();
            // Default root. GetFilePath builds every cache path from CacheDirectory, so a later
            // SetCacheDirectory moves all lookups to the new root.
            CacheDirectory = Path.Combine(Application.persistentDataPath, "Cache");
            if (!Directory.Exists(CacheDirectory))
            {
                Directory.CreateDirectory(CacheDirectory);
            }
        }

        private void Start()
        {

        }

        private void Update()
        {
            // Completion is seen by the file appearing on disk, not by the coroutine ending. For
            // glTF the main file is written after its dependencies, so the main file's presence
            // implies they are there too.
            if (CurrentlyCaching.Count > 0 && IsCached(CurrentlyCaching[0]))
            {
                UnityEngine.Debug.Log("Done caching " + CurrentlyCaching[0]);
                if (ToCache.Count > 0 && ToCache.Contains(CurrentlyCaching[0]))
                {
                    ToCache.Remove(CurrentlyCaching[0]);
                }
                CurrentlyCaching.RemoveAt(0);
            }

            if (ToCache.Count > 0 && CurrentlyCaching.Count == 0)
            {
                var cache = IsCached(ToCache[0]);

                // A file already on disk with no overwrite requested is dropped from the queue
                // without a download.
                if (!cache || overwriteNextItem)
                {
                    var url = ToCache[0];
                    CurrentlyCaching.Add(url);

                    UnityEngine.Debug.Log("Starting caching: " + url);
                    StartCoroutine(CacheFileFromUrl(url));
                    // Cleared right after one download starts, so a forced overwrite applies to a
                    // single item.
                    overwriteNextItem = false;
                }
                else if (ToCache.Count > 0)
                {
                    UnityEngine.Debug.Log($"Already Cached: {ToCache[0]}");
                    ToCache.RemoveAt(0);
                }
            }
        }

        public void SetCacheDirectory(string cacheDirectory)
        {
            CacheDirectory = cacheDirectory;
        }

        internal void ClearCache()
        {
            // Deletes the whole tree, root folder included. WriteToCache creates missing parent
            // folders, so later writes still succeed.
            Directory.Delete(CacheDirectory, true);
        }

        private bool overwriteNextItem;
        public void ForceOverwrite()
        {
            // While set, IsCached returns false for every URL, not only the one being replaced.
            overwriteNextItem = true;
        }

        public Texture2D GetTexture2D(string url, bool overwriteExisting)
        {
            // The flag only ever turns on here; Update clears it when it starts the next download.
            overwriteNextItem = overwriteNextItem || overwriteExisting;
            if (IsCached(url) && !overwriteExisting)
            {
                return LoadTexture2DFromCache(url);
            }
            else if (!ToCache.Contains(url) && !CurrentlyCaching.Contains(url))
            {
                ToCache.Insert(0, url);
            }
            // Returns a texture only if the file already exists. While the overwrite flag is set
            // IsCached is false, so the result is null, and the caller keeps calling until Update
            // has finished the download.
            return IsCached(url) ? LoadTexture2DFromCache(url) : null;
        }

        public Texture2D GetTexture2D(string url)
        {
            return GetTexture2D(url, false);
        }

        private Texture2D LoadTexture2DFromCache(string url)
        {
            var bytes = File.ReadAllBytes(GetFilePath(url));
            // The 4x4 size is a placeholder; LoadImage resizes the texture to the decoded image's
            // dimensions.
            var texture = new Texture2D(4, 4, TextureFormat.RGBAFloat, false);
            texture.LoadImage(bytes);
            return texture;
        }

        /// <summary>
        /// Queues the URL the same way as GetTexture2D, but returns the local path for a player to
        /// open, or null until the file is cached.
        /// </summary>
        public string GetLocalMoviePath(string url)
        {
            if (IsCached(url))
            {
                return GetFilePath(url);
            }
            else if (!ToCache.Contains(url) && !CurrentlyCaching.Contains(url))
            {
                UnityEngine.Debug.Log("Adding to cache queue");
                ToCache.Insert(0, url);
            }
            return null;
        }

        private string scriptId;

        public IEnumerator CacheFileFromUrl(string url, string extension)
        {
            string filePath = string.Empty;
            byte[] bytes;

            using (WWW www = new WWW(url))
            {
                // Waits for the request to finish; the error string is empty or null on success.
                yield return www;
                if (!string.IsNullOrEmpty(www.error))
                {
                    print(string.Format("Error downloading file: {0}  Trying again.", url));
                    // Removing the URL from both lists lets Update start the next item. The URL is
                    // queued again only when a getter asks for it again.
                    CurrentlyCaching.Remove(url);
                    ToCache.Remove(url);
                    yield break;
                }
                bytes = www.bytes;

                // The extension is added after the hashed name, so IsCached must be given the same
                // extension to find the file.
                filePath = GetFilePath(url) + extension;
            }

            if (extension.Contains("gltf") || url.EndsWith("gltf"))
            {
                // Takes the value of every "uri" key in the glTF JSON text and skips embedded
                // "data:" URIs, which need no download.
                var dependencies =
                Regex.Matches(Encoding.UTF8.GetString(bytes), "\"uri\"\\s*:\\s*\"(?!data:)([^\"]*)\"")
                    .Select(match => match.Groups[1].Value);
                UnityEngine.Debug.Log("Dependencies:" + dependencies);

                //Geometry is in url/bin.bin
                var baseUrl = AbsoluteUriPath(url);

                // Local folder of the cached glTF file, ending in a separator. Example:
                // .../Cache/H/H.gltf gives .../Cache/H/.
                var folder = new Uri(AbsoluteUriPath(filePath)).LocalPath;

                foreach (var dependency in dependencies)
                {
                    // Each dependency keeps its relative path under the glTF's cache folder, the
                    // same layout it has relative to the glTF URL on the server.
                    var path = $"{folder}{dependency}";
                    // A relative uri such as "../x.bin" would resolve outside the folder, so it is
                    // neither downloaded nor written.
                    if (!IsInsideFolder(folder, path))
                    {
                        print(string.Format("Skipping dependency outside of cache folder: {0}", dependency));
                        continue;
                    }

                    var dependencyUrl = baseUrl + $"{dependency}";

                    using (WWW www = new WWW(dependencyUrl))
                    {
                        yield return www;
                        if (!string.IsNullOrEmpty(www.error))
                        {
                            print(string.Format("Error downloading file: {0}  Trying again.", dependencyUrl));
                            // Any failed dependency drops the main URL, and the main file is never
                            // written.
                            CurrentlyCaching.Remove(url);
                            ToCache.Remove(url);
                            yield break;
                        }
                        WriteToCache(path, www.bytes);
                    }
                }
            }

            // The main file is written last; Update watches for it to mark the item done.
            WriteToCache(filePath, bytes);
        }

        private static bool IsInsideFolder(string folder, string path)
        {
            // GetFullPath resolves "." and ".." segments before the prefix test.
            var root = Path.GetFullPath(folder);
            if (!root.EndsWith(Path.DirectorySeparatorChar.ToString()) && !root.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
            {
                // The trailing separator keeps a sibling such as ".../H2" from passing as inside
                // ".../H".
                root += Path.DirectorySeparatorChar;
            }
            return Path.GetFullPath(path).StartsWith(root, StringComparison.Ordinal);
        }

        protected static string AbsoluteUriPath(string gltfPath)
        {
            var gltfUri = new Uri(gltfPath);
            var baseUrl = gltfUri.AbsoluteUri.Remove(gltfUri.AbsoluteUri.Length - gltfUri.Query.Length - gltfUri.Segments[gltfUri.Segments.Length - 1].Length);
            return baseUrl;
        }

        public IEnumerator CacheFileFromUrl(string url)
        {
            // Yielding the inner IEnumerator makes Unity run it as a nested coroutine with an
            // empty extension.
            yield return CacheFileFromUrl(url, string.Empty);
        }

        private void WriteToCache(string filePath, byte[] data)
        {
            if (File.Exists(filePath))
                File.Delete(filePath);

            UnityEngine.Debug.Log("Writing to path: " + filePath);
            // Creates the parent folder, which glTF files need for their hash subfolder.
            new FileInfo(filePath).Directory?.Create();
            File.WriteAllBytes(filePath, data);
        }

        public bool IsCached(string url)
        {
            return IsCached(url, string.Empty);
        }

        public bool IsCached(string url, string extension)
        {
            if (overwriteNextItem)
            {
                return false;
            }
            // Example: for a glTF URL with hash H this is CacheDirectory/H/H.gltf plus the
            // extension argument.
            var path = GetFilePath(url) + extension;
            return File.Exists(path);
        }

        public string GetFilePath(string url)
        {
            var extension = Path.GetExtension(url);
            var hash = GetHash(url);
            // glTF files get a subfolder named after their hash so their dependencies can sit
            // beside them. Other files sit directly in CacheDirectory as hash plus extension, e.g.
            // H.png.
            var folderName =
                extension != null && extension.Contains("gltf")
                    ? hash
                    : string.Empty;
            var file = folderName == string.Empty
                ? hash + extension
                : folderName + "/" + hash + extension;
            var path = Path.Combine(CacheDirectory, file);

            return path;
        }

        private static string GetHash(string input)
        {
            byte[] data = Encoding.UTF8.GetBytes(input);
            return GetHash(data);
        }

        private static string GetHash(byte[] data)
        {
            MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
            byte[] computedHash = md5.ComputeHash(data);
            // The 16-byte digest becomes 24 Base64 characters. '/' is replaced because it would
            // split the name into folders; '+' and '=' are kept.
            return Convert.ToBase64String(computedHash).Replace('/', '_');
        }
    }
}
