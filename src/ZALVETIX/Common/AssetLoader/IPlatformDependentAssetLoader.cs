/*
 * Lets each platform supply its own loading of named assets from a URL or file, and of asset
 * bundles from a URL, with results delivered through callbacks.
 */
using System;
using UnityEngine;

namespace ZALVETIX.Common.AssetLoader
{
    public interface IPlatformDependentAssetLoader
    {
        void LoadAssetFromUrl(string name, string url, Action<IAsset> callback);

        void LoadAssetFromUrl(string name, string url, string extension, Action<IAsset> callback);

        void LoadAssetFromFile(string path, Action<IAsset> callback);

        void LoadAssetBundleFromUrl(string url, Action<AssetBundle> callback);
    }
}
