/*
 * Gives the current pointing ray from a platform's input.
 */
using UnityEngine;

namespace ZALVETIX.Common.Input
{
    public interface IPlatformInput
    {
        Ray GetRay();
    }
}
