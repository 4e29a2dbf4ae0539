/*
 * Desktop pointer input with two modes. In Fixed mode, the default, mouse movement turns the main
 * camera each frame and the pointing ray runs straight out of the camera's centre. In Free mode
 * the camera is left alone and the ray passes through the mouse cursor.
 */
using ZALVETIX.Common.Input;
using UnityEngine;

namespace ZALVETIX.Desktop.Input
{
    public class DesktopInput : MonoBehaviour, IPlatformInput
    {
        public enum DesktopInputMode
        {
            Free,
            Fixed
        }

        // Degrees turned per unit of mouse axis movement
        public float Sensitivity = 3f;

        private DesktopInputMode Mode { get; set; } = DesktopInputMode.Fixed;

        public void SetInputMode(DesktopInputMode mode)
        {
            Mode = mode;
        }

        private void Update()
        {
            // Only Fixed mode turns the camera, and nothing happens while no main camera exists.
            if (Mode != DesktopInputMode.Fixed || Camera.main == null) return;

            var camera = Camera.main.transform;
            var yaw = Quaternion.AngleAxis(UnityEngine.Input.GetAxis("Mouse X") * Sensitivity, Vector3.up);
            // Yaw turns around world up and pitch around the camera's right axis, so no roll
            // builds up; Y is negated so that moving the mouse up tilts the view up. E.g. an axis
            // value of 0.5 at Sensitivity 3 turns 1.5 degrees.
            var pitch = Quaternion.AngleAxis(-UnityEngine.Input.GetAxis("Mouse Y") * Sensitivity, camera.right);
            camera.rotation = yaw * pitch * camera.rotation;
        }

        public Ray GetRay()
        {
            // GetRay needs a main camera; it has no null check.
            var camera = Camera.main;
            return Mode == DesktopInputMode.Fixed
                ? new Ray(camera.transform.position, camera.transform.forward)
                : camera.ScreenPointToRay(UnityEngine.Input.mousePosition);
        }
    }
}
