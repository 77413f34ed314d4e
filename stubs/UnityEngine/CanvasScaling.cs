// Stand-in for the Unity engine (UnityEngine.UI): the canvas scaler's reference resolution.
namespace UnityEngine.UI
{
    public partial class CanvasScaler
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
    }
}
