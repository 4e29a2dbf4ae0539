/*
 * Serializable scene: a centre world-anchor name and its holograms.
 */
using System;

namespace ZALVETIX.Common.Entities
{
    [Serializable]
    public class SceneData
    {
        public string centerWorldAnchorName;
        public HologramData[] holograms;
    }
}
