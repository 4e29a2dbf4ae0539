/*
 * Tracks a video's URL and playback state. Time advances by frame time only while playing; pausing
 * keeps it and stopping resets it to zero.
 */
using UnityEngine;

namespace ZALVETIX.Common.AssetLoader
{
    public class VideoOptions : MonoBehaviour
    {
        public string Url;

        public bool IsPlaying;

        // Playback position in seconds
        public float Time;

        private void Update()
        {
            if (IsPlaying) Time += UnityEngine.Time.deltaTime;
        }

        public void PlayVideo()
        {
            IsPlaying = true;
        }

        public void PauseVideo()
        {
            IsPlaying = false;
        }

        public void StopVideo()
        {
            IsPlaying = false;
            Time = 0;
        }
    }
}
