// Stand-in for the Unity engine (UnityEngine): editor gizmos, which a player never draws.
namespace UnityEngine
{
    public static partial class Gizmos
    {
        public static void DrawLine(Vector3 from, Vector3 to) { }
    }
}
