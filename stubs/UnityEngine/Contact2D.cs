// Stand-in for Unity's physics (Physics2D), continued: while a moving body presses on a solid collider it
// touches, the contact holds it at the collider's edge instead of letting it sink through.
using System.Linq;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Contact2D
    {
        [ModuleInitializer]
        internal static void Install()
        {
            var step = Engine.physicsStep;
            Engine.physicsStep = () => { step(); Hold(); };
        }

        /// Pushes each dynamic body out of the solid colliders of other bodies, along the shallower axis.
        static void Hold()
        {
            var solid = PhysicsWorld.Colliders<Collider2D>().Where(c => !c.isTrigger).ToList();
            foreach (var self in solid)
            {
                var body = self.attachedRigidbody;
                if (body == null || !body.simulated || body.bodyType != RigidbodyType2D.Dynamic) continue;
                foreach (var other in solid)
                    if (other.attachedRigidbody != body) PushOut(self.bounds, other.bounds, body.transform);
            }
        }

        static void PushOut(Bounds s, Bounds o, Transform body)
        {
            float right = o.max.x - s.min.x, left = s.max.x - o.min.x, up = o.max.y - s.min.y, down = s.max.y - o.min.y;
            if (right <= 0 || left <= 0 || up <= 0 || down <= 0) return;
            float x = right < left ? right : -left, y = up < down ? up : -down;
            body.position += Mathf.Abs(x) < Mathf.Abs(y) ? new Vector3(x, 0, 0) : new Vector3(0, y, 0);
        }
    }
}
