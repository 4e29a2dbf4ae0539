using ZALVETIX.Common.GameObjects;

namespace ZALVETIX.Common.Scripting
{
    /// <summary>
    /// Keeps the script chosen in the menu for the game scene
    /// </summary>
    public class PersistentSettings : Singleton<PersistentSettings>
    {
        public Script CurrentScript;

        protected override void Awake()
        {
            base.Awake();
            DontDestroyOnLoad(gameObject);
        }
    }
}
