/*
 * Serializable metadata record for a mix; its public fields are what Unity's serializer reads and
 * writes.
 */
namespace ZALVETIX.Common.Scripting {

    [System.Serializable]
    public class MixModel
    {
        public string name;

        public string fileName;

        public string[] includes;

        public string description;

        public string author;

        public int revision;

        public string thumbnail;

        public string[] targets;
    }
}
