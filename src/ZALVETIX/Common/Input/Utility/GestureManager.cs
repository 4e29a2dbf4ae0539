/*
 * Each frame, casts the platform input's ray and remembers what it hits and where that point lies
 * relative to the camera. On a left mouse press or release, it notifies every registered listener.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZALVETIX.Common.Input.Utility
{
    public class GestureManager : MonoBehaviour
    {
        public IPlatformInput _input;

        private List<IGameObjectClickListener> Listeners { get; } = new List<IGameObjectClickListener>();

        private GameObject HitObject { get; set; }

        private Vector3 LocalInteractionPosition { get; set; }

        public void AddGameObjectClickListener(IGameObjectClickListener listener)
        {
            Listeners.Add(listener);
        }

        public GameObject GetCurrentHitObject()
        {
            return HitObject;
        }

        public Vector3 GetLastLocalInteractionPosition()
        {
            return LocalInteractionPosition;
        }

        private void Update()
        {
            if (Camera.main == null) return;

            var ray = _input.GetRay();
            RaycastHit hit;
            var hitObject = Physics.Raycast(ray, out hit) ? hit.collider.gameObject : null;
            HitObject = hitObject;
            // With no hit, the position is two units along the ray's direction instead of the
            // camera offset of a hit point.
            LocalInteractionPosition = hitObject != null ? hit.point - Camera.main.transform.position : ray.direction * 2;

            var down = UnityEngine.Input.GetMouseButtonDown(0);
            var up = UnityEngine.Input.GetMouseButtonUp(0);
            if (!down && !up) return;

            // A copy is walked so that destroyed Unity listeners can be removed mid-loop. Such
            // listeners compare equal to null even though the reference remains.
            foreach (var listener in Listeners.ToList())
            {
                if (listener is Object o && o == null)
                {
                    Listeners.Remove(listener);
                    continue;
                }

                if (down) listener.OnGameObjectClickDown(hitObject);
                // On release, each listener gets ClickUp and then either Clicked with the hit
                // object or EmptyClick. A press and release in the same frame sends all three
                // calls.
                if (!up) continue;
                listener.OnGameObjectClickUp(hitObject);
                if (hitObject != null) listener.OnGameObjectClicked(hitObject);
                else listener.OnEmptyClick();
            }
        }
    }
}
