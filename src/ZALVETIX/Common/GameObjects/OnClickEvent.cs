/*
 * Runs ClickAction when the gesture manager reports a completed click on this exact object; clicks
 * on children or other objects are ignored. SetDependencies must be called to register it.
 */
using System;
using ZALVETIX.Common.Input;
using ZALVETIX.Common.Input.Utility;
using UnityEngine;

namespace ZALVETIX.Common.GameObjects
{
    public class OnClickEvent : MonoBehaviour, IGameObjectClickListener
    {
        public Action ClickAction;

        public void SetDependencies(GestureManager gestures)
        {
            gestures.AddGameObjectClickListener(this);
        }

        public void OnGameObjectClicked(GameObject obj)
        {
            if (obj == gameObject)
            {
                ClickAction?.Invoke();
            }
        }

        public void OnGameObjectClickDown(GameObject obj)
        {
        }

        public void OnGameObjectClickUp(GameObject obj)
        {
        }

        public void OnEmptyClick()
        {
        }
    }
}
