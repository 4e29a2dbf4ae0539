/*
 * Loads assets through the injected loader and shows each one in a new exhibit box from the
 * injected factory. The file and URL paths both end in InstantiateAsset-style logic: the asset is
 * instantiated under a name and the object is passed to ExhibitBox.SetObject. The asset-bundle
 * path instead loads, instantiates and prints each asset in the bundle. Start creates the
 * loadedAssets list before calling LoadTest.
 */
using System.Collections.Generic;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.UI;
using UnityEngine;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.GameObjects.Factories;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Persistence;
using Zenject;

namespace ZALVETIX._Test
{
    public class AssetLoaderTest : MonoBehaviour
    {
        [Inject]
        public IPlatformDependentAssetLoader assets;

        [Inject]
        public ExhibitBoxFactory exhibitBoxFactory;

        List<IAsset> loadedAssets;

        void Start()
        {
            loadedAssets = new List<IAsset>();
            LoadTest();
        }

        public void LoadTest()
        {
        }

        public void LoadAsset(string path)
        {
            IAsset asset = null;
            // The next line sees the asset only if the loader calls this callback before
            // returning. Otherwise asset is still null, o becomes null, and SetObject receives
            // null.
            assets.LoadAssetFromFile(path, a => asset = a);
            var o = asset?.Instantiate("Object: " + path);
            // Each call creates a separate exhibit box, and the factory provides the ExhibitBox
            // component read on the next line.
            var exhibitBox = exhibitBoxFactory.Create();
            ExhibitBox exhibitBoxScript = exhibitBox.GetComponent<ExhibitBox>();

            exhibitBoxScript.SetObject(o);
        }

        public void InstantiateAsset(string name, IAsset asset)
        {
            Debug.Log("Instantiating object..");
            var o = asset.Instantiate(name);
            var exhibitBox = exhibitBoxFactory.Create();
            ExhibitBox exhibitBoxScript = exhibitBox.GetComponent<ExhibitBox>();

            exhibitBoxScript.SetObject(o);     
        }

        public void LoadAssetFromUrl(string name, string path)
        {
            // The object name gets the prefix "Object ", so LoadAssetFromUrl("ship", …) produces
            // an object named "Object ship".
            assets.LoadAssetFromUrl(name, path, a => InstantiateAsset("Object " + name, a));
        }

        public void DoStuffWithBundle(AssetBundle b)
        {
            // This local variable named assets hides the injected loader field for the rest of the
            // method.
            var assets = b.GetAllAssetNames();
            foreach (var asset in assets)
            {
                print(asset);
                var obj = b.LoadAsset(asset);
                var type = obj.GetType();
                // LoadAsset is called a second time for the copy that gets instantiated, and the
                // name printed below is that copy's.
                var originalAsset = Object.Instantiate(b.LoadAsset(asset));
                print(originalAsset.name);
            }
        }

        public void LoadAssetBundleFromUrl(string path)
        {
            assets.LoadAssetBundleFromUrl(path, DoStuffWithBundle);
        }
    }
}
