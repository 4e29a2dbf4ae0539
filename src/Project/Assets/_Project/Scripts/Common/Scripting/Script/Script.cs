/*
 * Data record for a loaded script, holding its source text, thumbnail texture and metadata; Author
 * and Version can only be set within the assembly.
 */
using UnityEngine;

namespace ZALVETIX.Common.Scripting
{
    public class Script
    {
        public Texture2D Thumbnail { get; set; }
        public string Javascript { get; set; }

        /// <summary>
        /// Static url of the script file
        /// </summary>
        public string Url { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public string Author { get; internal set; }

        public float Version { get; internal set; }

        public string[] Includes { get; set; }
    }
}
