/*
 * Empty component; the desktop HealthBar prefab attaches it at its root.
 */
using UnityEngine;

namespace Core.Health
{
    public class Health : MonoBehaviour
    {
    }
}
