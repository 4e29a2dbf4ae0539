/*
 * Publishes this transform's world-to-local and local-to-world matrices as global shader values
 * every frame.
 */
using UnityEngine;

namespace HoloToolkit.Unity
{
    public class CalibrationSpace : MonoBehaviour
    {
        private void Update()
        {
            Shader.SetGlobalMatrix("CalibrationSpaceWorldToLocal", transform.worldToLocalMatrix);
            Shader.SetGlobalMatrix("CalibrationSpaceLocalToWorld", transform.localToWorldMatrix);
        }
    }
}
