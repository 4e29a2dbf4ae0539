/*
 * Hosts a Jint JavaScript engine that runs one user script at a time in the Unity scene and
 * connects it to game objects, input, saving and menus. RunScript either downloads the script body
 * and its includes or takes the text as given. RunLoadedScript then builds a fresh engine,
 * registers global functions and CLR types, and stores the source. Update moves the script through
 * phases across frames: execute the source and call setup, wait for pending assets while calling
 * the optional whileLoading function, call start once, then run registered C# update actions and
 * the script's update every frame. Clicks and taps from the gesture manager reach script callbacks
 * only after start has run.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Jint;
using Jint.Native;
using Jint.Runtime.Interop;
using ModestTree;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.GameObjects.Factories;
using ZALVETIX.Common.Input;
using ZALVETIX.Common.Input.Utility;
using ZALVETIX.Common.Persistence;
using ZALVETIX.Common.Scripting.API;
using ZALVETIX.Common.Scripting.Behaviours;
using ZALVETIX.Common.Scripting.Loader;
using ZALVETIX.Common.UI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace ZALVETIX.Common.Scripting {
    using Input = UnityEngine.Input;

    public class ScriptManager : Singleton<ScriptManager>, IGameObjectClickListener, IUpdateActionRunner {
        /// <summary>
        /// True once start has been invoked; click and tap handling are ignored until then.
        /// </summary>
        private bool _startedScript;
        /// <summary>
        /// True once the script source has been executed and setup invoked; both flags are cleared
        /// when a script is loaded, which restarts the phase sequence in Update.
        /// </summary>
        private bool _setupScript;

        public Camera MainCamera;

        /// <summary>
        /// C# callbacks run each frame after start, before the script's update, with Time.deltaTime
        /// as their argument; filled through AddUpdateAction.
        /// </summary>
        public List<System.Action<float>> UpdateActions { get; set; } = new List<System.Action<float>>();

        /// <summary>
        /// Maps a GameObject name to the script function called when it is clicked, so every object
        /// sharing that name triggers the same callback, and a later onClick for the same name
        /// replaces the earlier one.
        /// </summary>
        private Dictionary<string, string> OnGameObjectClickEvents { get; set; } = new Dictionary<string, string>();

        /// <summary>
        /// Argument arrays for the click callbacks, keyed by the same object names as
        /// OnGameObjectClickEvents.
        /// </summary>
        private Dictionary<string, object[]> OnGameObjectClickArgs { get; set; } = new Dictionary<string, object[]>();

        /// <summary>
        /// Names of script functions called in registration order on every tap, whether or not an
        /// object was hit.
        /// </summary>
        private List<string> TapCallbacks { get; set; } = new List<string>();
        private MenuManager _menuManager;
        private ExhibitBoxFactory _exhibitBoxFactory;
        /// <summary>
        /// Name of the script function called every frame while assets are still loading; null
        /// means none.
        /// </summary>
        private string WhileLoadingMethod;
        /// <summary>
        /// Text placed before the script source; RunLoadedScript clears it before building the
        /// script.
        /// </summary>
        private string scriptAdditions = string.Empty;

        public Script ScriptInfo { get; set; }
        private JsScriptBase Script { get; set; }
        public Engine Engine { get; set; }

        public LoadedAssets LoadedAssets { get; set; }

        public IPlatformDependentAssetLoader Assets { get; set; }

        public GestureManager Gestures { get; set; }

        public bool IsScriptRunning { get; set; }

        public ISaveLoadManager SaveLoadManager { get; set; }

        /// <summary>
        /// Zenject calls this to supply collaborators; it also registers this manager with the
        /// gesture manager so the click callbacks below receive input.
        /// </summary>
        [Zenject.Inject]
        public void InstallDependencies(IProjectLoader projectLoader, ISaveLoadManager saveLoadManager, MenuManager menu, LoadedAssets loadedAssets,
            IPlatformDependentAssetLoader assets, ExhibitBoxFactory boxFactory, InScriptMenuFactory inScriptMenuFactory, GestureManager gestures, PortableMenuFactory portableMenuFactory,
            PortableMenuItemFactory portableMenuItemFactory, ExhibitBoxFactory exhibitBoxFactory) {
            ProjectLoader = projectLoader;
            SaveLoadManager = saveLoadManager;
            _menuManager = menu;
            LoadedAssets = loadedAssets;
            Assets = assets;
            _exhibitBoxFactory = boxFactory;
            Gestures = gestures;
            InScriptMenuFactory = inScriptMenuFactory;
            PortableMenuFactory = portableMenuFactory;
            PortableMenuItemFactory = portableMenuItemFactory;
            ExhibitBoxFactory = exhibitBoxFactory;

            Gestures.AddGameObjectClickListener(this);
        }


        public InScriptMenuFactory InScriptMenuFactory { get; set; }

        public PortableMenuFactory PortableMenuFactory { get; set; }

        public PortableMenuItemFactory PortableMenuItemFactory { get; set; }

        public ExhibitBoxFactory ExhibitBoxFactory { get; set; }

        public IProjectLoader ProjectLoader { get; set; }

        /// <summary>
        /// Registers the core globals the script calls by name; every callback that takes a
        /// function name is later run through Engine.Invoke, so that name must refer to a global
        /// script function.
        /// </summary>
        private void AddMethods() {
            //Add platform object
            Engine.SetValue("platform", Application.platform);

            // onCollision and onTrigger share AddOnCollision and differ only in whether the
            // collider is switched to trigger mode.
            Engine.SetValue("onCollision", new System.Action<GameObject, string>((go, func) => { AddOnCollision(go, func, false); }));
            Engine.SetValue("onTrigger", new System.Action<GameObject, string>((go, func) => { AddOnCollision(go, func, true); }));
            Engine.SetValue("onUnlock", new System.Action<GameObject, string>(SetOnUnlock));

            Engine.SetValue("reloadScript", new System.Action(ReloadScript));

            Engine.SetValue("save", new System.Action<string>(Save));
            Engine.SetValue("load", new System.Action<string>(Load));

            Engine.SetValue("log", new System.Action<object>(Debug.Log));

            // Exposes the float overload of Random.Range, so random(min, max) returns a float
            // rather than an integer.
            Engine.SetValue("random", new System.Func<float, float, float>(Random.Range));
            Engine.SetValue("addMenuItem", new System.Action<string, string>(AddMenuItem));
            Engine.SetValue("onTap", new System.Action<string>(AddOnTap));
            Engine.SetValue("onClick", new System.Action<GameObject, string, object[]>(AddOnClick));
            Engine.SetValue("onRelease", new System.Action<GameObject, string>(AddOnRelease));
            Engine.SetValue("time", new System.Func<float>(GetCurrentTime));
            Engine.SetValue("destroy", new System.Action<GameObject>(Object.Destroy));
            Engine.SetValue("whileLoading", new System.Action<string>(AddWhileLoading));


            // Exposes the GameEvent enum type so scripts can pass its members to listen and
            // trigger.
            Engine.SetValue("GameEvent", typeof(GameEventManager.GameEvent));
            // Each listen call adds another listener, which calls the named script function with
            // the EventParam it receives; trigger sends a new, empty EventParam.
            Engine.SetValue("listen", new System.Action<GameEventManager.GameEvent, string>((gEvent, funcName) => {
                GameEventManager.StartListening(gEvent, param => { Engine.Invoke(funcName, param); });
            }));
            Engine.SetValue("trigger", new System.Action<GameEventManager.GameEvent>(gEvent => {
                GameEventManager.TriggerEvent(gEvent, new EventParam());
            }));
            
            // String-keyed variants of listen and trigger, for events named by text instead of by
            // the enum.
            Engine.SetValue("listenByName", new System.Action<string, string>((gEvent, funcName) => {
                GameEventManager.StartListening(gEvent, param => { Engine.Invoke(funcName, param); });
            }));
            Engine.SetValue("triggerByName", new System.Action<string>(gEvent => {
                GameEventManager.TriggerEvent(gEvent, new EventParam());
            }));

        }

        /// <summary>
        /// Finds every class in the executing assembly whose namespace starts with the API
        /// namespace, exposes its public static methods as globals, and attaches the MonoBehaviour
        /// ones to this object. Because this runs on every script load, each load adds another
        /// instance of those components. Because it runs after AddMethods, an API method whose
        /// lowercased name matches one of those globals replaces it.
        /// </summary>
        private void AddApiMethods() {
            string nspace = "ZALVETIX.Common.Scripting.API";
            var typeList = Assembly.GetExecutingAssembly().GetTypes()
                .Where(t => t != null && t.IsClass && t.Namespace != null && t.Namespace.StartsWith(nspace));
            foreach (System.Type type in typeList) {
                AddAllMethods(type);
                if (type.IsSubclassOf(typeof(MonoBehaviour))) {
                    gameObject.AddComponent(type);
                }
            }
        }

        /// <summary>
        /// Calls the named script function when the Lock component on the object unlocks; objects
        /// without a Lock are silently ignored.
        /// </summary>
        private void SetOnUnlock(GameObject lockObj, string callback) {
            Lock l = lockObj.GetComponent<Lock>();
            if (l == null) {
                return;
            }

            l.SetOnUnlock(() => { Engine.Invoke(callback); });
        }

        /// <summary>
        /// Restarts by loading the Game scene asynchronously; ReloadApp loads the Start scene
        /// instead.
        /// </summary>
        public void ReloadScript() {
            SceneManager.LoadSceneAsync("Game");
        }

        public void ReloadApp() {
            SceneManager.LoadSceneAsync("Start");
        }

        /// <summary>
        /// Clears the phase flags, the registered callbacks and the assets created through the
        /// script API, then reloads the active scene.
        /// </summary>
        private void ResetDataAndReloadApp() {
            _setupScript = false;
            _startedScript = false;
            UpdateActions?.Clear();
            ScriptApiAssets.DestroyAssets();
            OnGameObjectClickEvents?.Clear();
            OnGameObjectClickArgs?.Clear();
            TapCallbacks?.Clear();

            UpdateActions?.Clear();

            Script = null;
            SceneManager.LoadSceneAsync(SceneManager.GetActiveScene().name);
        }

        /// <summary>
        /// Downloads the body from scr.Url, then each include URL in list order, appending each
        /// include's text directly after the body with no separator. For example, body "a();" and
        /// include "function a(){}" give "a();function a(){}". The metadata is copied into a new
        /// Script, and the callback receives it after the last download.
        /// </summary>
        IEnumerator RunScript(Script scr, System.Action<Script> callback) {
            var script = new Script();
            using (var www = new WWW(scr.Url)) {
                yield return www;
                string js = www.text;
                script.Url = scr.Url;
                script.Name = scr.Name;
                script.Description = scr.Description;
                script.Thumbnail = scr.Thumbnail;
                script.Javascript = js;
                script.Includes = scr.Includes;
                if (scr.Includes != null) {
                    foreach (string includeUrl in scr.Includes) {
                        using (var include = new WWW(includeUrl)) {
                            yield return include;
                            string includeJs = include.text;
                            script.Javascript += includeJs;
                        }
                    }
                }

                callback(script);
            }
        }

        /// <summary>
        /// A script with a Url is fetched asynchronously before it runs; otherwise its Javascript
        /// text is used as it stands.
        /// </summary>
        public void RunScript(Script script) {
            if (script.Url != null) {
                StartCoroutine(RunScript(script, RunLoadedScript));
            } else {
                RunLoadedScript(script);
            }
        }

        /// <summary>
        /// Replaces any previous engine with a fresh one and resets the phase flags, so the next
        /// Update executes the new source and calls setup. Registration order matters: AddMethods,
        /// then AddApiMethods, then AddTypes, and each overwrites any earlier global of the same
        /// name. ScriptApiUI receives the new engine before any globals are set.
        /// </summary>
        private void RunLoadedScript(Script script) {
            scriptAdditions = string.Empty;
            Debug.Log("Running loaded script");
            IsScriptRunning = true;
            Engine = new Engine(options => options.SetTypeConverter(engine => new TypeReferenceConverter(engine)));
            ScriptApiUI.SetDependencies(Engine, LoadedAssets, InScriptMenuFactory, PortableMenuFactory, PortableMenuItemFactory);
            _setupScript = false;
            _startedScript = false;
            AddMethods();
            AddApiMethods();
            AddTypes();
            ScriptInfo = script;
            Script = new JsScriptBase(scriptAdditions + script.Javascript);
            // Save and load state is prepared for this script, and Save and Load also use
            // ScriptInfo for the script name.
            SaveLoadManager.InitializeForScript(ScriptInfo);
        }

        /// <summary>
        /// Exposes each public static method of the type as a global whose first letter is
        /// lowercased, so CreateCube becomes createCube. Instance methods are skipped. A method
        /// that cannot become a delegate throws ArgumentException, which is logged, and that method
        /// is left out.
        /// </summary>
        private void AddAllMethods(System.Type type) {
            var methodInfos = type.GetMethods();
            foreach (MethodInfo methodInfo in methodInfos) {
                if (!methodInfo.IsStatic) {
                    continue;
                }

                string methodName = char.ToLowerInvariant(methodInfo.Name[0]) + methodInfo.Name.Substring(1);

                try {
                    var method = methodInfo.CreateDelegate();
                    Engine.SetValue(methodName, method);
                }
                catch (System.ArgumentException e) {
                    Debug.Log("Error processing method: " + methodName + " from type: " + type);
                    Debug.Log(e.Message + "");
                    Debug.Log(e.StackTrace + "");
                }
            }
        }

        /// <summary>
        /// Exposes CLR types as TypeReferences under the given script names, so scripts can
        /// construct them and use their static members; ObjectList maps to List&lt;GameObject&gt;
        /// and Mode to Navigation.Mode.
        /// </summary>
        private void AddTypes() {
            Engine.SetValue("InstructionComponent", TypeReference.CreateTypeReference(Engine, typeof(InstructionComponent)));
            Engine.SetValue("Transform", TypeReference.CreateTypeReference(Engine, typeof(Transform)));
            Engine.SetValue("Vector3", TypeReference.CreateTypeReference(Engine, typeof(Vector3)));
            Engine.SetValue("ObjectList", TypeReference.CreateTypeReference(Engine, typeof(List<GameObject>)));
            Engine.SetValue("GameObject", TypeReference.CreateTypeReference(Engine, typeof(GameObject)));
            Engine.SetValue("Input", TypeReference.CreateTypeReference(Engine, typeof(Input)));
            Engine.SetValue("KeyCode", TypeReference.CreateTypeReference(Engine, typeof(KeyCode)));
            Engine.SetValue("Color", TypeReference.CreateTypeReference(Engine, typeof(Color)));
            Engine.SetValue("MonoBehaviour", TypeReference.CreateTypeReference(Engine, typeof(MonoBehaviour)));
            Engine.SetValue("Component", TypeReference.CreateTypeReference(Engine, typeof(Component)));
            Engine.SetValue("Mode", TypeReference.CreateTypeReference(Engine, typeof(Navigation.Mode)));
            Engine.SetValue("Camera", TypeReference.CreateTypeReference(Engine, typeof(Camera)));

        }

        private void AddImports() {
        }

        /// <summary>
        /// Saves under the current script's name to a file named from the argument with spaces
        /// removed and .dat added, so "Level 1" becomes "Level1.dat". Any exception, including one
        /// from a missing ScriptInfo, is logged and not passed back to the script.
        /// </summary>
        public static void Save(string saveFileName) {
            try {
                Instance.SaveLoadManager.SaveAs(Instance.ScriptInfo.Name, saveFileName.Replace(" ", string.Empty) + ".dat");
            }
            catch (System.Exception e) {
                Debug.Log(e.Message + " " + e.StackTrace);
            }
        }

        /// <summary>
        /// Uses the same name mapping as Save, so "Level 1" reads "Level1.dat" for the current
        /// script; exceptions are logged.
        /// </summary>
        public static void Load(string saveFileName) {
            try {
                Instance.SaveLoadManager.Load(Instance.ScriptInfo.Name, saveFileName.Replace(" ", string.Empty) + ".dat");
            }
            catch (System.Exception e) {
                Debug.Log(e.Message + " " + e.StackTrace);
            }
        }

        public static float GetCurrentTime() {
            return Time.time;
        }

        /// <summary>
        /// Makes the object report collisions to the named script function, and does nothing if the
        /// object or the name is null. The object gets a collider if it has none, a Rigidbody with
        /// gravity off, and a Collidable whose Action is replaced, so only the latest registration
        /// per object is called.
        /// </summary>
        public static void AddOnCollision(GameObject obj, string collisionEvent, bool onTrigger) {
            if (collisionEvent == null || obj == null) {
                return;
            }

            var col = obj.GetComponent<Collider>();

            if (col == null) {
                col = GetEncapsulatedCollider(obj);
            }

            // Trigger mode is only ever switched on here, so a later onCollision call keeps an
            // earlier trigger setting.
            if (onTrigger) {
                col.isTrigger = true;
            }

            Rigidbody rb = obj.GetComponent<Rigidbody>();
            if (rb == null) {
                rb = obj.AddComponent<Rigidbody>();
            }

            rb.useGravity = false;

            var collidable = obj.GetComponent<Collidable>();
            if (collidable == null) {
                collidable = obj.AddComponent<Collidable>();
            }

            // Tries the two-argument form (obj, hitObj) first; if Jint rejects it with
            // ArgumentException, it retries with hitObj alone. A second ArgumentException is
            // dropped, while other exceptions reach the caller.
            collidable.Action = hitObj => {
                bool failed = false;

                try {
                    Instance.Engine.Invoke(collisionEvent, obj, hitObj);
                }
                catch (System.ArgumentException) {
                    failed = true;
                }

                if (failed) {
                    try {
                        Instance.Engine.Invoke(collisionEvent, hitObj);
                    }
                    catch (System.ArgumentException) {
                    }
                }
            };
        }

        /// <summary>
        /// Adds a BoxCollider sized from the object's combined bounds; the bounds centre is
        /// converted from world space to the object's local space because BoxCollider.center is
        /// local.
        /// </summary>
        private static Collider GetEncapsulatedCollider(GameObject obj) {

            Bounds combinedBounds = obj.GetCombinedBounds();

            var newCol = obj.AddComponent<BoxCollider>();
            newCol.size = combinedBounds.size;
            newCol.center = obj.transform.InverseTransformPoint(combinedBounds.center);

            return newCol;
        }

        /// <summary>
        /// Duplicates are not checked, so registering the same function twice calls it twice per
        /// tap.
        /// </summary>
        public static void AddOnTap(string callback) {
            Instance.TapCallbacks.Add(callback);
        }

        /// <summary>
        /// Keyed by obj.name; see OnGameObjectClickEvents for how shared names behave.
        /// </summary>
        public static void AddOnClick(GameObject obj, string callback, params object[] args) {
            Instance.OnGameObjectClickEvents[obj.name] = callback;
            Instance.OnGameObjectClickArgs[obj.name] = args;
        }

        /// <summary>
        /// Only one whileLoading function is kept, and a later call replaces it.
        /// </summary>
        public static void AddWhileLoading(string func) {
            Instance.WhileLoadingMethod = func;
        }

        public static void AddOnRelease(GameObject obj, string callback) {
        }

        /// <summary>
        /// Wraps the named script function in a C# action, which reads Instance.Engine when the
        /// menu item is chosen and so calls the engine current at that time.
        /// </summary>
        public static void AddMenuItem(string title, string callback) {
            void Action() {
                Instance.Engine.Invoke(callback);
            }

            Instance._menuManager.AddMenuItem(title, Action);
        }

        /// <summary>
        /// Three global shortcuts are checked first, each needing M, Q or R pressed this frame
        /// while LeftControl, LeftCommand or X is held: M returns to the Start scene, Q quits and R
        /// reloads the Game scene. Each returns early, so no script code runs that frame.
        /// </summary>
        private void Update() {
            //Check keys
            if (Input.GetKeyDown(KeyCode.M)) {
                //Menu
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.X)) {
                    Debug.Log("Going back to menu.");
                    ReloadApp();
                    return;
                }
            }

            if (Input.GetKeyDown(KeyCode.Q)) {
                //Quit
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.X)) {
                    Debug.Log("Closing app.");
                    Application.Quit();
                    return;
                }
            }

            if (Input.GetKeyDown(KeyCode.R)) {
                //Reload
                if (Input.GetKey(KeyCode.LeftControl) || Input.GetKey(KeyCode.LeftCommand) || Input.GetKey(KeyCode.X)) {
                    Debug.Log("Reloading script.");
                    ReloadScript();
                    return;
                }
            }

            // Nothing runs until RunLoadedScript has stored a script.
            if (ScriptInfo == null || Script == null) {
                return;
            }

            // Any exception from the script or the update actions is logged and swallowed, so one
            // failing frame does not stop later frames.
            try {

                if (!_setupScript) {
                    // The flag is set before executing, so if the source or setup throws, setup is
                    // not retried and the next frame moves on to waiting for assets.
                    _setupScript = true;
                    Camera.main.clearFlags = CameraClearFlags.Color;
                    Debug.Log(Script.RawScript);
                    Debug.Log("Loading script into engine");
                    Engine.Execute(Script.RawScript);
                    Debug.Log("Setup");
                    Engine.Invoke("setup");
                    Debug.Log("Executed setup.");
                    Debug.Log("Allowing script to start");
                }
                else if (!_startedScript) {
                    //Wait for assets to load
                    if (!LoadedAssets.LoadingAssets.IsEmpty()) {
                        if (WhileLoadingMethod != null) {
                            Engine.Invoke(WhileLoadingMethod);
                        }

                        return;
                    }

                    // Set before invoking start, so a start that throws is not retried and updates
                    // run on the following frames.
                    _startedScript = true;
                    Debug.Log("Starting script");
                    Engine.Invoke("start");
                    Debug.Log("Done invoking start");
                    Debug.Log("Set start flag to done");
                }
                else {
                    // An exception in one update action skips the remaining actions and the
                    // script's update for this frame.
                    foreach (var updateAction in UpdateActions) {
                        updateAction.Invoke(Time.deltaTime);
                    }
                    // update receives the elapsed game time and the main camera's transform,
                    // followed by two null arguments.
                    Engine.Invoke("update", Time.time, Camera.main.transform, null, null);
                }

            }
            catch (System.Exception e) {
                Debug.Log(e.Message);
                Debug.Log(e.StackTrace);
                Debug.Log(e.GetBaseException().StackTrace);
            }
        }

        /// <summary>
        /// Ignored until start has run. General tap handling runs first, then the callback
        /// registered for this object's name, if any. Its stored arguments arrive as separate
        /// script arguments because the array fills Invoke's params parameter.
        /// </summary>
        public void OnGameObjectClicked(GameObject obj) {
            if (!_startedScript) {
                return;
            }
            OnTap(obj);
            if(!OnGameObjectClickEvents.ContainsKey(obj.name)) {
                return;
            }
            string callback = OnGameObjectClickEvents[obj.name];
            Engine.Invoke(callback, OnGameObjectClickArgs[obj.name]);
        }

        public void OnGameObjectClickDown(GameObject obj) {
        }

        public void OnGameObjectClickUp(GameObject obj) {
        }

        /// <summary>
        /// A click that hits no object counts as a tap with a null object.
        /// </summary>
        public void OnEmptyClick() {
            if (!_startedScript) {
                return;
            }
            OnTap(null);
        }

        /// <summary>
        /// Calls the script's optional global onClickEvent with the object and ignores any
        /// exception, so scripts without that function still work. It then calls each tap callback
        /// in order, and exceptions from those callbacks are not caught here.
        /// </summary>
        public void OnTap(GameObject obj) {
            if (!_startedScript) {
                return;
            }
            if (Engine != null) {
                try {
                    Engine.Invoke("onClickEvent", obj);
                }
                catch (System.Exception) {
                }
            }

            for (int i = 0; i < TapCallbacks.Count; i++) {
                string s = TapCallbacks[i];
                Engine.Invoke(s);
            }
        }

        /// <summary>
        /// Lets C# API code run per-frame work alongside the script; see UpdateActions.
        /// </summary>
        public void AddUpdateAction(System.Action<float> updateAction) {
            UpdateActions.Add(updateAction);
        }
    }
}
