/*
 * Singleton whose Canvas is fetched from its own GameObject on every read.
 */
using ZALVETIX.Common.GameObjects;
using UnityEngine;

namespace Assets._Project.Scripts.Common.UI
{
    public class ScriptCanvas : Singleton<ScriptCanvas>
    {
        public Canvas ScreenSpaceCanvas => GetComponent<Canvas>();
    }
}
