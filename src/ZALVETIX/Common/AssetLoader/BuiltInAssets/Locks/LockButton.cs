/*
 * Holds the symbol its Lock parent enters when this object is clicked.
 */
using UnityEngine;

namespace ZALVETIX.Common.AssetLoader.BuiltInAssets.Locks
{
    public class LockButton : MonoBehaviour
    {
        public string Symbol;
    }
}
