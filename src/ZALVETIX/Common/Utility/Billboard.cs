using UnityEngine;

namespace ZALVETIX.Common.Utility
{
    public enum PivotAxis
    {
        Y
    }

    public class Billboard : MonoBehaviour
    {
        public PivotAxis PivotAxis;

        // Keeps the object's forward pointing away from the camera, turning only about the pivot axis
        private void Update()
        {
            var direction = transform.position - Camera.main.transform.position;
            if (PivotAxis == PivotAxis.Y)
            {
                direction.y = 0f;
            }
            transform.rotation = Quaternion.LookRotation(direction);
        }
    }
}
