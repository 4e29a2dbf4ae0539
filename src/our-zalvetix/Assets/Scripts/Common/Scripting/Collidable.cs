/*
 * Remembers the last object this one touched, through either a physical collision or a trigger
 * entry, and passes it to an optional callback; the stored object stays until it is overwritten or
 * cleared.
 */
using UnityEngine;

namespace ZALVETIX.Common.Scripting
{
    public class Collidable : MonoBehaviour
    {
        public System.Action<GameObject> Action { get; set; }
        public GameObject CollisionToConsume { get; set; }


        public void OnCollisionEnter(Collision collision)
        {
            CollisionToConsume = collision.gameObject;
            Action?.Invoke(collision.gameObject);
        }

        public void OnTriggerEnter(Collider collider)
        {
            CollisionToConsume = collider.gameObject;
            Action?.Invoke(collider.gameObject);
        }
    }
}
