/*
 * Builds a vertical menu of clickable cube items parented under this transform, each labelled with
 * TextMeshPro and wired to its action through an OnClickEvent that receives the injected
 * GestureManager. Each new item is placed Spacing below the child added before it, so the menu
 * grows downward from the local origin. The Shown flag is shared between ShowMenu and AddMenuItem,
 * so items added while the menu is hidden start inactive. Injection must run before AddMenuItem,
 * because each item is handed the gesture manager.
 */
using System;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Input.Utility;
using ZALVETIX.Common.UI;
using TMPro;
using UnityEngine;
using Zenject;

namespace ZALVETIX.Desktop.UI
{
    public class DesktopMenu : MonoBehaviour, IPlatformDependentMenu
    {
        private const float Spacing = 0.12f;
        private GestureManager Gestures { get; set; }
        private bool Shown { get; set; } = true;

        [Inject]
        public void InstallDependencies(GestureManager gestures)
        {
            Gestures = gestures;
        }

        // Use this for initialization
        private void Start()
        {
        }

        #region Implementation of IMenu

        public void AddMenuItem(string menuItemName, Action action)
        {
            var item = GameObject.CreatePrimitive(PrimitiveType.Cube);
            item.name = menuItemName;
            item.transform.SetParent(transform, false);
            item.transform.localScale = new Vector3(0.3f, 0.1f, 0.01f);
            var count = transform.childCount;
            // The new item is already the last child, so the item before it is at index count - 2;
            // if that one sits at y = -0.12, the new one goes to y = -0.24. The first item goes to
            // the origin, and removing an item leaves the others where they are.
            item.transform.localPosition = count > 1 ? transform.GetChild(count - 2).localPosition + Vector3.down * Spacing : Vector3.zero;
            item.AddComponent<TextMeshPro>().text = menuItemName;
            var click = item.AddComponent<OnClickEvent>();
            click.ClickAction = action;
            click.SetDependencies(Gestures);
            item.SetActive(Shown);
        }

        public void RemoveMenuItem(string menuItemName)
        {
            // Transform.Find searches only direct children here, and returns the first match if
            // two items share a name.
            var item = transform.Find(menuItemName);
            if (item != null)
            {
                Destroy(item.gameObject);
            }
        }

        public void ClearMenu()
        {
            for (var i = 0; i < transform.childCount; i++)
            {
                // Destroy takes effect at the end of the frame, so childCount and the indices stay
                // the same while this loop runs.
                Destroy(transform.GetChild(i).gameObject);
            }
        }

        public void ShowMenu(bool showMenu)
        {
            // Stored so that items added later match the current visibility.
            Shown = showMenu;
            for (var i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(showMenu);
            }
        }

        #endregion Implementation of IMenu
    }
}
