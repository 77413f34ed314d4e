// Stand-in for the Unity engine (UnityEngine): layers by name, as the project's tag manager names them.
using System;

namespace UnityEngine
{
    public partial struct LayerMask
    {
        static readonly string[] layerNames = new string[32];

        static LayerMask()
        {
            layerNames[0] = "Default";
            layerNames[1] = "TransparentFX";
            layerNames[2] = "Ignore Raycast";
            layerNames[4] = "Water";
            layerNames[5] = "UI";
        }

        /// The host's: a user layer of the project's settings (8 … 31).
        public static void DefineLayer(int layer, string layerName) => layerNames[layer] = layerName;

        public static int NameToLayer(string layerName) => Array.IndexOf(layerNames, layerName);
    }
}
