/*
 * Marker component; a SpaceInvaderAI that touches an object with it raises EdgeReached.
 */
using UnityEngine;

namespace ZALVETIX.Shared
{
    public class Edge : MonoBehaviour
    {
    }
}
