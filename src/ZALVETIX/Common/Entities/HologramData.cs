/*
 * Serializable record of one hologram's id and its position, rotation and scale on each axis.
 */
using System;

namespace ZALVETIX.Common.Entities
{
    [Serializable]
    public class HologramData
    {
        public string id;
        public float xPosition, yPosition, zPosition;
        public float xRotation, yRotation, zRotation;
        public float xScale, yScale, zScale;
    }
}
