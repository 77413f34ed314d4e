// Stand-in for DOTween (DG.Tweening): whether a tween is still alive (not killed, by itself or by DOTween.Clear).
namespace DG.Tweening
{
    public static class TweenStateExtensions
    {
        public static bool IsActive(this Tween t) { return t != null && t.active; }
    }
}
