/*
 * Moves its object straight down at speed units per second, every frame.
 */
using UnityEngine;

namespace ZALVETIX.Shared
{
    public class Invasion : MonoBehaviour
    {
        public float speed = 0.05f;

        void Update()
        {
            transform.position += Vector3.down * speed * Time.deltaTime;
        }
    }
}
