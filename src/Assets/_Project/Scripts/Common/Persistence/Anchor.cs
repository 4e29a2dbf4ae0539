/*
 * Holds a name, set through SetWorldAnchor, in the public AnchorName field.
 */
using UnityEngine;

namespace ZALVETIX.Common.Persistence
{
    public class Anchor : MonoBehaviour
    {
        public string AnchorName;

        public void SetWorldAnchor(string name)
        {
            AnchorName = name;
        }
    }
}
