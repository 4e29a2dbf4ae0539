/*
 * Static UI helpers that scripts call to show or hide the on-screen log and to build menus whose
 * items run script callbacks. Dependencies arrive through SetDependencies and are held in static
 * properties shared by every call, so the menu methods need that injection to have happened first.
 * A callback is stored as a function name and is executed in the script Engine only when its menu
 * item is activated.
 */
using System.Linq;
using ZALVETIX.Common.GameObjects.Factories;
using Jint;
using Jint.Native.Function;
using ZALVETIX.Common.AssetLoader;
using ZALVETIX.Common.UI;
using ZALVETIX.Common.UI.InScriptMenu;
using ZALVETIX.Common.UI.PortableMenu;
using UnityEngine;
using Zenject;

namespace ZALVETIX.Common.Scripting.API
{
    public class ScriptApiUI : MonoBehaviour
    {

        private static LoadedAssets LoadedAssets { get; set; }
        private static InScriptMenuFactory MenuFactory { get; set; }
        private static PortableMenuFactory PortableMenuFactory { get; set; }
        private static PortableMenuItemFactory PortableMenuItemFactory { get; set; }
        private static Engine Engine { get; set; }


        /// <summary>
        /// Searches inactive children so a hidden logger can be shown again. Does nothing if there
        /// is no logger under the main camera.
        /// </summary>
        public static void SetLogActive(bool active)
        {
            OnScreenLogger logger = Camera.main.GetComponentInChildren<OnScreenLogger>(true);
            if (logger == null) { return; }
            logger.ShowLog(active);
            logger.gameObject.SetActive(active);
        }

        public static void ShowLog()
        {
            SetLogActive(true);
        }

        public static void HideLog()
        {
            SetLogActive(false);
        }

        /// <summary>
        /// Stores the injected collaborators for all later static calls. Until this has run, the
        /// asset, factory and Engine properties are unset.
        /// </summary>
        [Inject]
        internal static void SetDependencies(Engine engine, LoadedAssets loadedAssets, InScriptMenuFactory menuFactory, PortableMenuFactory portableMenuFactory, PortableMenuItemFactory portableMenuItemFactory)
        {
            ScriptApiUI.Engine = engine;
            LoadedAssets = loadedAssets;
            MenuFactory = menuFactory;
            PortableMenuFactory = portableMenuFactory;
            PortableMenuItemFactory = portableMenuItemFactory;
        }

        public static void NewTextOption(GameObject menu, string text, string callback)
        {
        }

        /// <summary>
        /// Returns quietly if the asset isn't an ImageAsset or the menu lacks an IInScriptMenu.
        /// Otherwise, choosing the item invokes the named script function.
        /// </summary>
        public static void NewImageOption(GameObject menu, string image, string callback)
        {
            IAsset asset = LoadedAssets.GetAsset(image);
            if (!(asset is ImageAsset)) { return; }
            ImageAsset imageAsset = (ImageAsset)asset;
            IInScriptMenu inScriptMenu = menu.GetComponent<IInScriptMenu>();
            if (inScriptMenu == null) { return; }

            inScriptMenu.AddImageMenuItem(imageAsset.Image, () =>
            {
                Engine.Invoke(callback);
            });
        }

        /// <summary>
        /// The icon is null when the named asset isn't an image. The text is still set and the item
        /// still invokes the callback.
        /// </summary>
        public static void NewMenuItem(GameObject menu, string image, string text, string callback)
        {
            GameObject go = PortableMenuItemFactory.Create();
            PortableMenuItem item = go.GetComponent<PortableMenuItem>();
            IAsset asset = LoadedAssets.GetAsset(image);
            item.SetIcon((asset as ImageAsset)?.Image);
            item.SetText(text);
            item.ActionPerformed += (sender, eventArgs) =>
            {
                Debug.Log("Invoking: " + callback);
                Engine.Invoke(callback);
            };

            PortableMenu menuComponent = menu.GetComponent<PortableMenu>();
            menuComponent.AddMenuItem(item);
            // Each direct child of the menu is set, not rotated further, to 180 degrees about Y.
            // Repeated calls therefore leave existing items at the same angle.
            foreach (Transform tx in menu.GetComponentsInChildren<Transform>(true).Where(tr => tr.parent == menu.transform))
            {
                tx.localRotation = Quaternion.Euler(0f, 180f, 0f);
            }
        }



        public static GameObject NewMenu(string title)
        {
            return PortableMenuFactory.Create();
        }

        /// <summary>
        /// Requires a PortableMenu on the object.
        /// </summary>
        public static void Maximize(GameObject menu)
        {
            PortableMenu pmenu = menu.GetComponent<PortableMenu>();
            pmenu.MaximizeMenu();
        }

        /// <summary>
        /// Requires a PortableMenu on the object.
        /// </summary>
        public static void Minimize(GameObject menu)
        {
            PortableMenu pmenu = menu.GetComponent<PortableMenu>();
            pmenu.MinimizeMenu();
        }

    }
}
