// Stand-in for the Unity engine (UnityEngine): shader property ids and property blocks set by id.
using System.Collections.Generic;

namespace UnityEngine
{
    public partial class Shader
    {
        static readonly List<string> propertyNames = new List<string>();

        public static int PropertyToID(string name)
        {
            int id = propertyNames.IndexOf(name);
            if (id < 0)
            {
                id = propertyNames.Count;
                propertyNames.Add(name);
            }
            return id;
        }

        internal static string PropertyName(int id) => propertyNames[id];
    }

    public partial class MaterialPropertyBlock
    {
        public void SetColor(int nameID, Color c) => SetColor(Shader.PropertyName(nameID), c);
    }
}
