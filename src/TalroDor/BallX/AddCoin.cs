/*
 * A coin pickup: when a ball-tagged collider enters its trigger, it raises OnCollision with itself
 * and then destroys its own game object.
 */
using System;
using UnityEngine;

namespace TalroDor.BallX
{
	public class AddCoin : MonoBehaviour
	{
        public Action<AddCoin> OnCollision;

		private void OnTriggerEnter2D( Collider2D other )
        {
            if (other.CompareTag(Constants.BALL_TAG))
            {
                if (OnCollision != null)
                {
                    OnCollision( this );
                }

                Destroy(gameObject);
            }
        }
	}
}
