/*
 * Toggles screen capture with the backslash key, using the first CaptureFromScreen found in the
 * scene at Start, and splits an ongoing recording into segments of about ten seconds by stopping
 * and restarting capture.
 */
using RenderHeads.Media.AVProMovieCapture;
using UnityEngine;

namespace ZALVETIX.Common.Scripting {
    public class VideoRecorder : MonoBehaviour {
        private CaptureFromScreen Capture { get; set; }
        private float _captureStartTime;
        private bool _recording;
        void Start() {
            Capture = FindObjectOfType<CaptureFromScreen>();
        }

        public void StartRecording() {
            if (Capture.StartCapture()) {
                _captureStartTime = Time.time;
            }
            // The recording flag follows the capture state, so a failed start leaves recording
            // off.
            _recording = Capture.IsCapturing();
        }

        public void StopRecording() {
            _recording = false;
            Capture.StopCapture();
        }

        public void Update() {
            if (UnityEngine.Input.GetKeyDown(KeyCode.Backslash)) {
                if (!_recording) {
                    StartRecording();
                } else {
                    StopRecording();
                }
            }
            if (_recording && Time.time - _captureStartTime >= 10) {
                StopRecording();
                StartRecording();
            }
        }
    }
}
