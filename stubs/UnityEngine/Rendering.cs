// Stand-in for the Unity engine (UnityEngine.Rendering): the blend factors a material's shader is set to.
namespace UnityEngine.Rendering
{
    public enum BlendMode { SrcAlpha = 5, OneMinusSrcAlpha = 10 }
}
