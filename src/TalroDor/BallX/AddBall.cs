/*
 * A pulsing pickup that reacts to triggers. A ball-tagged collider raises OnCollision with this
 * instance and destroys the pickup, while a floor-tagged collider only deactivates it.
 */
using System;
using UnityEngine;

namespace TalroDor.BallX
{
	public class AddBall : MonoBehaviour
	{
        public Action< AddBall > OnCollision;

        [SerializeField] private Transform border;

        private Vector3 startScale;

        private float count;

        private void OnTriggerEnter2D(Collider2D other)
        {
            if (other.CompareTag(Constants.BALL_TAG))
            {
                if (OnCollision != null)
                {
                    OnCollision(this);
                }

                Destroy(gameObject);
            }
            else if (other.CompareTag(Constants.FLOOR_TAG))
            {
                gameObject.SetActive(false);
            }
        }

        void Start()
        {
            // A random starting phase keeps several pickups from pulsing in step.
            count = UnityEngine.Random.Range(0f, Mathf.PI);
            startScale = border.localScale;
        }

        void Update()
        {
            count += Time.deltaTime;
            // Scale swings between 90% and 110% of the start scale. At 10 radians per second, one
            // cycle takes about 0.63 seconds.
            border.localScale = startScale * (1 + 0.1f * Mathf.Sin(count * 10f));
        }
    }
}
