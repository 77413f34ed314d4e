// Stand-in for Unity's physics (UnityEngine Physics2D): the project's layer collision matrix.
namespace UnityEngine
{
    public static partial class Physics2D
    {
        static readonly bool[,] ignoredLayers = new bool[32, 32];

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            ignoredLayers[layer1, layer2] = ignore;
            ignoredLayers[layer2, layer1] = ignore;
        }

        public static bool GetIgnoreLayerCollision(int layer1, int layer2) => ignoredLayers[layer1, layer2];
    }
}
