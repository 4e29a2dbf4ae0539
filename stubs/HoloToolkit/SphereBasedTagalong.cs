// Stand-in for HoloToolkit (Mixed Reality Toolkit): SphereBasedTagalong keeps its object inside a sphere around the main camera.
using UnityEngine;

namespace HoloToolkit.Unity
{
    public class SphereBasedTagalong : MonoBehaviour
    {
        public float SphereRadius = 1f;

        private void Update()
        {
            var camera = Camera.main;
            if (camera == null) return;
            var center = camera.transform.position;
            var offset = transform.position - center;
            if (offset.magnitude > SphereRadius) transform.position = center + offset.normalized * SphereRadius;
        }
    }
}
