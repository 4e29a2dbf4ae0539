/*
 * A vertical menu that stacks items downward from its object, 0.12 units apart in the order they
 * were added, and shows or hides them all together. Items added while the menu is minimised start
 * hidden.
 */
using System;
using System.Collections.Generic;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Scripting;
using ZALVETIX.Common.UI.InScriptMenu;
using UnityEngine;

namespace ZALVETIX.Common.UI.PortableMenu {
    public class PortableMenu : MonoBehaviour, IInScriptMenu {
        private const float Spacing = 0.12f;
        private readonly List<GameObject> _items = new List<GameObject>();
        private bool _maximized = true;

        public void AddMenuItem(PortableMenuItem item) {
            Add(item.gameObject);
        }

        public void AddImageMenuItem(Texture2D image, Action action) {
            // Image items are thin textured cubes with their own collider, clicked through an
            // OnClickEvent registered with the script manager's gestures.
            var item = GameObject.CreatePrimitive(PrimitiveType.Cube);
            item.transform.localScale = new Vector3(0.1f, 0.1f, 0.01f);
            item.GetComponent<Renderer>().material.mainTexture = image;
            var click = item.AddComponent<OnClickEvent>();
            click.ClickAction = action;
            click.SetDependencies(ScriptManager.Instance.Gestures);
            Add(item);
        }

        public void MaximizeMenu() {
            Show(true);
        }

        public void MinimizeMenu() {
            Show(false);
        }

        private void Add(GameObject item) {
            item.transform.SetParent(transform, false);
            // The item count before adding gives the slot: the third item sits 0.24 units down.
            item.transform.localPosition = Vector3.down * Spacing * _items.Count;
            item.SetActive(_maximized);
            _items.Add(item);
        }

        private void Show(bool show) {
            _maximized = show;
            foreach (var item in _items) {
                item.SetActive(show);
            }
        }
    }
}
