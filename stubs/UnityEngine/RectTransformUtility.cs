// Stand-in for the Unity engine (UnityEngine): RectTransformUtility, world to screen points for UI.
namespace UnityEngine
{
    public static partial class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
        {
            return cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
        }
    }
}
