/*
 * A clickable menu entry. At Start it adds a box collider if none exists, so the ray can hit it,
 * and raises ActionPerformed on each click through an OnClickEvent. SetIcon and SetText set its
 * texture and its child TextMeshPro text.
 */
using System;
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Scripting;
using TMPro;
using UnityEngine;

namespace ZALVETIX.Common.UI.PortableMenu {
    public class PortableMenuItem : MonoBehaviour {
        public event EventHandler<EventActionArgs> ActionPerformed;

        private void Start() {
            if (GetComponent<Collider>() == null) {
                gameObject.AddComponent<BoxCollider>();
            }
            var click = gameObject.AddComponent<OnClickEvent>();
            click.ClickAction = () => ActionPerformed?.Invoke(this, new EventActionArgs());
            click.SetDependencies(ScriptManager.Instance.Gestures);
        }

        public void SetIcon(Texture2D icon) {
            GetComponent<Renderer>().material.mainTexture = icon;
        }

        public void SetText(string text) {
            GetComponentInChildren<TextMeshPro>().text = text;
        }
    }
}
