/*
 * Makes an object recoil from 2D collisions and spring back to mOriginPosition, which Start
 * captures; Update runs the spring only while canSpring is set.
 */
using UnityEngine;

public class Spring : MonoBehaviour
{
    [SerializeField]
    public float k = 1.2f;  // recover velocity

    [SerializeField]
    public float fric = 0.26f;  // friciton

    [SerializeField]
    public float force = 0.12f; // how much force

    Vector3 mNextPosition;

    public Vector3 mOriginPosition; // 战场中存储 origin position 

    public bool canSpring = false;

    // Start is called before the first frame update
    void Start()
    {
        RestPosition();
    }

    public void RestPosition()
    {
        mOriginPosition = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (canSpring)
        {
            // The offset is flipped and scaled by k, then the Lerp by fric cuts it. With the
            // defaults, an offset of 0.1 becomes -0.12 and then about -0.089, so it oscillates and
            // decays until the 0.002 squared-distance snap.
            mNextPosition = (mOriginPosition - transform.position) * k + mOriginPosition;

            mNextPosition = Vector3.Lerp(mNextPosition, mOriginPosition, fric);

            transform.position = mNextPosition;

            if ((mOriginPosition - transform.position).sqrMagnitude <= 0.002f)
            {
                transform.position = mOriginPosition;

                canSpring = false;
            }
        }
    }

    private void OnCollisionEnter2D(Collision2D other)
    {
        canSpring = true;

        transform.position = transform.position - (other.transform.position - transform.position).normalized * force;
    }
}
