using UnityEngine;

namespace ZALVETIX.Common.Utility
{
    public class Tagalong : MonoBehaviour
    {
        private float Distance { get; set; }

        private void Start()
        {
            Distance = Vector3.Distance(transform.position, Camera.main.transform.position);
        }

        // Keeps the object straight ahead of the camera at the distance it started at
        private void Update()
        {
            var view = Camera.main.transform;
            transform.position = view.position + view.forward * Distance;
        }
    }
}
