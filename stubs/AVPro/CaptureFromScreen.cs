// Stand-in for AVPro Movie Capture (RenderHeads): a screen recorder's capture state; nothing is recorded (no renderer here).
using UnityEngine;

namespace RenderHeads.Media.AVProMovieCapture
{
    public class CaptureFromScreen : MonoBehaviour
    {
        private bool Capturing;

        public bool IsCapturing() { return Capturing; }

        public bool StartCapture()
        {
            if (Capturing) return false;
            Capturing = true;
            Debug.Log("Capture started");
            return true;
        }

        public void StopCapture()
        {
            if (!Capturing) return;
            Capturing = false;
            Debug.Log("Capture stopped");
        }
    }
}
