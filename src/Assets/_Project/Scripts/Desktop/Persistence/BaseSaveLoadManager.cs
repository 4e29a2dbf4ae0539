/*
 * Persists per-script data under BasePath/Scripts/<scriptId>: the description, the JavaScript
 * source, an optional thumbnail, AssetMap.txt, and Cache and Saves subfolders. SaveAs writes every
 * ExhibitBox in the scene to a SceneData JSON file together with the anchor's name. Load reads it
 * back, sets the world anchor, and rebuilds each hologram either from a primitive factory keyed by
 * its id or by loading the asset whose URL AssetMapping stores under that id. Zenject calls
 * InstallDependencies, and Awake sets BasePath. InitializeForScript sets ScriptId, which the
 * asset-map paths depend on, so it must run before mappings are saved or loaded.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ZALVETIX.Common;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.Entities;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.GameObjects.Factories;
using ZALVETIX.Common.Input.Utility;
using ZALVETIX.Common.Persistence;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.Scripting.API;
using ZALVETIX.Common.UI;
using UnityEngine;
using UnityEngine.UI;
using Zenject;
using Object = UnityEngine.Object;

namespace ZALVETIX.Desktop.Persistence
{
    public abstract class BaseSaveLoadManager : MonoBehaviour, ISaveLoadManager
    {
        private string ScriptId { get; set; }

        /// <summary>
        /// In-memory map from hologram id to asset URL, stored in AssetMap.txt as one "name,url"
        /// line per entry.
        /// </summary>
        private Dictionary<string, string> AssetMapping { get; set; } = new Dictionary<string, string>();

        private IPlatformDependentAssetLoader AssetLoader { get; set; }

        private GestureManager Gestures;

        public string BasePath;
        public readonly string ScriptsSuffix = "Scripts";
        public readonly string CacheSuffix = "Cache";
        public readonly string SaveDataSuffix = "Saves";

        private ExhibitBoxFactory ExhibitBoxFactory { get; set; }

        /// <summary>
        /// These are strings that map to a function that generates a primitive based on whatever the save data contains.
        /// </summary>
        private Dictionary<string, Func<string, Vector3, Vector3, Vector3, GameObject>> Primitives { get; set; } = new Dictionary<string, Func<string, Vector3, Vector3, Vector3, GameObject>>
        {
            { "Cube", ScriptApi.CreateCube }, { "Sphere", ScriptApi.CreateSphere }, { "Plane", ScriptApi.CreatePlane }, { "Cylinder", ScriptApi.CreateCylinder }
        };

        [Inject]
        public void InstallDependencies(GestureManager gestures, IPlatformDependentAssetLoader assetLoader, ExhibitBoxFactory exhibitBoxFactory)
        {
            Gestures = gestures;
            AssetLoader = assetLoader;
            ExhibitBoxFactory = exhibitBoxFactory;
        }

        private void Awake()
        {
            BasePath = Application.persistentDataPath;
        }

        public void InitializeForScript(Script script)
        {
            // The script name is used as the folder name for all of this script's data.
            ScriptId = script.Name;
            var scriptPath = CreateDirectory(BasePath, ScriptsSuffix, ScriptId);

            //Cache
            CreateDirectory(BasePath, ScriptsSuffix, ScriptId, CacheSuffix);
            CreateDirectory(BasePath, ScriptsSuffix, ScriptId, SaveDataSuffix);
            // Loads the script's own AssetMap.txt, replacing whatever mapping was in memory.
            LoadAssetMapping();

            //Description
            File.WriteAllText(Path.Combine(scriptPath, "description.txt"), script.Description);
            File.WriteAllText(Path.Combine(scriptPath, $"{script.Name}.js"), script.Javascript);
            // Only the thumbnail step is guarded. A missing thumbnail ends the method quietly, and
            // encode or write errors are logged and swallowed.
            try
            {
                if (script.Thumbnail == null)
                    return;
                var bytes = script.Thumbnail.EncodeToPNG();
                File.WriteAllBytes(Path.Combine(scriptPath, "Thumbnail.png"), bytes);
            }
            catch (Exception ex)
            {
                Debug.Log(ex.Message + "\n" + ex.StackTrace);
                return;
            }
        }

        public string GetCurrentScriptId()
        {
            return ScriptId;
        }

        /// <summary>
        /// The mapping is saved first so every asset id written to the scene file can be resolved
        /// by a later Load.
        /// </summary>
        public void SaveAs(string scriptId, string saveFileName)
        {
            SaveAssetMapping();

            string savePath = Path.Combine(GetScriptSavePath(scriptId), saveFileName);

            if (File.Exists(savePath))
            {
                File.Delete(savePath);
            }

            //create an empty file if it doesnt exist
            if (!File.Exists(savePath))
            {
                File.Create(savePath).Dispose();
            }

            // Collects every ExhibitBox in the scene, not only those under the anchor.
            ExhibitBox[] itemsToSave = Object.FindObjectsOfType<ExhibitBox>();
            var items = itemsToSave.Select(itemToSave =>
            {
                var transform = itemToSave.transform;
                // Position and scale come from the box, rotation from the wrapped Object, and Load
                // restores them the same way.
                var hologramInfo = itemToSave.Object.GetComponent<HologramInfo>();
                return new HologramData
                {
                    xPosition = transform.localPosition.x,
                    yPosition = transform.localPosition.y,
                    zPosition = transform.localPosition.z,

                    xRotation = itemToSave.Object.transform.localRotation.eulerAngles.x,
                    yRotation = itemToSave.Object.transform.localRotation.eulerAngles.y,
                    zRotation = itemToSave.Object.transform.localRotation.eulerAngles.z,

                    xScale = transform.localScale.x,
                    yScale = transform.localScale.y,
                    zScale = transform.localScale.z,
                    id = hologramInfo?.Name  ?? itemToSave.Object.name
                };
            }).ToArray();

            SceneData scene = new SceneData
            {
                centerWorldAnchorName = FindObjectOfType<Anchor>().AnchorName,
                holograms = items
            };

            string json = JsonUtility.ToJson(scene);

            print(json);

            //Finally, write everything to the path
            File.WriteAllText(savePath, json);
        }

        public void Load(string scriptId, string saveFileName)
        {
            LoadAssetMapping();
            saveFileName = Path.Combine(GetScriptSavePath(scriptId), saveFileName);

            if (!File.Exists(saveFileName))
            {
                // A missing save file is reported as an exception rather than as an empty scene.
                throw new FileNotFoundException($"{saveFileName} cannot be found.");
            }

            saveFileName = saveFileName.Replace('\\', '/');
            var jsonString = File.ReadAllText(saveFileName);

            SceneData scene = JsonUtility.FromJson<SceneData>(jsonString);

            var anchor = FindObjectOfType<Anchor>();
            anchor.SetWorldAnchor(scene.centerWorldAnchorName);

            var holograms = scene.holograms;

            foreach (var hologram in holograms)
            {
                Vector3 pos = new Vector3(hologram.xPosition, hologram.yPosition, hologram.zPosition);
                Vector3 euler = new Vector3(hologram.xRotation, hologram.yRotation, hologram.zRotation);
                Vector3 scale = new Vector3(hologram.xScale, hologram.yScale, hologram.zScale);

                // A box is created right away for each hologram, even when its content arrives
                // later through the asset callback.
                ExhibitBox box = ExhibitBoxFactory.Create().GetComponent<ExhibitBox>();

                if (Primitives.ContainsKey(hologram.id))
                {
                    var primitive = Primitives[hologram.id](hologram.id, pos, euler, scale);
                    primitive.transform.localPosition = pos;
                    primitive.transform.rotation = Quaternion.Euler(euler);
                    // The object is fitted to a fixed size, and the saved scale is applied to the
                    // box instead.
                    GameObjectUtility.ScaleToFill(primitive, 0.3f);

                    box.SetObject(primitive);
                    box.transform.parent = anchor.transform;
                    box.transform.localPosition = pos;
                    box.transform.localScale = scale;

                    // Clicking the first collider found under the object makes the box editable,
                    // so the object needs a collider somewhere in its hierarchy.
                    var onClickEvent = primitive.GetComponentInChildren<Collider>().gameObject.AddComponent<OnClickEvent>();
                    onClickEvent.ClickAction = () => box.SetEditable(true);
                    onClickEvent.SetDependencies(Gestures);
                }
                else
                {
                    // The Dictionary indexer throws KeyNotFoundException for an id that is neither
                    // a primitive nor in the mapping.
                    var url = AssetMapping[hologram.id];
                    //hologram.xxx contain transform info
                    AssetLoader.LoadAssetFromUrl(hologram.id, url, asset => {
                        var gameObject = asset.Instantiate(hologram.id);
                        gameObject.transform.localPosition = pos;
                        gameObject.transform.rotation = Quaternion.Euler(euler);
                        GameObjectUtility.ScaleToFill(gameObject, 0.3f);

                        box.SetObject(gameObject);
                        box.transform.parent = anchor.transform;
                        box.transform.localPosition = pos;
                        box.transform.localScale = scale;

                        var onClickEvent = gameObject.GetComponentInChildren<Collider>().gameObject.AddComponent<OnClickEvent>();
                        onClickEvent.ClickAction = () => box.SetEditable(true);
                        onClickEvent.SetDependencies(Gestures);
                    });
                }
            }
        }

        public void AddAssetMapping(string name, string url)
        {
            // The first URL recorded for a name wins; later calls with the same name do not update
            // it.
            if (AssetMapping.ContainsKey(name) == false)
            {
                AssetMapping.Add(name, url);
            }
        }

        public string GetAssetUrl(string name)
        {
            return AssetMapping.ContainsKey(name) ? AssetMapping[name] : null;
        }

        public void LoadAssetMapping()
        {
            string scriptPath = CreateDirectory(BasePath, ScriptsSuffix, ScriptId);
            string assetMapPath = Path.Combine(scriptPath, "AssetMap.txt");

            string[] lines = File.Exists(assetMapPath) ? File.ReadAllLines(assetMapPath) : new string[] { };

            // Replaces the dictionary, so entries added since the last SaveAssetMapping are
            // dropped.
            AssetMapping = new Dictionary<string, string>();

            foreach (string line in lines)
            {
                // The name is the text before the first comma and the URL is everything after it,
                // so URLs keep their own commas. A line with no comma gives IndexOf -1 and uses
                // the whole line for both name and URL.
                string name = line.Split(',')[0];
                string url = line.Substring(line.IndexOf(',') + 1);

                if (AssetMapping.ContainsKey(name) == false)
                {
                    AssetMapping.Add(name, url);
                }
            }
        }

        public void SaveAssetMapping()
        {
            string scriptPath = CreateDirectory(BasePath, ScriptsSuffix, ScriptId);
            string assetMapPath = Path.Combine(scriptPath, "AssetMap.txt");

            // Writes the whole map each time, the same format LoadAssetMapping reads.
            string text = string.Join(Environment.NewLine, AssetMapping.Select(d => d.Key + "," + d.Value));
            File.WriteAllText(assetMapPath, text);
        }

        public string GetScriptSavePath(string scriptId)
        {
            // Returns null only when neither this manager nor ScriptManager knows a script.
            if (ScriptId == null && Singleton<ScriptManager>.Instance.ScriptInfo == null)
                return null;
            return CreateDirectory(BasePath, ScriptsSuffix, scriptId, SaveDataSuffix);
        }

        public string GetScriptCachePath()
        {
            if (ScriptId == null && Singleton<ScriptManager>.Instance.ScriptInfo == null)
                return null;
            return CreateDirectory(BasePath, ScriptsSuffix, ScriptId ?? Singleton<ScriptManager>.Instance.ScriptInfo.Name, CacheSuffix);
        }

        private static string CreateDirectory(params string[] paths)
        {
            // Null parts are dropped before combining, e.g. (base, "Scripts", null, "Saves") gives
            // base/Scripts/Saves, and the folder is created if it is missing.
            string path = Path.Combine(paths.Where(p => p != null).ToArray());
            DirectoryInfo info = new DirectoryInfo(path);
            if (!info.Exists)
            {
                info.Create();
            }

            return path;
        }
    }
}
