/*
 * Arranges the active children of its object in a grid of Rows rows, optionally sorted by name.
 * Cell sizes are turned into angles on a sphere of Radius. UpdateCollection must be called to
 * apply a layout.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace ZALVETIX.Common.Collections
{
    public enum SurfaceTypeEnum
    {
        Sphere
    }

    public enum SortTypeEnum
    {
        None,
        Alphabetical
    }

    public class ObjectCollection : MonoBehaviour
    {
        public SurfaceTypeEnum SurfaceType;
        public SortTypeEnum SortType;
        public float Radius = 2f;
        public float CellWidth = 0.5f;
        public float CellHeight = 0.5f;
        public int Rows = 1;

        // Lays the active children out on a sphere around this object, each facing away from its centre
        public void UpdateCollection()
        {
            var children = new List<Transform>();
            for (var i = 0; i < transform.childCount; i++)
            {
                if (transform.GetChild(i).gameObject.activeSelf)
                {
                    children.Add(transform.GetChild(i));
                }
            }
            if (SortType == SortTypeEnum.Alphabetical)
            {
                children = children.OrderBy(child => child.name).ToList();
            }

            // Children fill rows in order. For example, 5 children in 2 rows give 3 columns, and
            // the second row holds 2 children.
            var columns = Mathf.CeilToInt(children.Count / (float)Rows);
            for (var i = 0; i < children.Count; i++)
            {
                // Cell sizes become angles as arc length over Radius, centred on zero. With 3
                // columns, CellWidth 0.5 and Radius 2, column 0 gets a yaw of (0 - 1) * 0.25 =
                // -0.25 rad.
                var yaw = (i % columns - (columns - 1) / 2f) * CellWidth / Radius;
                var pitch = (i / columns - (Rows - 1) / 2f) * CellHeight / Radius;
                var rotation = Quaternion.Euler(pitch * Mathf.Rad2Deg, yaw * Mathf.Rad2Deg, 0f);
                children[i].localPosition = rotation * new Vector3(0f, 0f, Radius);
                children[i].localRotation = rotation;
            }
        }
    }
}
