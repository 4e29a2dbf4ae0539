/*
 * Serializable metadata record for a script, with public fields for Unity's serializer; its
 * version is kept as a string.
 */
namespace ZALVETIX.Common.Scripting.Loader
{

    [System.Serializable]
    public class ScriptObject
    {
        public string title;

        public string[] includes;

        public string description;

        public string author;

        public string version;

        public string thumbnail;

        public string filename;
    }
}
