// Stand-in for the Unity engine (UnityEngine): sliced textures, whose sprites Resources.LoadAll gives by the names the host registers.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static partial class Resources
    {
        static readonly Dictionary<string, string[]> sheets = new Dictionary<string, string[]>();

        /// The host's: the sprite names a sliced texture at path holds (its import settings).
        public static void RegisterSheet(string path, params string[] spriteNames) => sheets[path] = spriteNames;

        static T[] LoadSheet<T>(string path) where T : Object
        {
            if (!sheets.TryGetValue(path, out var names)) return null;
            return names.Select(n => (T)Load(path + "/" + n, typeof(T))).ToArray();
        }
    }
}
