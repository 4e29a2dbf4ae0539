using System;
using System.Collections.Generic;
using System.Linq;
using ModestTree;
using ZALVETIX.GameObjects.Utility;
using ZALVETIX.Common;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.UI;
using ZALVETIX.Common.UI.PortableMenu;
using TMPro;
using UnityEngine;

namespace ZALVETIX.Common.Scripting.API
{
    public class ScriptApiAssets
    {
        /// <summary>
        /// Loads an asset bundle from a specified URL
        /// </summary>
        /// <param name="url">The Url to download the bundle from</param>
        /// <param name="name">The name of the bundle</param>
        public static void LoadAssetBundleFromUrl(string url, string name)
        {
            // Marked as loading before the download starts, so the count already includes it when
            // the callback marks it done.
            ScriptManager.Instance.LoadedAssets.AddLoadingAsset(name);
            ScriptManager.Instance.Assets.LoadAssetBundleFromUrl(url, ab =>
            {
                // The bundle is stored before it is marked done, so a script waiting for the
                // loading count to reach zero can find it.
                ScriptManager.Instance.LoadedAssets.AddAssetBundle(name, ab);
                ScriptManager.Instance.LoadedAssets.DoneLoadingAsset(name);
            });
        }

        /// <summary>
        /// Loads an asset from its URL
        /// </summary>
        /// <param name="url">The URL to download the asset from</param>
        /// <param name="name">The name of the asset</param>
        public static void LoadAssetFromUrl(string url, string name)
        {
            ScriptManager.Instance.LoadedAssets.AddLoadingAsset(name);
            ScriptManager.Instance.Assets.LoadAssetFromUrl(name, url, a =>
            {
                // The asset takes the script-given name, which is also its lookup key.
                a.Name = name;
                ScriptManager.Instance.LoadedAssets.AddAsset(name, a);
                ScriptManager.Instance.LoadedAssets.DoneLoadingAsset(name);
            });
        }

        /// <summary>
        /// A method that returns the number of assets, which are loading at a given time
        /// </summary>
        public static float NumberOfAssetsLoading()
        {
            return ScriptManager.Instance.LoadedAssets.NumberOfAssetsLoading();
        }


        /// <summary>
        /// A method that returns the number of assets, which are done loading at a given time
        /// </summary>
        public static float NumberOfAssetsLoaded()
        {
            return ScriptManager.Instance.LoadedAssets.NumberOfAssetsLoaded();
        }

        public static void SetWebTexture(GameObject obj, string url)
        {
            // Assets that are not images are ignored.
            ScriptManager.Instance.Assets.LoadAssetFromUrl("tex", url, asset =>
            {
                var ia = asset as ImageAsset;
                if (ia == null) return;
                var texture = ia.Image;
                ScriptApi.SetTexture(obj, texture);
            });
        }

        /// <summary>
        /// Loads a GameObject from an assetbundle into the world, and parents it under the anchor
        /// </summary>
        /// <param name="objectName">The name of the GameObject to load on the asset bundle</param>
        /// <param name="bundleName">The name of the asset bundle to load from</param>
        /// <returns></returns>
        public static GameObject CreatePlaceableItemFromBundle(string objectName, string bundleName)
        {
            // The bundle must already be loaded under bundleName. LoadAsset returns null for an
            // unknown objectName.
            var loadedAsset = ScriptManager.Instance.LoadedAssets.GetAssetBundle(bundleName).LoadAsset(objectName) as
                              GameObject;

            var instantiatedAsset = GameObject.Instantiate(loadedAsset);

            var renderers = instantiatedAsset.GetComponentsInChildren<Renderer>();
            foreach (var renderer in renderers)
            {
                if (renderer == null) continue;

                var mat = renderer.material;
                if (mat == null) continue;
            }

            ScriptApi.AssureObjectHasWrapper(instantiatedAsset);

            return instantiatedAsset;
        }

        /// <summary>
        /// Creates a new GameObject from an Asset that is in the asset library
        /// </summary>
        /// <param name="name">The name to give the new instance of the game object</param>
        /// <returns></returns>
        public static GameObject CreatePlaceableItem(string name)
        {
            // An unknown asset name returns null before any box is created.
            var newObj = ScriptManager.Instance.LoadedAssets.GetAsset(name)?.Instantiate(name);

            if (newObj == null) return null;

            // The wrapper goes on the inner object, but the box is what gets returned.
            var structure = ScriptManager.Instance.ExhibitBoxFactory.Create().GetComponent<ExhibitBox>();
            structure.SetObject(newObj);

            ScriptApi.AssureObjectHasWrapper(newObj);

            return structure.gameObject;
        }

        /// <summary>
        /// Gets a GameObject from an asset in the asset library with a custom name
        /// </summary>
        /// <param name="itemName">Name of the asset</param>
        /// <param name="instanceName">The name to give the GameObject</param>
        /// <returns></returns>
        public static GameObject CreateNamedItem(string itemName, string instanceName)
        {
            var go = ScriptManager.Instance.LoadedAssets.GetAsset(itemName)?.Instantiate(instanceName);
            if (go == null) return null;
            // The name is set again after instantiation.
            go.name = instanceName;
            return go;
        }

        /// <summary>
        /// Creates a new GameObject with a custom Unity name from an asset from the asset library without an exhibit box around it
        /// </summary>
        /// <param name="name">Name to give the GameObject instance</param>
        /// <returns></returns>
        public static GameObject CreateItem(string name)
        {
            return ScriptManager.Instance.LoadedAssets.GetAsset(name)?.Instantiate(name);
        }

        /// <summary>
        /// Exhibits a GameObject for editing. This adds an exhibit box around the object which allows it to be grabbed and manipultated
        /// </summary>
        /// <param name="obj">The object to wrap with an exhibit box</param>
        /// <returns>A new GameObject which has the object as a child</returns>
        public static GameObject Exhibit(GameObject obj)
        {
            var box = ScriptManager.Instance.ExhibitBoxFactory.Create().GetComponent<ExhibitBox>();
            box.SetObject(obj);

            // Scaled to 0.3 after it is placed in the box.
            GameObjectUtility.ScaleToFill(obj, 0.3f);

            // Add the ClickEvent Because the default for Click is to open the Exhibit Box
            var evt = obj.GetComponentInChildren<Collider>().gameObject.AddComponent<OnClickEvent>();
            // Clicking the object makes the box editable.
            evt.ClickAction = () => box.SetEditable(true);
            evt
                .SetDependencies(ScriptManager.Instance.Gestures);

            ScriptApi.AssureObjectHasWrapper(obj);

            return box.gameObject;
        }

        /// <summary>
        /// Creates a new Text which is dynamic based on the view of the person
        /// </summary>
        /// <param name="text">The text to write to the GameObject</param>
        /// <returns></returns>
        public static GameObject Text(string text)
        {
            var obj = new GameObject();
            var textArea = obj.AddComponent<TextMeshPro>();
            textArea.text = text;

            textArea.rectTransform.localScale = new Vector3(1, 1, 1);
            textArea.fontSize = 3;

            // The text container resizes to fit the text.
            textArea.autoSizeTextContainer = true;

            var meshCollider = obj.AddComponent<MeshCollider>();
            meshCollider.sharedMesh = textArea.mesh;

            return obj;
        }

        /// <summary>
        /// Changes the text on a specific object
        /// </summary>
        /// <param name="obj">The GameObject to modify</param>
        /// <param name="text">The string to update the text to</param>
        public static void ChangeText(GameObject obj, string text)
        {
            var textArea = obj.GetComponentInChildren<TextMeshPro>();
            if (textArea != null)
            {
                textArea.text = text;
            }
        }

        /// <summary>
        /// Changes the Font Size on a specific element
        /// </summary>
        /// <param name="obj">The GameObject to modify</param>
        /// <param name="fontSize">The size in meters to increase the text bying</param>
        public static void FontSize(GameObject obj, float fontSize)
        {
            var textArea = obj.GetComponentInChildren<TextMeshPro>();
            if (textArea != null)
            {
                textArea.fontSize = fontSize;
            }
        }

        /// <summary>
        /// Plays a looping sound on the specified object. Used for playing ambiance sounds.
        /// </summary>
        /// <param name="obj">GameObject to attach audio source and play looping sound</param>
        public static void Loop(GameObject obj)
        {
            // Only the first AudioSource in the hierarchy is affected.
            if (obj.GetComponentInChildren<AudioSource>() != null)
            {
                obj.GetComponentInChildren<AudioSource>().loop = true;
                obj.GetComponentInChildren<AudioSource>()?.Play();
            }
        }

        /// <summary>
        /// Plays a sound on an object
        /// </summary>
        /// <param name="obj">GameObject to attach audio source and play sound</param>
        public static void Play(GameObject obj)
        {
            // Starts both video and audio when present.
            obj.GetComponentInChildren<VideoOptions>()?.PlayVideo();

            if (obj.GetComponentInChildren<AudioSource>() != null)
            {
                obj.GetComponentInChildren<AudioSource>().loop = false;
                obj.GetComponentInChildren<AudioSource>()?.Play();
            }
        }

        /// <summary>
        /// Pauses playback of the audio and video (if any otherwise fails) on the specified object
        /// </summary>
        /// <param name="obj">The GameObject to pause sound and video (if any otherwise fails) on </param>
        public static void Pause(GameObject obj)
        {
            obj.GetComponentInChildren<VideoOptions>()?.PauseVideo();
            obj.GetComponentInChildren<AudioSource>()?.Pause();
        }

        /// <summary>
        /// Stops playback of the audio and video (if any otherwise fails) on the specified object
        /// </summary>
        /// <param name="obj">The GameObject to stop sound and video (if any otherwise fails) on </param>
        public static void Stop(GameObject obj)
        {
            obj.GetComponentInChildren<VideoOptions>()?.StopVideo();
            obj.GetComponentInChildren<AudioSource>()?.Stop();
        }

        /// <summary>
        /// Destroys every object in the world which was created from the Asset 
        /// </summary>
        public static void DestroyAssets()
        {
            var holograms = UnityEngine.Object.FindObjectsOfType<HologramInfo>()
                .Select(hi => hi.gameObject).ToList();

            // Destroy is deferred to the end of the frame, so these objects still exist for the
            // rest of this call.
            while (!holograms.IsEmpty())
            {
                var first = holograms[0];
                holograms.RemoveAt(0);
                UnityEngine.Object.Destroy(first);
            }

            // Every descendant of the anchor, inactive ones included, is destroyed except the
            // anchor and anything inside or above a PortableMenu. Ancestors are kept so the menu
            // does not go down with its parent. An Anchor must exist.
            var anchor = UnityEngine.Object.FindObjectOfType<Persistence.Anchor>();
            var transforms =
                anchor.GetComponentsInChildren<Transform>(true)
                    .Where(ob => ob.GetComponentInParent<PortableMenu>(true) == null && ob.GetComponentInChildren<PortableMenu>(true) == null)
                    .ToArray();
            if (transforms != null)
            {
                for (var i = 0; i < transforms.Length; i++)
                {
                    if (transforms[i] != anchor.transform)
                        UnityEngine.Object.Destroy(transforms[i].gameObject);
                }
            }
        }

        /// <summary>
        /// Adds an element to a list which it is passed
        /// </summary>
        /// <param name="words">The list to add a new word to</param>
        /// <param name="word">The word to add</param>
        public static void Add(List<string> words, string word)
        {
            words.Add(word);
        }

        /// <summary>
        /// Returns a new list of string
        /// </summary>
        /// <returns></returns>
        public static List<string> List()
        {
            return new List<string>();
        }

        /// <summary>
        /// Creates a new Image Gallery item from the asset library. The name of the 
        /// image in the asset library can be supplied in lieu of ImageAssets
        /// </summary>
        /// <returns></returns>
        /// <param name="imageNames">Provide a sequence of Strings which correspond to the names of images in the asset library</param>
        public static GameObject Gallery(params object[] imageNames)
        {
            // Entries that are not strings are dropped without notice.
            var names = imageNames.OfType<string>().ToArray();
            return CreateGallery(names);
        }

        /// <summary>
        /// Creates a new image gallery of ImageAssets.
        /// The User can click controls to manipulate the 
        /// gallery and move it about easily
        /// </summary>
        /// <param name="imageAssets">A list of image assets to create the gallery from</param>
        /// <returns>A GameObject memorializing the new gallery</returns>
        public static GameObject CreateGallery(params string[] imageAssets)
        {
            var go = new GameObject();
            var gallery = go.AddComponent<Common.AssetLoader.IAssets.GalleryAssetScript>();
            gallery.SetDependencies(ScriptManager.Instance.Gestures);
            // Each named asset is cast to ImageAsset, so a loaded asset of another type throws
            // InvalidCastException.
            gallery.Initialize(
                    imageAssets.Select(
                        name => (ImageAsset) ScriptManager.Instance.LoadedAssets.GetAsset(name)).ToArray());

            ScriptApi.AssureObjectHasWrapper(go);

            return go;
        }


        /// <summary>
        /// Hides the structure boxes around objects in the world so that they can no longer be edited
        /// </summary>
        public static void RemoveExhibitBoxes()
        {
            var anchor = UnityEngine.Object.FindObjectOfType<Persistence.Anchor>();
            var boxes = anchor.GetComponentsInChildren<ExhibitBox>();

            foreach (var box in boxes)
            {
                var structure = box.Object;
                // The object is detached before its box is destroyed so that it survives. It moves
                // to the scene root and keeps its world pose.
                structure.transform.parent = null;
                UnityEngine.Object.Destroy(box.gameObject);
            }
        }
    }
}
