// Stand-in for the Unity engine (UnityEngine): Resources.Load reads text assets from the application's Resources folder.
using System;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
    public static class Resources
    {
        public static Object Load(string path)
        {
            return Load(path, typeof(TextAsset));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path));
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault(f => !f.EndsWith(".meta")) : null;
            // Any match becomes a TextAsset, whatever type was asked; Unity returns that type or
            // null.
            return file == null ? null : new TextAsset(File.ReadAllBytes(file)) { name = Path.GetFileName(path) };
        }
    }

    public class TextAsset : Object
    {
        public TextAsset(byte[] bytes)
        {
            this.bytes = bytes;
        }

        public byte[] bytes { get; }
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
    }
}
