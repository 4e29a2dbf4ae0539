/*
 * Invader movement. Each invader slides sideways every frame, and when any invader touches an
 * Edge, the shared EdgeReached event makes every listening invader reverse and drop by stepDown. A
 * static timestamp lets only the first edge touch in a frame raise the event, so several invaders
 * reaching edges together turn the formation once.
 */
using ZALVETIX.Common.Scripting;
using UnityEngine;

namespace ZALVETIX.Shared
{
    public class SpaceInvaderAI : MonoBehaviour
    {
        public float speed = 1;
        public float stepDown = 0.2f;
        /// <summary>
        /// 1 moves right and −1 moves left; it flips on every EdgeReached.
        /// </summary>
        private float direction = 1;
        /// <summary>
        /// Shared by all invaders; starting at −1 lets a touch at time 0 count.
        /// </summary>
        private static float lastEdgeTime = -1;

        void Start()
        {
            if (GetComponent<Rigidbody>() == null)
            {
                // A gravity-free Rigidbody is added because Unity sends trigger and collision
                // messages only when a Rigidbody is involved.
                gameObject.AddComponent<Rigidbody>().useGravity = false;
            }
            GameEventManager.StartListening(SpaceInvaderEvents.EdgeReached, param =>
            {
                // Handlers stay registered until the next scene load, so Unity's destroyed-object
                // check makes a destroyed invader's handler do nothing.
                if (this != null)
                {
                    direction = -direction;
                    transform.position += Vector3.down * stepDown;
                }
            });
        }

        void Update()
        {
            transform.position += Vector3.right * direction * speed * Time.deltaTime;
        }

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
            // E.g. two invaders touching edges at the same Time.time raise a single event.
            if (other.GetComponent<Edge>() != null && Time.time != lastEdgeTime)
            {
                lastEdgeTime = Time.time;
                GameEventManager.TriggerEvent(SpaceInvaderEvents.EdgeReached, new EventParam());
            }
        }
    }
}
