/*
 * Raises a configurable event, by default "SpaceInvaders_Landed", when an invader touches this
 * object. It also holds the EdgeReached event name that SpaceInvaderAI uses.
 */
using ZALVETIX.Common.Scripting;
using UnityEngine;

namespace ZALVETIX.Shared
{
    public class SpaceInvaderEvents : MonoBehaviour
    {
        public const string EdgeReached = "SpaceInvaders_EdgeReached";
        public string eventName = "SpaceInvaders_Landed";

        void OnTriggerEnter(Collider other)
        {
            Touch(other.gameObject);
        }

        void OnCollisionEnter(Collision collision)
        {
            Touch(collision.gameObject);
        }

        private void Touch(GameObject other)
        {
            // GetComponentInParent also checks the object itself and every ancestor, so an
            // invader's child colliders count.
            if (other.GetComponentInParent<SpaceInvaderAI>() != null)
            {
                GameEventManager.TriggerEvent(eventName, new EventParam());
            }
        }
    }
}
