// Stand-in for the Unity engine (UnityEngine): the animator's current state, timed from when the animator was made (clips last 1 s).
namespace UnityEngine
{
    public partial struct AnimatorStateInfo
    {
        public float normalizedTime;
    }

    public partial class Animator
    {
        float stateStart = Time.time;
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo { normalizedTime = (Time.time - stateStart) * speed };
    }
}
