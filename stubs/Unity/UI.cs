// Stand-in for the Unity engine (UnityEngine.UI): UI navigation settings; no UI rendering.
namespace UnityEngine.UI
{
    public struct Navigation
    {
        public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }
    }
}
