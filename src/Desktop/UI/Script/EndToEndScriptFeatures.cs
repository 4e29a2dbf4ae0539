/*
 * Sets up a sample script in the scripting menu. On start it loads an image from a URL through the
 * injected asset loader, and the completion callback builds a Script from that image. The callback
 * adds the script to the injected script menu and then hides the menu. DoneLoadingScript reads the
 * JavaScript from a text resource and embeds it. DoneLoadingWebScript leaves the JavaScript null
 * and sets a Url instead. Both callbacks cast the delivered asset to ImageAsset, so the loader
 * must deliver an image asset for that URL.
 */
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.GameObjects.Factories;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.UI;
using UnityEngine;
using Zenject;
using ZALVETIX.Common.Persistence;
using ZALVETIX.Common.Scripting.API;

namespace Assets._Test
{
    public class EndToEndScriptFeatures : MonoBehaviour
    {
        [Inject]
        public IPlatformDependentAssetLoader assets;

        [Inject]
        public IPlatformDependentScriptMenu scriptMenu;

        [Inject]
        public InScriptMenuFactory menuFactory;

        [Inject]
        public ISaveLoadManager saver;

        string Script { get; set; }

        void Start()
        {
            // The first argument names the loaded asset. The loader then hands the asset to
            // DoneLoadingScript.
            assets.LoadAssetFromUrl("SpaceInvadersLogo", "https://i.ytimg.com/vi/k9oyDTR0EwQ/maxresdefault.jpg", DoneLoadingScript);
        }

        void DoneLoadingWebScript(IAsset asset)
        {
            // A direct cast, so any asset that is not an ImageAsset throws InvalidCastException
            // here.
            var imageAsset = (ImageAsset)asset;
            var image = imageAsset.Image;
            // With Javascript null, the only source this script carries is its Url.
            var s = new Script()
                        {
                            Name = "Web Example Script",
                            Description = "An example script that pulls the script from a GitHub Gist.",
                            Javascript = null,
                            Url = "https://scripts.example/raw/example-script",
                            Thumbnail = image,
                            Author = "Sample Author",
                            Version = 0.1f
                        };
            scriptMenu.AddScript(s);
            scriptMenu.HideMenu();
        }

        void DoneLoadingScript(IAsset asset)
        {
            var imageAsset = (ImageAsset)asset;
            var image = imageAsset.Image;
            // Resources.Load looks for a TextAsset named EndToEndScriptFeatures inside a Resources
            // folder. It returns null if there is none, and the next line would then throw.
            var textAsset = (TextAsset)Resources.Load("EndToEndScriptFeatures", typeof(TextAsset));
            var js = textAsset.text;

            Debug.Log(js);

            var s = new Script()
                        {
                            Name = "End2End Example Script",
                            Description = "An example script container all relevant features of the scripting engine.",
                            Javascript = js,
                            Thumbnail = image,
                            Author = "Sample Author",
                            Version = 0.1f
                        };
            // The script is added first and the menu hidden afterwards, so the new entry exists
            // before the menu goes out of view.
            scriptMenu.AddScript(s);
            scriptMenu.HideMenu();
        }
    }
}
