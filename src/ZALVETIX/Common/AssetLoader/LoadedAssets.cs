/*
 * Keeps loaded assets and asset bundles by name, plus a list of names still loading. Callers mark
 * a name with AddLoadingAsset and clear it with DoneLoadingAsset, and the two counts report
 * progress.
 */
using System.Collections.Generic;
using UnityEngine;

namespace ZALVETIX.Common.AssetLoader
{
    public class LoadedAssets
    {
        private Dictionary<string, IAsset> Assets { get; } = new Dictionary<string, IAsset>();

        private Dictionary<string, AssetBundle> AssetBundles { get; } = new Dictionary<string, AssetBundle>();

        /// <summary>
        /// A list rather than a set: a name added twice must be marked done twice, because Remove
        /// drops only one occurrence.
        /// </summary>
        public List<string> LoadingAssets { get; } = new List<string>();

        public void AddLoadingAsset(string name)
        {
            LoadingAssets.Add(name);
        }

        public void DoneLoadingAsset(string name)
        {
            LoadingAssets.Remove(name);
        }

        public void AddAsset(string name, IAsset asset)
        {
            // Assigning through the indexer replaces an asset of the same name instead of
            // throwing.
            Assets[name] = asset;
        }

        public IAsset GetAsset(string name)
        {
            return Assets.TryGetValue(name, out var asset) ? asset : null;
        }

        public void AddAssetBundle(string name, AssetBundle bundle)
        {
            AssetBundles[name] = bundle;
        }

        public AssetBundle GetAssetBundle(string name)
        {
            return AssetBundles.TryGetValue(name, out var bundle) ? bundle : null;
        }

        public int NumberOfAssetsLoading()
        {
            return LoadingAssets.Count;
        }

        public int NumberOfAssetsLoaded()
        {
            // An asset and a bundle that share a name count twice, because the two dictionaries
            // are separate.
            return Assets.Count + AssetBundles.Count;
        }
    }
}
