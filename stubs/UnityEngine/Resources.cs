// Stand-in for UnityEngine's Resources and TextAsset (the engine is not available here):
// Resources.Load(name) reads the file name.* from the game's Resources folder as a TextAsset.
using System;
using System.IO;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text = "";
    }

    public static class Resources
    {
        public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

        /// <summary>The text file named name (any extension) in the folder, or null.</summary>
        public static Object Load(string name)
        {
            string dir = Path.Combine(folder, Path.GetDirectoryName(name) ?? "");
            if (!Directory.Exists(dir)) return null;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(name) + ".*"))
                return new TextAsset { name = Path.GetFileName(name), text = File.ReadAllText(file) };
            return null;
        }
    }
}
