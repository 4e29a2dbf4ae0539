/*
 * Helpers for sizing and animating objects. GetCombinedBounds merges the bounds of all renderers
 * and colliders, ScaleToFill scales an object uniformly to fit a size, and three coroutines step
 * position or scale toward a target each frame until it is reached.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

namespace ZALVETIX.Common.GameObjects
{
    public static class GameObjectUtility
    {
        public static void ScaleToFill(GameObject obj, float size)
        {
            var extent = obj.GetCombinedBounds().size;
            // Example: bounds of 2 x 1 x 0.5 with size 1 give a largest extent of 2 and multiply
            // the scale by 0.5. An object with no extent is left as it is, which avoids dividing
            // by zero.
            var largest = Mathf.Max(extent.x, Mathf.Max(extent.y, extent.z));
            if (largest > 0f)
            {
                obj.transform.localScale *= size / largest;
            }
        }

        public static Bounds GetCombinedBounds(this GameObject obj)
        {
            var all = obj.GetComponentsInChildren<Renderer>().Select(r => r.bounds)
                .Concat(obj.GetComponentsInChildren<Collider>().Select(c => c.bounds)).ToList();
            // With no renderers or colliders, the result is a zero-size box at the object's
            // position. Otherwise the first bounds seed the union, so the world origin is not
            // pulled in.
            var bounds = all.Count > 0 ? all[0] : new Bounds(obj.transform.position, Vector3.zero);
            foreach (var b in all)
            {
                bounds.Encapsulate(b);
            }
            return bounds;
        }

        public static IEnumerator MoveFromTo(this Transform transform, Vector3 from, Vector3 to, float speed, Action callback, bool worldSpace = true)
        {
            var position = from;
            // MoveTowards never overshoots, so the loop ends exactly on the target. The callback
            // runs only then and must not be null.
            while (position != to)
            {
                position = Vector3.MoveTowards(position, to, speed * Time.deltaTime);
                if (worldSpace)
                {
                    transform.position = position;
                }
                else
                {
                    transform.localPosition = position;
                }
                yield return null;
            }
            callback();
        }

        public static IEnumerator ScaleFromTo(this Transform transform, Vector3 from, Vector3 to, float speed)
        {
            var scale = from;
            while (scale != to)
            {
                scale = Vector3.MoveTowards(scale, to, speed * Time.deltaTime);
                transform.localScale = scale;
                yield return null;
            }
        }

        public static IEnumerator ScaleSidewaysFromTo(this Transform transform, float from, float to, float speed)
        {
            var x = from;
            while (x != to)
            {
                x = Mathf.MoveTowards(x, to, speed * Time.deltaTime);
                transform.localScale = new Vector3(x, transform.localScale.y, transform.localScale.z);
                yield return null;
            }
        }
    }
}
