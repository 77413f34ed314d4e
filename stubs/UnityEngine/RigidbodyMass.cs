// Stand-in for Unity's physics (UnityEngine): a body's centre of mass, held as state (bodies do not turn).
namespace UnityEngine
{
    public partial class Rigidbody
    {
        public Vector3 centerOfMass;
    }
}
