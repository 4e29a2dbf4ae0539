/*
 * Each frame, turns this object so its forward axis points straight away from the target; it does
 * nothing while no target is set.
 */
using UnityEngine;

namespace Core.Utilities
{
    public class RectLookAtTarget : MonoBehaviour
    {
        public GameObject target;

        void Update()
        {
            if (target != null)
            {
                transform.rotation = Quaternion.LookRotation(transform.position - target.transform.position);
            }
        }
    }
}
