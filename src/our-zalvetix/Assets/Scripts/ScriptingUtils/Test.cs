/*
 * Adds an extension method to any object that casts it to GameObject and moves it along its own up
 * axis by the given amount; any other non-null type throws InvalidCastException.
 */
using UnityEngine;

namespace ZALVETIX.Common.Scripting.API
{
    static class Test
    {
        public static void Mov(this object obj, float amount)
        {
            ((GameObject)obj).transform.Translate(0, amount, 0);
        }
    }
}
