using UnityEngine;

namespace ZALVETIX.Common.GameObjects
{
    public class HologramInfo : MonoBehaviour
    {
        public string Name;
    }
}
