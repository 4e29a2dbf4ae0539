using UnityEngine;

namespace ZALVETIX.Common.Controllers
{
    public static class SoundEffectPlayer
    {
        // No sound files ship with the project: the confirmation is logged
        public static void PlayScanConfirmed()
        {
            Debug.Log("Scan confirmed");
        }
    }
}
