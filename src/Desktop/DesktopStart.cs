/*
 * Wires the desktop build together without a container. Main chooses the project loader from an
 * optional fourth argument. Configure has to run before any scene loads: it sets paths and the
 * base url, creates the persistent Services object with input, asset loading, save/load and the
 * prefab factories, and subscribes Fill to scene loads. Fill builds each scene's camera and
 * objects by hand, one set for the scene named Game and a menu set for every other scene, records
 * the scene-level objects in SceneObjects, and then injects into the new roots. Inject matches
 * each [Inject] member by reflection, looking in SceneObjects before Services.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Assets._Project.Scripts.Common.SceneControllers;
using Assets._Project.Scripts.Common.Scripting.Loader;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.Controllers;
using ZALVETIX.Common.Input.Utility;
using ZALVETIX.Common.Persistence;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.Scripting.API;
using ZALVETIX.Common.Scripting.Loader;
using ZALVETIX.Common.UI;
using ZALVETIX.Desktop.AssetLoader;
using ZALVETIX.Desktop.Input;
using ZALVETIX.Desktop.Persistence;
using ZALVETIX.Desktop.UI;
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;
using UnityEngine.SceneManagement;
using Zenject;
using Object = UnityEngine.Object;

namespace ZALVETIX.Desktop
{
    // The desktop start: fills each scene when it loads, creates the services once and injects them (no Zenject container here)
    public static class DesktopStart
    {
        /// <summary>
        /// Component type added to each non-Game scene's ScriptLoader; it is read at every Fill, so
        /// a change applies from the next scene load.
        /// </summary>
        public static Type ProjectLoaderType = typeof(ApiKeyProjectLoader);

        /// <summary>
        /// Created once in Configure; searched after SceneObjects, so a scene object of the same
        /// type takes precedence.
        /// </summary>
        private static List<object> Services;
        /// <summary>
        /// Replaced at every Fill, so only the current scene's objects can be injected.
        /// </summary>
        private static List<object> SceneObjects;
        /// <summary>
        /// Built once; each Game scene gets an Object.Instantiate copy, never this object itself.
        /// </summary>
        private static GameObject ContentTemplate;

        // <dataPath> <persistentDataPath> <baseUrl> [--qr IMAGE | --screen-qr IMAGE | --static]
        public static void Main(string[] args)
        {
            // With only three arguments, or an unknown fourth one, no case matches and
            // ApiKeyProjectLoader stays; --qr and --screen-qr read args[4], so they need a fifth
            // argument.
            switch (args.Length > 3 ? args[3] : null)
            {
                case "--qr":
                    BarcodeScanner.Scanner.Scanner.ImagePath = args[4];
                    ProjectLoaderType = typeof(QRCodeProjectLoader);
                    break;
                case "--screen-qr":
                    var screen = new Texture2D(2, 2);
                    // LoadImage resizes the 2x2 texture to the screenshot's size.
                    screen.LoadImage(File.ReadAllBytes(args[4]));
                    Host.ScreenImage = screen;
                    ProjectLoaderType = typeof(ScreenshotQRCodeProjectLoader);
                    break;
                case "--static":
                    ProjectLoaderType = typeof(StaticProjectLoader);
                    break;
            }
            // Configure runs before LoadScene so Fill is already subscribed when Boot loads.
            Configure(args[0], args[1], args[2]);
            SceneManager.LoadScene("Boot");
            Host.Run(Console.In);
        }

        // Sets the paths and the base url (read by Awake and field initializers), creates the services and prefabs, and fills scenes from now on
        public static void Configure(string dataPath, string persistentDataPath, string baseUrl)
        {
            Application.dataPath = dataPath;
            Application.persistentDataPath = persistentDataPath;
            Config.BaseUrl = baseUrl;

            var services = new GameObject("Services");
            // Kept across scene loads, so the services and factories outlive each scene.
            Object.DontDestroyOnLoad(services);
            var gestures = services.AddComponent<GestureManager>();
            // DesktopInput is assigned into GestureManager's _input field directly, not through
            // Inject.
            gestures._input = services.AddComponent<DesktopInput>();
            Services = new List<object>
            {
                gestures, services.AddComponent<DesktopAssetLoader>(), services.AddComponent<DesktopSaveLoadManager>()
            };
            Services.AddRange(DesktopPrefabs.Factories());
            ContentTemplate = DesktopPrefabs.Content();
            // SceneObjects starts empty, so the services' own [Inject] members resolve only among
            // services; e.g. DesktopAssetLoader's InstallDependencies gets the first service
            // assignable to ISaveLoadManager.
            SceneObjects = new List<object>();
            Inject(new[] { services });

            SceneManager.sceneLoaded -= Fill;
            // Removing first keeps a single subscription if Configure runs more than once.
            SceneManager.sceneLoaded += Fill;
        }

        private static void Fill(Scene scene, LoadSceneMode mode)
        {
            Debug.Log($"Scene {scene.name} loaded");
            // Every loaded scene gets a new camera tagged MainCamera, which is what Camera.main
            // finds and DesktopInput reads.
            var camera = new GameObject("Main Camera") { tag = "MainCamera" };
            camera.AddComponent<Camera>();
            var roots = new List<GameObject> { camera };
            SceneObjects = new List<object>();
            // Each Add makes a new root and records it in roots, so the final Inject visits its
            // components.
            T Add<T>(string name) where T : Component
            {
                var go = new GameObject(name);
                roots.Add(go);
                return go.AddComponent<T>();
            }

            if (scene.name == "Game")
            {
                var logger = new GameObject("OnScreenLogger");
                logger.transform.parent = camera.transform;
                logger.AddComponent<OnScreenLogger>();
                // Inject still reaches this inactive logger, because it sits under the camera and
                // GetComponentsInChildren is called with true.
                logger.SetActive(false);
                var cursor = GameObject.CreatePrimitive(PrimitiveType.Quad);
                // Without its collider, the quad 1 unit ahead on the camera's forward axis cannot
                // be hit by DesktopInput's fixed-mode ray along that axis.
                Object.DestroyImmediate(cursor.GetComponent<Collider>());
                cursor.name = "Cursor";
                cursor.transform.parent = camera.transform;
                cursor.transform.localPosition = new Vector3(0, 0, 1);
                cursor.transform.localScale = Vector3.one * 0.02f;

                var manager = Add<ScriptManager>("ScriptManager");
                manager.MainCamera = camera.GetComponent<Camera>();
                // GameSceneInit shares the ScriptManager's object and is handed the manager
                // directly.
                manager.gameObject.AddComponent<GameSceneInit>().scriptManager = manager;
                Add<Anchor>("Anchor");
                Add<HoloToolkit.Unity.CalibrationSpace>("CalibrationSpace");
                Add<VideoRecorder>("VideoRecorder").gameObject.AddComponent<CaptureFromScreen>();
                // The ContentPrefabs copy joins roots, so its components are injected too.
                roots.Add(Object.Instantiate(ContentTemplate));
                Add<ScriptApiPrefabs>("ScriptApiPrefabs");
                var menu = Add<DesktopMenu>("DesktopMenu");
                menu.transform.position = new Vector3(-0.5f, 0, 1.5f);
                // MenuManager and LoadedAssets are plain objects, listed only so Inject can hand
                // them out; MenuManager wraps this scene's DesktopMenu.
                SceneObjects.Add(new MenuManager(menu));
                SceneObjects.Add(new LoadedAssets());
            }
            else
            {
                // Created only while Instance is null; this object is not in roots, so Inject does
                // not reach it.
                if (PersistentSettings.Instance == null)
                {
                    new GameObject("PersistentSettings").AddComponent<PersistentSettings>();
                }
                var loader = Add<ScriptLoader>("ScriptLoader");
                // The loader component is registered, so [Inject] members asking for its type or
                // any type it is assignable to receive it.
                SceneObjects.Add(loader.gameObject.AddComponent(ProjectLoaderType));
                SceneObjects.Add(Add<DesktopScriptMenu>("ScriptMenu"));
                SceneObjects.Add(Add<CacheManager>("CacheManager"));
            }
            // Runs after every object is created, so members can be given objects made later in
            // this method.
            Inject(roots);
        }

        // Sets every [Inject] field and property and calls every [Inject] method of the MonoBehaviours under the roots,
        // each value being the first object of an assignable type among the current scene's objects and the services
        public static void Inject(IEnumerable<GameObject> roots)
        {
            // Scene objects come first, so a scene object shadows any service of an assignable
            // type; a type with no match resolves to null, which is then set or passed.
            var known = SceneObjects.Concat(Services).ToList();
            object Resolve(Type type) => known.FirstOrDefault(type.IsInstanceOfType);
            const BindingFlags all = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static | BindingFlags.DeclaredOnly;
            // ToList takes the component list before any injection runs, so components added by
            // injected methods are not visited.
            foreach (var target in roots.SelectMany(r => r.GetComponentsInChildren<MonoBehaviour>(true)).ToList())
            {
                // Walks the class chain up to but not including MonoBehaviour; with DeclaredOnly
                // each level yields only its own members, so private inherited members are reached
                // and none is handled twice.
                for (var type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    // Static members are included, so a static [Inject] member is set again for
                    // each instance visited.
                    foreach (var member in type.GetMembers(all).Where(m => m.IsDefined(typeof(InjectAttribute))))
                    {
                        switch (member)
                        {
                            case FieldInfo field:
                                field.SetValue(target, Resolve(field.FieldType));
                                break;
                            case PropertyInfo property:
                                property.SetValue(target, Resolve(property.PropertyType));
                                break;
                            case MethodInfo method:
                                // Each parameter is resolved by its own type and the method is
                                // called once per component.
                                method.Invoke(target, method.GetParameters().Select(p => Resolve(p.ParameterType)).ToArray());
                                break;
                        }
                    }
                }
            }
        }
    }
}
