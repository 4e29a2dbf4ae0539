/*
 * Builds the desktop script menu as a one-row spherical ObjectCollection created in Start, to
 * which AddScript attaches one factory-made menu item per script. Clicks reported by the
 * GestureManager are matched against each item's run button. A match plays a minimize transition,
 * then hides the collection and hands the script to the ScriptLoader singleton. ShowMenu and
 * HideMenu toggle the collection's active state, and ShowMenu also places it in front of the main
 * camera at camera height. ObjectCollection is only assigned in Start, so AddScript, ShowMenu,
 * HideMenu and UpdateLayout depend on Start having run.
 */
using System.Collections.Generic;
using System.Linq;
using ZALVETIX.Common.Collections;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.GameObjects.Factories;
using ZALVETIX.Common.Input;
using ZALVETIX.Common.Input.Utility;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.Scripting.API;
using ZALVETIX.Common.UI;
using ZALVETIX.Common.UI.Effects;
using UnityEngine;
using Zenject;

namespace ZALVETIX.Desktop.UI
{
    public class DesktopScriptMenu : MonoBehaviour, IPlatformDependentScriptMenu, IGameObjectClickListener
    {
        private List<Script> Scripts { get; set; } = new List<Script>();

        private ObjectCollection ObjectCollection { get; set; }
        private ScriptMenuItemFactory ScriptMenuItemFactory { get; set; }
        private ScriptPageFactory ScriptPageFactory { get; set; }
        private GestureManager Gestures { get; set; }

        [Inject]
        public void InstallDependencies(ScriptMenuItemFactory scriptMenuItemFactory, ScriptPageFactory scriptPageFactory, GestureManager gestures)
        {
            ScriptMenuItemFactory = scriptMenuItemFactory;
            ScriptPageFactory = scriptPageFactory;
            Gestures = gestures;
            // Registering here routes clicks from the gesture manager to OnGameObjectClicked
            // below.
            Gestures.AddGameObjectClickListener(this);
        }

        private void Start()
        {
            ScriptApi.EnableSpatialMesh(false);

            // The collection is added to this same GameObject, so moving it moves the whole menu.
            ObjectCollection = gameObject.AddComponent<ObjectCollection>();
            ObjectCollection.SurfaceType = SurfaceTypeEnum.Sphere;
            ObjectCollection.Radius = 2.0f;
            ObjectCollection.CellHeight = 1.3f;
            ObjectCollection.CellWidth = 0.21f;
            ObjectCollection.Rows = 1;
            // Alphabetical sorting works on item names, which AddScript sets to the script names.
            ObjectCollection.SortType = SortTypeEnum.Alphabetical;

            var tagalong = gameObject.AddComponent<HoloToolkit.Unity.SphereBasedTagalong>();
            // This matches the collection radius of 2.
            tagalong.SphereRadius = 2.0f;

            // The collection is deactivated first because ShowMenu returns early on an already
            // active collection, which would skip the first layout and positioning.
            ObjectCollection.gameObject.SetActive(false);
            ShowMenu();
        }

        public void AddScript(Script script)
        {
            Scripts.Add(script);
            Debug.Log($"Script menu: added {script.Name}");
            var scriptMenuItemObj = ScriptMenuItemFactory.Create();
            // The item's name is what the alphabetical sort orders by.
            scriptMenuItemObj.name = script.Name;
            var scriptMenuItem = scriptMenuItemObj.GetComponent<IScriptMenuItem>();
            scriptMenuItem.SetScript(script);

            // Parenting under the collection makes the new item part of the layout, and
            // UpdateCollection then re-lays out every child.
            scriptMenuItemObj.transform.parent = ObjectCollection.transform;
            ObjectCollection.UpdateCollection();
        }

        public void RunScript(Script script)
        {
            // The menu is hidden before launching so the script's own UI has the space.
            DisableMenus();
            var scriptLoader = Singleton<ScriptLoader>.Instance;
            scriptLoader.RunScript(script);
        }

        /// <summary>
        /// Disables UI components of the current script. Makes space for the script page
        /// </summary>
        private void DisableMenus()
        {
            ObjectCollection.gameObject.SetActive(false);
        }

        public void RunScript(GameObject scriptMenuItem)
        {
            var script = scriptMenuItem.GetComponent<IScriptMenuItem>();
            // The callback runs only after the other items are minimized and this item has
            // disappeared.
            MenuTransitions.MinimizeOthersThenDisappear(this, ObjectCollection, scriptMenuItem, () =>
            {
                // An object without an IScriptMenuItem, or an item with no script, still plays the
                // transition but runs nothing.
                if (script?.GetScript() != null)
                {
                    // Minimize runs as a coroutine with an empty callback, and RunScript does not
                    // wait for it.
                    StartCoroutine(script.Minimize(() => { }));

                    RunScript(script.GetScript());
                }
            });
        }

        public void UpdateLayout()
        {
            ObjectCollection.UpdateCollection();
        }

        public void ShowMenu()
        {
            if (ObjectCollection.gameObject.activeSelf) return;
            ObjectCollection.gameObject.SetActive(true);
            UpdateLayout();
            // Center In Front Of User
            ObjectCollection.transform.position = Camera.main.transform.position + Camera.main.transform.forward * .5f;
            var newPosition = ObjectCollection.transform.position;
            // Resetting y to camera height turns that into (0, 1.6, 0.4), keeping the menu level
            // with the eyes.
            ObjectCollection.transform.position = new Vector3(newPosition.x, Camera.main.transform.position.y, newPosition.z);
            // Only the camera's yaw is kept, so the menu faces the user without tilting.
            ObjectCollection.transform.localRotation = Quaternion.Euler(0f, Camera.main.transform.localRotation.eulerAngles.y, 0f);
        }

        public void HideMenu()
        {
            if(!ObjectCollection.gameObject.activeSelf) return;
            ObjectCollection.gameObject.SetActive(false);
        }

        #region Implementation of IGameObjectClickListener

        public void OnGameObjectClicked(GameObject obj)
        {
            var items = ObjectCollection.GetComponentsInChildren<IScriptMenuItem>();
            // Items are matched by identity of their run button, so clicks on any other object
            // give null and are ignored.
            var buttonScript = items.FirstOrDefault(item => item.GetRunButton() == obj);

            if (buttonScript == null) return;

            RunScript(buttonScript.GetTransform().gameObject);
        }

        /// <summary>
        /// Only complete clicks matter, so press, release and empty-space clicks do nothing.
        /// </summary>
        public void OnGameObjectClickDown(GameObject obj)
        {
        }

        public void OnGameObjectClickUp(GameObject obj)
        {
        }

        public void OnEmptyClick()
        {
        }

        #endregion Implementation of IGameObjectClickListener
    }
}
