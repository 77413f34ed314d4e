/*
 * Gives an object a damped spring-back. A 2D collision pushes it away from the other body, and
 * then each frame it swings around the stored origin until it settles there. RestPosition must be
 * called after the object is moved on purpose; otherwise the spring pulls it back to the old
 * origin.
 */
using UnityEngine;

namespace MiniGamesBall
{
    public class Spring : MonoBehaviour
    {
        public float k = 1.2f;
        public float fric = 0.26f;

        public float force = 0.08f;

        Vector3 mNextPosition;

        public Vector3 mOriginPosition;

        public bool canSpring = false;

        void Start()
        {
            RestPosition();
        }

        public void RestPosition()
        {
            mOriginPosition = transform.position;
        }

        void Update()
        {
            if (canSpring)
            {
                Debug.Log("Spring----canSpring+++++update");
                // The offset from origin is reflected past the origin, scaled by k, and then
                // lerped toward origin by fric. Each frame the offset becomes -1.2*0.74 = -0.888
                // of itself. For example, 0.08 becomes -0.071, so the object flips sides while
                // shrinking.
                mNextPosition = (mOriginPosition - transform.position) * k + mOriginPosition;
                mNextPosition = Vector3.Lerp(mNextPosition, mOriginPosition, fric);

                transform.position = mNextPosition;

                // A squared distance of 0.002 is about 0.045 units. Below that the object snaps to
                // origin and stops springing.
                if ((mOriginPosition - transform.position).sqrMagnitude <= 0.002f)
                {
                    transform.position = mOriginPosition;
                    canSpring = false;
                }
            }
        }

        private void OnCollisionEnter2D(Collision2D other)
        {
            Debug.Log("Spring----OnCollisionEnter2D");
            canSpring = true;
            // Moves the object force units directly away from the other body's position; Update
            // then pulls it back.
            transform.position -= (other.transform.position - transform.position).normalized * force;
        }
    }
}
