/*
 * Static helpers that move, rotate, scale, enable and add components to GameObjects for the
 * scripting API. Billboard, Tagalong, Enable and Disable return quietly on a null object; the
 * other helpers dereference it directly. Positions and scales are local to the parent, while
 * SetRotation sets world rotation.
 */
using ZALVETIX.Common.GameObjects;
using ZALVETIX.Common.Utility;
using UnityEngine;

namespace ZALVETIX.Common.Scripting.API
{
    class GameUtility
    {
        public static void MoveInFront(GameObject obj, float distance)
        {
            // Puts the object in world space at the given distance along the main camera's forward
            // direction.
            obj.transform.position = Camera.main.transform.position + Camera.main.transform.forward * distance;
        }

        public static void Billboard(GameObject obj)
        {
            // With a null object the null-conditional gives a null component, which the following
            // check turns into a no-op.
            var billboard = obj?.AddComponent<Utility.Billboard>();
            if (billboard == null)
            {
                return;
            }
            // Limits billboard turning to the Y axis, as the PivotAxis value names.
            billboard.PivotAxis = PivotAxis.Y;
        }

        public static void Tagalong(GameObject obj)
        {
            if(obj == null)
            {
                return;
            }
            obj.AddComponent<Tagalong>();
        }
        public static void Enable(GameObject obj)
        {
            if(obj == null)
            {
                return;
            }
            obj.SetActive(true);
        }

        public static void Disable(GameObject obj)
        {
            if(obj == null)
            {
                return;
            }
            obj.SetActive(false);
        }

        public static void AddRigidBody(GameObject obj)
        {
            obj.AddComponent<Rigidbody>();
        }

        public static Vector3 Pos(GameObject obj)
        {
            return obj.transform.localPosition;
        }

        public static void SetPosition(GameObject gameObject, Vector3 pos)
        {
            gameObject.transform.localPosition = pos;
        }

        public static void SetRotation(GameObject gameObject, Vector3 euler)
        {
            gameObject.transform.rotation = Quaternion.Euler(euler);
        }

        public static void SetScale(GameObject gameObject, Vector3 scale)
        {
            gameObject.transform.localScale = scale;
        }

        public static void Move(GameObject gameObject, float x, float y, float z)
        {
            // Adds an offset in parent space, e.g. Move(o, 0, 1, 0) lifts the object one unit
            // relative to its parent.
            gameObject.transform.localPosition += new Vector3(x, y, z);
        }

        public static void Rotate(GameObject gameObject, float x, float y, float z)
        {
            // On an ExhibitBox the wrapped Object is rotated instead of the box, so the box itself
            // keeps its rotation.
            var exhibitBox = gameObject.GetComponent<ExhibitBox>();
            if (exhibitBox != null)
            {
                gameObject = exhibitBox.Object;
            }
            gameObject.transform.Rotate(new Vector3(x, y, z));
        }

        public static void Scale(GameObject gameObject, float x, float y, float z)
        {
            // Sets an absolute local scale, unlike Move, which adds to the position.
            gameObject.transform.localScale = new Vector3(x, y, z);
        }
    }
}
