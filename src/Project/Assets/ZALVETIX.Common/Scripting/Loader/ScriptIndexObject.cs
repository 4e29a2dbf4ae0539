/*
 * Holds the menu index that ScriptLoader parses from JSON with JsonUtility.
 */
namespace ZALVETIX.Common.Scripting.Loader
{
    [System.Serializable]
    public class ScriptIndexObject
    {
        /// <summary>
        /// The field name must match the JSON key; if absent, ScriptLoader loads nothing.
        /// </summary>
        public MixModel[] menuItems;
    }
}
