using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets._Project.Scripts.Common.UI;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.GameObjects.Factories;
using ZALVETIX.Common.Persistence;
using ZALVETIX.Common.Scripting.Loader;
using ZALVETIX.Common.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Zenject;

namespace ZALVETIX.Common.Scripting
{
    /// <summary>
    /// Loads script list
    /// </summary>
    public class ScriptLoader : Singleton<ScriptLoader>
    {
        /// <summary>
        /// Responsible for downloading and storing assets
        /// </summary>
        public IPlatformDependentAssetLoader assets;

        [Inject]
        public IPlatformDependentScriptMenu scriptMenu;

        [Inject]
        public InScriptMenuFactory menuFactory;

        [Inject]
        public ISaveLoadManager saver;

        /// <summary>
        /// The cache manager
        /// </summary>
        [Inject]
        public CacheManager CacheManager { get; set; }

        [Inject]
        public IProjectLoader ProjectLoader { get; set; }

        #region Test Model

        string path;

        /// <summary>
        /// While non-empty, any loaded project will be ignored and run directly
        /// </summary>
        public string autoRunScriptUrl;

        private string preloadedBaseUrl;

        private string preloadedAutoRunUrl;

        private string Script { get; set; }


        #endregion

        /// <summary>
        /// True if we began loading a project bundle
        /// </summary>
        private bool startedLoading, injected;

        private void Start()
        {
            //Start autorun if around
            if (!string.IsNullOrEmpty(autoRunScriptUrl))
            {
                // Auto-run skips the project loader entirely, and LoadFromProjectUrl returns
                // before any index download.
                StartCoroutine(LoadFromProjectUrl(null, autoRunScriptUrl));
                return;
            }

            //Start loading project if we haven't already
            if (startedLoading) return;
            // Set before LoadProject so a second Start cannot start another load. With no
            // ProjectLoader bound, nothing loads.
            startedLoading = true;
            ProjectLoader?.LoadProject(LoadFromProjectUrl);
        }

        /// <summary>
        /// Inject the assets resolver
        /// </summary>
        /// <param name="assets"></param>
        [Inject]
        public void InstallDependencies(IPlatformDependentAssetLoader assets)
        {
            this.assets = assets;
            injected = true;
        }

        public void RunScript(Script script)
        {
            PersistentSettings.Instance.CurrentScript = script;
            // CurrentScript must be set before the scene change so the Game scene can read it.
            SceneManager.LoadSceneAsync("Game");
        }

        /// <summary>
        /// Loads a the download project index from the server or locally, and then loads each individiual script
        /// </summary>
        /// <returns></returns>
        public IEnumerator LoadFromProjectUrl(string baseUrl, string autoRunUrl)
        {
            //Mark as loading
            startedLoading = true;

            if(baseUrl != null)
            {
                Debug.Log($"ScriptLoader.LoadFromProjectUrl({baseUrl})");
            }
            else if(autoRunUrl != null)
            {
                Debug.Log($"Autorunning script: {autoRunUrl}");
            }

            //For the autorun we have to quit early
            if (autoRunUrl != null)
            {
                // When an auto-run URL is given it wins over baseUrl. The script gets placeholder
                // metadata and only the shared thetamix.js include.
                var script = new Script
                {
                    Name = "Autorun",
                    Author = "Autorun",
                    Description = "Autorun",
                    Version = 1,
                    Url = autoRunUrl,
                    Javascript = null,
                    Includes = new[] { Controllers.Config.BaseUrl + "/thetamix.js" }
                };

                RunScript(script);

                yield break;
            }

            var json = string.Empty;
            using (var www = new WWW(baseUrl))
            {
                yield return www;

                json = www.text;
            }

            LoadFromIndexFile(json);
        }

        public void LoadFromIndexFile(string json)
        {
            //Deserialize the json to extract scripts
            var index = JsonUtility.FromJson<ScriptIndexObject>(json);
            // Only items targeting HoloLens, WindowsMixedReality or Desktop are kept. A missing
            // index or menuItems yields null and stops here.
            var scriptObjects = index?.menuItems?.Where(scr => scr.targets.Contains("HoloLens") ||
                             scr.targets.Contains("WindowsMixedReality") ||
                             scr.targets.Contains("Desktop"))?.ToList();
            var scripts = new List<Script>();
            var loadedObjects = new List<MixModel>();

            //No menu items is an error condition
            if (scriptObjects == null)
            {
                return;
            }

            foreach (var scriptObject in scriptObjects)
            {

                // The item is changed in place. Replace removes every "local:" occurrence, not
                // just the prefix, and the rest resolves under Application.dataPath.
                if (scriptObject.fileName.StartsWith("local:"))
                {
                    //Extract the path
                    var dirtyPath = scriptObject.fileName.Replace("local:", string.Empty);

                    //Resolve the path relative to the data folder
                    scriptObject.fileName = Path.Combine(Application.dataPath, dirtyPath);
                }

                //Make sure it's a valid script, otherwise skip
                if (!scriptObject.fileName.Contains("http") && !File.Exists(scriptObject.fileName))
                {
                    continue;
                }

                var script = new Script
                {
                    Name = scriptObject.name,
                    Author = scriptObject.author,
                    Description = scriptObject.description,
                    Version = scriptObject.revision,
                    Url = scriptObject.fileName,
                    Javascript = null,
                    Includes = scriptObject.includes.ToArray()
                };
                scripts.Add(script);
                // Both lists grow together, so index s in LoadScriptData pairs each script with
                // its thumbnail source.
                loadedObjects.Add(scriptObject);

            }

            LoadScriptData(assets, loadedObjects, scripts);
        }

        /// <summary>
        /// Loads the script thumbnails, then adds the scripts to the menu
        /// </summary>
        /// <param name="assets"></param>
        /// <param name="scriptObjects"></param>
        /// <param name="scripts"></param>
        private void LoadScriptData(IPlatformDependentAssetLoader assets, List<MixModel> scriptObjects, List<Script> scripts)
        {
            // s walks scriptObjects in step with scripts. loadedScripts counts finished thumbnail
            // callbacks.
            var s = 0;
            var loadedScripts = 0;

            // no scripts to load -keep our json list or die
            if (scripts == null || assets == null)
            {
                return;
            }

            foreach (var script in scripts)
            {

                #region Load Thumbnail

                assets.LoadAssetFromUrl(
                    "Thumbnail",
                    scriptObjects[s].thumbnail,
                    ".png",
                    asset => {
                        //Cache the thumbnail
                        script.Thumbnail = ((ImageAsset)asset).Image;

                        //Check if the script is fully loaded and we should render
                        loadedScripts++;
                        // The menu is filled once, after the last thumbnail arrives, in list order
                        // whatever order the callbacks come in. With an empty list no callback
                        // runs and Load is never called.
                        if (loadedScripts == scripts.Count)
                        {
                            Load(scripts);
                        }
                    }
                );

                #endregion



                s++;
            }
        }

        public void Load(List<Script> scripts)
        {
            foreach (var script in scripts)
            {
                scriptMenu.AddScript(script);
            }
        }
    }
}
